using UnityEngine;

public class Coins : MonoBehaviour
{
    public bool silverCoin;
    public bool goldCoin;

    // The tile of an open cell of the board, or null for no cell.
    public static Coins At(Vector2 cell)
    {
        GameObject[,] board = GameplayController.instance.board;
        int x = (int)cell.x;
        int y = (int)cell.y;

        // Casts truncate toward zero, so (2.9, 1) reads cell (2, 1) and -0.5 reads column 0.
        if (x < 0 || y < 0 || x >= board.GetLength(0) || y >= board.GetLength(1) || board[x, y] == null)
            return null;

        return board[x, y].GetComponent<Coins>();
    }
}
