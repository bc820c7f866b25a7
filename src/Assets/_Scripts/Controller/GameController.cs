/*
 * Keeps one game-wide holder of score, high score and lives across scene loads; the high score is
 * read from PlayerPrefs on startup and written back only when Save is called.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public int currentScore;
    public int highScore;
    public int currentLives;

    public bool isGameStartedInMainMenu;

    public bool isMusicOn
    {
        get { return DataManager.MusicON_OFF; }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        highScore = PlayerPrefs.GetInt("HighScore", 0);
        isGameStartedInMainMenu = true;
    }

    public void Save()
    {
        PlayerPrefs.SetInt("HighScore", highScore);
    }
}
