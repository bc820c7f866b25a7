/*
 * Moves an enemy one grid step at a time toward a target point, and on each arrival
 * ChooseDirection picks the next open neighbour, where open means Coins.At returns a tile there.
 * PlayerController sets the frightened timer when a gold coin is eaten, and this class counts it
 * down. While it runs, the choice flips from chasing the player to fleeing. MeetPlayer runs every
 * frame: touching the player either scores the enemy and sends it home through Restart, or reports
 * the player's death.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public bool canMove;
    public float speed = 4f;

    [HideInInspector]
    public float frightened;

    Vector2 startPosition;
    Vector2 target;
    Vector2 direction;

    static readonly Vector2[] directions = { Vector2.up, Vector2.left, Vector2.down, Vector2.right };

    void Start()
    {
        startPosition = transform.position;
        target = startPosition;
    }

    void Update()
    {
        if (!canMove)
            return;

        if (frightened > 0)
            frightened -= Time.deltaTime;

        transform.position = Vector2.MoveTowards(transform.position, target, speed * Time.deltaTime);

        // Exact comparison works because MoveTowards returns the target itself once it is within
        // one frame's step.
        if ((Vector2)transform.position == target)
            ChooseDirection();

        MeetPlayer();
    }

    // The open neighbour nearest the player, or the farthest while frightened; straight back only when it is the only way.
    void ChooseDirection()
    {
        Vector2 player = GameObject.FindGameObjectWithTag("Player").transform.position;
        Vector2 back = -direction;
        Vector2 best = back;
        // This zero is never compared against, because the first open candidate replaces back
        // unconditionally through the best == back test.
        float bestDistance = 0;

        foreach (Vector2 way in directions)
        {
            if (way == back || Coins.At(target + way) == null)
                continue;

            float distance = Vector2.Distance(target + way, player);

            if (best == back || (frightened > 0 ? distance > bestDistance : distance < bestDistance))
            {
                best = way;
                bestDistance = distance;
            }
        }

        if (Coins.At(target + best) != null)
        {
            direction = best;
            target += best;
        }
    }

    void MeetPlayer()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        if (Vector2.Distance(transform.position, player.transform.position) >= .5f)
            return;

        if (frightened > 0)
        {
            GameplayController.instance.counter++;
            GameplayController.instance.StartConsumed(this);
            GameController.instance.currentScore += GameplayController.instance.scoreCounter;
            Restart();
        }
        else
        {
            GameplayController.instance.PlayerDied();
        }
    }

    public void Restart()
    {
        transform.position = startPosition;
        target = startPosition;
        frightened = 0;
    }
}
