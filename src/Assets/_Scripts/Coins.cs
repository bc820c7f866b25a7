using UnityEngine;

public class Coins : MonoBehaviour
{
    public bool silverCoin;
    public bool goldCoin;
}
