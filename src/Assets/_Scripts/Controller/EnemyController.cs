using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public bool canMove;

    Vector2 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    public void Restart()
    {
        transform.position = startPosition;
    }
}
