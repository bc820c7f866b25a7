using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public bool canMove;

    public Sprite standby;
    public RuntimeAnimatorController deathAnimation;
    public AudioClip bite;

    Vector2 startPosition;
    RuntimeAnimatorController playerAnimation;

    void Start()
    {
        startPosition = transform.position;
        playerAnimation = GetComponent<Animator>().runtimeAnimatorController;
    }

    public void GetBite()
    {
        GetComponent<AudioSource>().PlayOneShot(bite);
    }

    public void Restart()
    {
        transform.position = startPosition;
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<Animator>().runtimeAnimatorController = playerAnimation;
    }
}
