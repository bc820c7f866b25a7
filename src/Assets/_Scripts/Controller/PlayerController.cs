/*
 * Moves the player between grid points as the enemies do, where a point is walkable if Coins.At
 * returns a tile there. An arrow key only records nextDirection. The turn happens on arriving at a
 * point whose neighbour that way is open; otherwise movement carries on in the current direction
 * and stops at a wall. Each arrival eats the coin underneath, and a gold coin also resets the
 * gameplay counter and sets every enemy's frightened timer, which EnemyController counts down.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public bool canMove;
    public float speed = 5f;
    public float frightenedTime = 7f;

    public Sprite standby;
    public RuntimeAnimatorController deathAnimation;
    public AudioClip bite;

    Vector2 startPosition;
    Vector2 target;
    Vector2 direction;
    Vector2 nextDirection;
    RuntimeAnimatorController playerAnimation;

    void Start()
    {
        startPosition = transform.position;
        target = startPosition;
        playerAnimation = GetComponent<Animator>().runtimeAnimatorController;
    }

    void Update()
    {
        if (!canMove)
            return;

        if (Input.GetKeyDown(KeyCode.UpArrow))
            nextDirection = Vector2.up;
        if (Input.GetKeyDown(KeyCode.DownArrow))
            nextDirection = Vector2.down;
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            nextDirection = Vector2.left;
        if (Input.GetKeyDown(KeyCode.RightArrow))
            nextDirection = Vector2.right;

        transform.position = Vector2.MoveTowards(transform.position, target, speed * Time.deltaTime);

        if ((Vector2)transform.position == target)
        {
            EatCoin(Coins.At(target));

            // nextDirection is not cleared, so a turn pressed early is retried at every later
            // point until that way opens.
            if (Coins.At(target + nextDirection) != null)
                direction = nextDirection;

            if (Coins.At(target + direction) != null)
                target += direction;
        }
    }

    void EatCoin(Coins coin)
    {
        // A hidden coin was already eaten, and a tile that is neither silver nor gold scores
        // nothing.
        if (!coin.gameObject.activeInHierarchy || (!coin.silverCoin && !coin.goldCoin))
            return;

        coin.gameObject.SetActive(false);
        GameplayController.instance.coins++;
        GameController.instance.currentScore += coin.goldCoin ? 50 : 10;

        if (coin.goldCoin)
        {
            GameplayController.instance.counter = 0;

            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                enemy.GetComponent<EnemyController>().frightened = frightenedTime;
            }
        }
    }

    public void GetBite()
    {
        GetComponent<AudioSource>().PlayOneShot(bite);
    }

    public void Restart()
    {
        transform.position = startPosition;
        target = startPosition;
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<Animator>().runtimeAnimatorController = playerAnimation;
    }
}
