using UnityEngine;

public class Coins : MonoBehaviour
{
    public bool silverCoin;
    public bool goldCoin;

    // The tile of an open cell of the board, or null for no cell.
    public static Coins At(Vector2 cell)
    {
        GameObject[,] gameSize = GameplayController.instance.gameSize;
        int x = (int)cell.x;
        int y = (int)cell.y;

        if (x < 0 || y < 0 || x >= gameSize.GetLength(0) || y >= gameSize.GetLength(1) || gameSize[x, y] == null)
            return null;

        return gameSize[x, y].GetComponent<Coins>();
    }
}
