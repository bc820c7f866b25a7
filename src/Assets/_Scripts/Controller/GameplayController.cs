/*
 * Runs one level of a maze game. It records the scene's pellet objects on a grid, counts the
 * silver and gold coins, mirrors score, high score and lives from the GameController singleton,
 * and freezes or releases the tagged Player and Enemy objects by switching their canMove flags,
 * animators and sprite renderers. Each phase (ready countdown, eating an enemy, dying, restarting,
 * completing) is a chain of coroutines in which each step waits, then starts the next. Update
 * copies the score every frame and ends the level once the eaten coin count equals the total. A
 * finish panel, wired up by object names in Start, shows level complete or game over and offers
 * replay, next level and share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameplayController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only while empty, so the first GameplayController to wake keeps the slot and
    /// later ones leave it alone.
    /// </summary>
    public static GameplayController instance;

    public GameObject pausePanel;

    /// <summary>
    /// Incremented by InitializeBoard for every object whose Coins component is flagged silver or
    /// gold, then compared with coins every frame.
    /// </summary>
    public int totalCoins;
    public int score;
    public int highScore;

    const int width = 28;
    const int height = 36;

    /// <summary>
    /// Indexed by the truncated world x and y of each object, so board objects must sit within
    /// 0..27 horizontally and 0..35 vertically.
    /// </summary>
    public GameObject[,] board = new GameObject[width, height];

    public int maxLive;
    /// <summary>
    /// Not changed in this class; the level completes when it reaches totalCoins.
    /// </summary>
    public int coins;

    [HideInInspector]
    public int scoreCounter;
    [HideInInspector]
    public int counter;

    public Text readyText;

    public GameObject LevelComplatePanel;

    public Text highscoreText;
    public Text enemyScoreText;
    public Text scoreText;
    public Text blinkingScore;

    public Image[] liveSprites;

    /// <summary>
    /// gameInProgress and gameInPause gate PauseButton and ResumeButton; gameInProgress only
    /// becomes true after the opening countdown.
    /// </summary>
    bool gameInProgress;
    bool gameInPause;
    /// <summary>
    /// isDied and isStartEat block re-entry into the death and enemy-eaten sequences while one is
    /// already running.
    /// </summary>
    bool isDied;
    bool isStartEat;
    bool newHighscore;

    /// <summary>
    /// Spare lives: the number of visible icons equals this value, and RestartLevel shows game over
    /// once it drops below zero.
    /// </summary>
    int lives;

    /// <summary>
    /// Lets StartNextLevel build the finish panel only once, even if the completion chain is
    /// started several times.
    /// </summary>
    bool OnceTimeShowAd = true;

    [Space]
    [Header("Music Button")]
    public Button musicOnOffButton;
    public Sprite MusicOnSprite;
    public Sprite MusicOffSprite;

    Text panelHeaderText;
    Text highScoreAtFinish;
    Text scoreAtFinish;
    Button playAgainButton;
    Button nextLevelButton;
    Button shareButton;

    void Awake()
    {
        CreateInstance();
    }

    private void Start()
    {
        // Must run before the panel is hidden on the next line, because GameObject.Find only
        // returns active objects.
        FinishPanelAssignButton();
        LevelComplatePanel.SetActive(false);
        // Fills board and totalCoins before the first Update compares the coin counts.
        InitializeGameplayVariables();
        MusicButtonInitialize();
        StartGame();
    }

    void Update()
    {
        UpdateGameplay();

    }

    private void UpdateGameplay()
    {
        // Without a GameController the score texts keep their last values, but the coin check
        // below still runs.
        if (GameController.instance != null)
        {
            score = GameController.instance.currentScore;
            scoreText.text = score.ToString("N0");

            // Uses >=, so the high score follows every later gain and Save runs each frame while
            // the score is at or above it; e.g. high 1000, score 1200 makes the high score 1200.
            if (GameController.instance.currentScore >= GameController.instance.highScore)
            {
                GameController.instance.highScore = score;
                highScore = GameController.instance.highScore;
                highscoreText.text = highScore.ToString("N0");
                GameController.instance.Save();
            }
        }

        CheckCoins();

    }

    void CreateInstance()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void InitializeGameplayVariables()
    {
        InitializeBoard();

        if (GameController.instance != null)
        {
            // A fresh start sets lives to maxLive - 1: with maxLive 3, lives is 2, and
            // RestartLevel allows deaths at 2→1 and 1→0 before 0→-1 ends the game.
            if (GameController.instance.isGameStartedInMainMenu)
            {
                lives = maxLive - 1;
                GameController.instance.currentLives = lives;
                GameController.instance.currentScore = 0;

                score = GameController.instance.currentScore;
                highScore = GameController.instance.highScore;

                scoreText.text = score.ToString("N0");
                highscoreText.text = highScore.ToString("N0");

                // Clearing the flag makes later gameplay scenes carry lives and score over, until
                // PlayAgain_Button or NextLevel_Button sets it again.
                GameController.instance.isGameStartedInMainMenu = false;
            }
            else
            {
                // Continuing a run keeps the lives and score left from the previous scene.
                lives = GameController.instance.currentLives;
                score = GameController.instance.currentScore;
                highScore = GameController.instance.highScore;

                scoreText.text = score.ToString("N0");
                highscoreText.text = highScore.ToString("N0");
            }
        }

        // liveSprites needs at least maxLive entries; icon i shows when lives > i, so lives 2
        // shows icons 0 and 1.
        for (int i = 0; i < maxLive; i++)
        {
            if (lives > i)
                liveSprites[i].gameObject.SetActive(true);

            else
                liveSprites[i].gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Called every frame, so once the counts match, LevelComplete is called again on each later
    /// frame while they stay equal.
    /// </summary>
    void CheckCoins()
    {
        if (totalCoins == coins)
        {
            LevelComplete();
        }
    }

    void LevelComplete()
    {
        StartCoroutine(CompleteTimer(1f));
    }

    /// <summary>
    /// Freezes the player and enemies and pauses their animators, then after the delay
    /// PrepareNextLevel hides them and waits again; with 1 s each, the panel appears about 2 s
    /// after the last coin.
    /// </summary>
    IEnumerator CompleteTimer(float delay)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        player.transform.GetComponent<PlayerController>().canMove = false;
        player.transform.GetComponent<Animator>().enabled = false;

        // Sounds are only stopped when music is on; with music off nothing is playing through
        // these calls.
        if (GameController.instance != null && MusicController.instance != null)
        {
            if (GameController.instance.isMusicOn)
                MusicController.instance.StopAllSounds();
        }

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetComponent<EnemyController>().canMove = false;
            enemy.transform.GetComponent<Animator>().enabled = false;
        }

        yield return new WaitForSeconds(delay);

        StartCoroutine(PrepareNextLevel(1f));
    }

    /// <summary>
    /// Hides the sprites rather than destroying the objects, so later tag searches in this scene
    /// still find them.
    /// </summary>
    IEnumerator PrepareNextLevel(float delay)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.transform.GetComponent<SpriteRenderer>().enabled = false;

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetComponent<SpriteRenderer>().enabled = false;
        }

        yield return new WaitForSeconds(delay);

        StartNextLevel();
    }

    void StartNextLevel()
    {
        if (OnceTimeShowAd)
        {
            OnceTimeShowAd = false;

            FinishAllLevel();
        }
    }


    void FinishAllLevel()
    {
        // buildIndex + 1 equals the scene count only for the last scene in build order; e.g. with
        // 5 scenes, index 4 gives 5 and the next button is hidden.
        int currentScene = SceneManager.GetActiveScene().buildIndex + 1;

        // The stored value is keyed by the scene's name, so renaming the scene detaches it from
        // earlier saves.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 1); //Unlock Level

        panelHeaderText.text = "LEVEL COMPLETE";
        panelHeaderText.color = Color.white;

        SetScoreFinishLevelPanel();

        if (currentScene != SceneManager.sceneCountInBuildSettings)
        {
            nextLevelButton.gameObject.SetActive(true);
        }
        else
        {
            nextLevelButton.gameObject.SetActive(false);
        }

        LevelComplatePanel.SetActive(true);
    }

    /// <summary>
    /// Scans every active GameObject and skips the player, maze, intersection markers, enemies,
    /// running points and gameplay UI by name or tag; each remaining object is stored on the grid,
    /// and coins are counted before storing.
    /// </summary>
    void InitializeBoard()
    {
        Object[] pellets = FindObjectsOfType(typeof(GameObject));

        foreach (GameObject pellet in pellets)
        {
            Vector2 position = pellet.transform.position;

            if (pellet.name != "Player" && pellet.name != "Non Intersect" && pellet.name != "Intersect"
                 && pellet.name != "Maze" && !pellet.CompareTag("Enemy") && !pellet.CompareTag("Running Point")
                 && !pellet.CompareTag("Gameplay UI"))
            {
                if (pellet.GetComponent<Coins>() != null)
                {
                    if (pellet.GetComponent<Coins>().silverCoin || pellet.GetComponent<Coins>().goldCoin)
                    {
                        totalCoins++;
                    }
                }

                // Casting truncates toward zero: a pellet at (3.7, 12.2) lands in board[3, 12]; if
                // two objects share a cell, the one enumerated later overwrites the other.
                board[(int)position.x, (int)position.y] = pellet;
            }
        }
    }

    /// <summary>
    /// isStartEat lets only the first call through until ProcessConsumed clears it, so overlapping
    /// hits during the 0.75 s pause are ignored.
    /// </summary>
    public void StartConsumed(EnemyController consumed)
    {
        if (!isStartEat)
        {
            // Cancels every coroutine on this component, including the score blink loop and any
            // pending timers, which is why ProcessConsumed restarts the blink afterwards.
            StopAllCoroutines();

            isStartEat = true;

            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject enemy in enemies)
            {
                enemy.transform.GetComponent<EnemyController>().canMove = false;
            }

            GameObject player = GameObject.FindGameObjectWithTag("Player");

            player.transform.GetComponent<PlayerController>().canMove = false;
            player.transform.GetComponent<SpriteRenderer>().enabled = false;
            consumed.transform.GetComponent<SpriteRenderer>().enabled = false;

            if (GameController.instance != null && MusicController.instance != null)
            {
                if (GameController.instance.isMusicOn)
                    MusicController.instance.audioSource.Stop();
            }

            // TAMPILKAN SKOR
            var newAchorPos = (Vector2)consumed.transform.position;
            // Converts the enemy's world position to viewport coordinates from 0 to 1; setting
            // anchorMin and anchorMax to the same point pins the label over the enemy, e.g. a
            // centered enemy gives (0.5, 0.5).
            var viewPortPointPos = (Vector2)Camera.main.WorldToViewportPoint(newAchorPos);

            enemyScoreText.GetComponent<RectTransform>().anchorMin = viewPortPointPos;
            enemyScoreText.GetComponent<RectTransform>().anchorMax = viewPortPointPos;
            // Shows the points for the current counter but does not add them to the score here.
            enemyScoreText.text = ScoreCounter(counter).ToString();
            enemyScoreText.gameObject.SetActive(true);

            if (GameController.instance != null)
            {
                // The bite sound only plays when music is on.
                if (GameController.instance.isMusicOn)
                    player.transform.GetComponent<PlayerController>().GetBite();
            }

            // After 0.75 s ProcessConsumed reverses these steps, restoring sprites, movement and
            // music.
            StartCoroutine(ProcessConsumed(.75f, consumed));
        }
    }

    /// <summary>
    /// Doubles with each step: counter 1 gives 200, 2 gives 400, 3 gives 800 and 4 gives 1600; any
    /// other value keeps the previous result in scoreCounter.
    /// </summary>
    public int ScoreCounter(int counter)
    {
        switch (counter)
        {
            case 1:
                scoreCounter = 200;
                break;
            case 2:
                scoreCounter = 400;
                break;
            case 3:
                scoreCounter = 800;
                break;
            case 4:
                scoreCounter = 1600;
                break;
            default:
                break;
        }

        return scoreCounter;
    }


    /// <summary>
    /// Toggles the text every 0.25 s without end by starting a new copy of itself; the loop stops
    /// only when the coroutines are stopped or this object is disabled.
    /// </summary>
    IEnumerator StartBlinking(Text blinkingText)
    {

        yield return new WaitForSeconds(.25f);

        blinkingText.enabled = !blinkingText.enabled;

        StartCoroutine(StartBlinking(blinkingText));
    }

    /// <summary>
    /// Waits first so the score label and hidden sprites stay on screen for the delay before play
    /// resumes.
    /// </summary>
    IEnumerator ProcessConsumed(float delay, EnemyController consumed)
    {
        yield return new WaitForSeconds(delay);

        enemyScoreText.gameObject.SetActive(false);

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        player.transform.GetComponent<SpriteRenderer>().enabled = true;
        consumed.transform.GetComponent<SpriteRenderer>().enabled = true;

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetComponent<EnemyController>().canMove = true;
        }

        player.transform.GetComponent<PlayerController>().canMove = true;

        if (GameController.instance != null && MusicController.instance != null)
        {
            if (GameController.instance.isMusicOn)
                MusicController.instance.audioSource.Play();
        }

        // Cleared only after everything is released, so StartConsumed stays blocked for the whole
        // pause.
        isStartEat = false;

        StartCoroutine(StartBlinking(blinkingScore));
    }
    /// <summary>
    /// Hides the enemies and freezes everything while the ready text shows; 3.5 s later
    /// StartGameTimer releases them and sets gameInProgress, so pausing is ignored during the
    /// countdown.
    /// </summary>
    public void StartGame()
    {
        readyText.gameObject.SetActive(true);

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetComponent<SpriteRenderer>().enabled = false;
            enemy.transform.GetComponent<EnemyController>().canMove = false;
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        player.transform.GetComponent<Animator>().enabled = false;
        player.transform.GetComponent<PlayerController>().canMove = false;

        if (GameController.instance != null && MusicController.instance != null)
        {
            if (GameController.instance.isMusicOn)
                MusicController.instance.PlayStartSound();
            else
                MusicController.instance.StopAllSounds();
        }

        StartCoroutine(StartGameTimer(3.5f));
        StartCoroutine(StartBlinking(blinkingScore));

    }

    /// <summary>
    /// Like StartGame, but waits only 1 s, resets the player's sprite to its standby image, plays
    /// no start sound and leaves gameInProgress unchanged.
    /// </summary>
    void RestartGame()
    {
        readyText.gameObject.SetActive(true);

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetComponent<SpriteRenderer>().enabled = false;
            enemy.transform.GetComponent<EnemyController>().canMove = false;
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        player.transform.GetComponent<Animator>().enabled = false;
        player.transform.GetComponent<SpriteRenderer>().sprite = player.transform.GetComponent<PlayerController>().standby;
        player.transform.GetComponent<PlayerController>().canMove = false;

        StartCoroutine(RestartGameTimer(1f));

    }

    IEnumerator RestartGameTimer(float delay)
    {
        yield return new WaitForSeconds(delay);

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetComponent<SpriteRenderer>().enabled = true;
            enemy.transform.GetComponent<EnemyController>().canMove = true;
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        player.transform.GetComponent<Animator>().enabled = true;
        player.transform.GetComponent<PlayerController>().canMove = true;

        readyText.gameObject.SetActive(false);

        if (GameController.instance != null && MusicController.instance != null)
        {
            if (GameController.instance.isMusicOn)
                MusicController.instance.PlayGameplaySound();
        }

    }

    /// <summary>
    /// Re-enables the enemy sprites hidden by StartGame and starts gameplay music only when music
    /// is on.
    /// </summary>
    IEnumerator StartGameTimer(float delay)
    {
        yield return new WaitForSeconds(delay);

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetComponent<SpriteRenderer>().enabled = true;
            enemy.transform.GetComponent<EnemyController>().canMove = true;
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        player.transform.GetComponent<Animator>().enabled = true;
        player.transform.GetComponent<PlayerController>().canMove = true;

        readyText.gameObject.SetActive(false);

        if (MusicController.instance != null && GameController.instance != null)
        {
            if (GameController.instance.isMusicOn)
            {
                MusicController.instance.PlayGameplaySound();
            }
        }

        gameInProgress = true;
    }

    /// <summary>
    /// isDied stays true until RestartLevel clears it, so further hits during the death sequence do
    /// nothing; after game over it stays set.
    /// </summary>
    public void PlayerDied()
    {
        if (!isDied)
        {
            isDied = true;

            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject enemy in enemies)
            {
                enemy.transform.GetComponent<EnemyController>().canMove = false;
            }

            GameObject player = GameObject.FindGameObjectWithTag("Player");

            player.transform.GetComponent<Animator>().enabled = false;
            player.transform.GetComponent<PlayerController>().canMove = false;

            if (MusicController.instance != null && GameController.instance != null)
            {
                if (GameController.instance.isMusicOn)
                    MusicController.instance.StopAllSounds();
            }

            StartCoroutine(PlayerDiedTimer(.5f));
        }
    }
    /// <summary>
    /// The death chain runs: 0.5 s frozen, enemies hidden, death animation, 0.5 s, player hidden, 1
    /// s, interstitial ad, then RestartLevel, about 2 s in total.
    /// </summary>
    IEnumerator PlayerDiedTimer(float delay)
    {

        yield return new WaitForSeconds(delay);

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            enemy.transform.GetComponent<SpriteRenderer>().enabled = false;
        }

        StartCoroutine(DeathAnimation(.5f));

    }

    IEnumerator DeathAnimation(float delay)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        // Replaces the player's animator controller with the death animation before enabling the
        // animator, so the death clip plays.
        player.transform.GetComponent<Animator>().runtimeAnimatorController = player.transform.GetComponent<PlayerController>().deathAnimation;

        player.transform.GetComponent<Animator>().enabled = true;

        if (MusicController.instance != null && GameController.instance != null)
        {
            if (GameController.instance.isMusicOn)
                MusicController.instance.PlayDeathSound();
        }

        yield return new WaitForSeconds(delay);

        StartCoroutine(Restarting(1f));
    }

    IEnumerator Restarting(float delay)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        player.transform.GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(delay);

        // The ad is requested before RestartLevel, so it comes up on both game over and a
        // continued life.
        AdsManager.Instanse.ShowInterstitialAds();
        RestartLevel();

    }

    /// <summary>
    /// Costs one life per call: lives 0 becomes -1 and shows the game over panel with the next
    /// button hidden; otherwise the player and enemies are reset and RestartGame runs the shorter
    /// countdown.
    /// </summary>
    public void RestartLevel()
    {
        lives -= 1;

        if (lives < 0)
        {
            panelHeaderText.text = "GAME OVER";
            panelHeaderText.color = Color.white;

            SetScoreFinishLevelPanel();

            nextLevelButton.gameObject.SetActive(false);

            LevelComplatePanel.SetActive(true);

        }
        else
        {
            // RESET PLAYER
            GameObject player = GameObject.FindGameObjectWithTag("Player");

            player.transform.GetComponent<PlayerController>().Restart();     //--- FROM PLAYER CONTROLLER ---//

            // Clears any rotation and flip left on the player's transform so it starts upright at
            // unit scale.
            player.transform.localRotation = Quaternion.Euler(0, 0, 0);

            player.transform.localScale = new Vector3(1, 1, 1);

            // RESET ENEMIES
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject enemy in enemies)
            {
                enemy.transform.GetComponent<EnemyController>().Restart();  //--- FROM ENEMY CONTROLLER ---//
            }

            // Cleared before RestartGame so the next collision can start a new death sequence.
            isDied = false;

            RestartGame();
        }

        // Runs in both branches; at -1 lives every icon is hidden.
        for (int i = 0; i < maxLive; i++)
        {
            if (lives > i)
                liveSprites[i].gameObject.SetActive(true);

            else
                liveSprites[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the scene named "Main Menu" after the delay; the name must match a scene in the build
    /// settings.
    /// </summary>
    IEnumerator BackToMainMenu(float delay)
    {
        yield return new WaitForSeconds(delay);

        SceneManager.LoadScene("Main Menu");
    }

    /// <summary>
    /// Acts only during active play; setting gameInProgress false both ignores a second press and
    /// satisfies ResumeButton's check. MusicController.instance is used here without a null check,
    /// so it must exist.
    /// </summary>
    public void PauseButton()
    {
        if (!gameInPause && gameInProgress)
        {
            MusicController.instance.StopOrPlaySoundWhenAdsShow(true);

            gameInPause = true;
            gameInProgress = false;


            GameObject player = GameObject.FindGameObjectWithTag("Player");
            player.GetComponent<PlayerController>().canMove = false;


            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject enemy in enemies)
            {
                enemy.GetComponent<EnemyController>().canMove = false;
            }

            pausePanel.SetActive(true);

        }
    }

    /// <summary>
    /// Mirrors PauseButton: it sets movement back to true on the player and every enemy and hides
    /// the pause panel.
    /// </summary>
    public void ResumeButton()
    {
        if (gameInPause && !gameInProgress)
        {
            MusicController.instance.StopOrPlaySoundWhenAdsShow(false);

            gameInPause = false;
            gameInProgress = true;


            GameObject player = GameObject.FindGameObjectWithTag("Player");
            player.GetComponent<PlayerController>().canMove = true;


            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject enemy in enemies)
            {
                enemy.GetComponent<EnemyController>().canMove = true;
            }

            pausePanel.SetActive(false);

        }
    }

    public void QuitButton()
    {
        SceneManager.LoadScene("Main Menu");
    }

    /// <summary>
    /// Flips DataManager.MusicON_OFF and mutes or unmutes the music source, saving 1 for off and 0
    /// for on under "MusicStatus", the encoding MusicButtonInitialize reads back.
    /// </summary>
    public void MusicOnOffButtonPlayScreen()
    {
        if (DataManager.MusicON_OFF)
        {
            DataManager.MusicON_OFF = false;

            MusicController.instance.audioSource.mute = true;
            musicOnOffButton.GetComponent<Image>().sprite = MusicOffSprite;

            PlayerPrefs.SetInt("MusicStatus", 1);
        }
        else
        {
            DataManager.MusicON_OFF = true;

            MusicController.instance.audioSource.mute = false;
            musicOnOffButton.GetComponent<Image>().sprite = MusicOnSprite;

            PlayerPrefs.SetInt("MusicStatus", 0);
        }
    }

    void MusicButtonInitialize()
    {
        // Defaults to 0, so music starts on when the key has never been saved.
        var status = PlayerPrefs.GetInt("MusicStatus", 0);

        if (status == 0)//ON
        {
            musicOnOffButton.GetComponent<Image>().sprite = MusicOnSprite;
            MusicController.instance.audioSource.mute = false;
            DataManager.MusicON_OFF = true;
        }
        else // off
        {
            musicOnOffButton.GetComponent<Image>().sprite = MusicOffSprite;
            MusicController.instance.audioSource.mute = true;
            DataManager.MusicON_OFF = false;
        }

    }

    /// <summary>
    /// Looks up the finish panel's widgets by exact object names; each must exist and be active
    /// when Start runs, or GetComponent is called on a null result. Listeners are added once per
    /// scene load.
    /// </summary>
    void FinishPanelAssignButton()
    {
        playAgainButton = GameObject.Find("play_again_button").GetComponent<Button>();
        nextLevelButton = GameObject.Find("next_level_button").GetComponent<Button>();
        shareButton = GameObject.Find("share_button").GetComponent<Button>();
        highScoreAtFinish = GameObject.Find("highScore_Text").GetComponent<Text>();
        scoreAtFinish = GameObject.Find("score_Text").GetComponent<Text>();
        panelHeaderText = GameObject.Find("LevelComplate_text").GetComponent<Text>();

        playAgainButton.onClick.AddListener(() => { PlayAgain_Button(); });
        nextLevelButton.onClick.AddListener(() => { NextLevel_Button(); });
        shareButton.onClick.AddListener(() => { Share_Button(); });
    }

    /// <summary>
    /// Reads GameController.instance without a check and writes plain numbers, without the
    /// thousands separators used in the in-game texts.
    /// </summary>
    void SetScoreFinishLevelPanel()
    {
        highScoreAtFinish.text = GameController.instance.highScore.ToString();
        scoreAtFinish.text = GameController.instance.currentScore.ToString();
    }

    /// <summary>
    /// Setting the flag makes the reloaded scene reset lives and score before the active scene
    /// loads again.
    /// </summary>
    public void PlayAgain_Button()
    {
        GameController.instance.isGameStartedInMainMenu = true;
        AdsManager.Instanse.ShowInterstitialAds();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Sets the fresh-start flag so the next scene begins with full spare lives and zero score,
    /// then loads the scene after this one in build order.
    /// </summary>
    public void NextLevel_Button()
    {
        int currentLevelIndex = SceneManager.GetActiveScene().buildIndex;
        AdsManager.Instanse.ShowInterstitialAds();

        if (currentLevelIndex < SceneManager.sceneCountInBuildSettings)
        {
            GameController.instance.isGameStartedInMainMenu = true;
            SceneManager.LoadScene(currentLevelIndex + 1);
        }
        else
        {
            Debug.Log("This is Last Level");
        }
    }

    /// <summary>
    /// Appends DataManager.GameUrl to a fixed message and hands it to the Android share intent.
    /// </summary>
    public void Share_Button()
    {
        string shareText = "Hey! I am enjoying amazing Pack Man level game. Get it now " + DataManager.GameUrl;
        ShareIntentAndroid(shareText);
    }

    //====== For android use only have to build apk to debug
    private void ShareIntentAndroid(string shareText)
    {
        // Builds an ACTION_SEND intent of type text/plain with subject and text extras through
        // Java interop, then starts it from the Unity player's current activity so the system can
        // offer apps that accept shared text.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Share App");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
}
