/*
 * Plays the game end to end through Program.Run, with the same typed commands a user would enter,
 * and checks substrings of what Show and the engine print. The constructor gives each test a fresh
 * PlayerPrefs file and a freshly opened game, and Play captures only the output of its own
 * commands. Several tests pass small boards to Program.Open to set up one situation exactly.
 * Parallel runs are turned off because Program, the console and PlayerPrefs are static state
 * shared by every test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the game through the example host's scenes and frame loop, as a user types it.
public class GameTests
{
    public GameTests()
    {
        // A new temp file for each test, so a saved music status, high score or level flag never
        // carries over from another test.
        PlayerPrefs.path = Path.GetTempFileName();
        Program.Open();
    }

    /// <summary>
    /// The console is redirected to a new writer on each call, so the returned text holds only
    /// these commands' output.
    /// </summary>
    static string Play(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var command in commands)
            Program.Run(command);
        return output.ToString();
    }

    [Fact]
    public void OpeningTheMenuFollowsTheSavedMusicSetting()
    {
        // With nothing saved, the menu plays unmuted and its button shows music_off. With
        // MusicStatus 1 saved before reopening, the menu starts muted with no clip.
        Assert.Contains("music(music_off) rate\nmusic: main_menu playing, unmuted", Play("show"));

        PlayerPrefs.SetInt("MusicStatus", 1);
        Program.Open();
        Assert.Contains("music(music_on) rate\nmusic: none stopped, muted", Play("show"));
    }

    [Fact]
    public void EscapeTogglesTheExitPanelAndYesQuits()
    {
        // Escape opens and then closes the exit panel, and no closes it too. yes is unreachable
        // while the panel is hidden because it is the panel's child.
        Assert.Contains("panel: exit_panel", Play("escape", "show"));
        Assert.DoesNotContain("panel:", Play("escape", "show"));
        Assert.DoesNotContain("panel:", Play("escape", "click no", "show"));
        Assert.Contains("no active button named yes", Play("click yes"));
        Assert.False(Application.quitting);
        Play("escape", "click yes");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        // The rate button prints an address that ends in the app's identifier.
        Assert.Contains("open URL: https://play.google.com/store/apps/details?id=" + Application.identifier, Play("click rate"));
    }

    [Fact]
    public void MusicButtonIsSavedForTheNextSceneAndStart()
    {
        // Muting keeps the menu track playing. Loading a level stops it while it stays muted, and
        // the saved 1 carries into the next Open of the menu.
        Assert.Contains("music(music_on) rate\nmusic: main_menu playing, muted", Play("click music", "show"));
        Assert.Equal(1, PlayerPrefs.GetInt("MusicStatus", 0));
        Assert.Contains("music: main_menu stopped, muted", Play("load Level 1", "show"));
        Program.Open();
        Assert.Contains("music(music_on) rate\nmusic: none stopped, muted", Play("show"));
        Assert.Contains("music(music_off) rate\nmusic: none stopped, unmuted", Play("click music", "show"));
    }

    [Fact]
    public void OpeningALevelShowsReadyThenStartsPlay()
    {
        // The text before ready: is the board, which holds no M because enemy sprites are off
        // during READY.
        var ready = Play("load Level 1", "show");
        Assert.Contains("ready: READY!\n1UP: 1UP\nscore: 0\nhigh_score: 0\n", ready);
        Assert.Contains("lives: 2\nmusic: start playing", ready);
        Assert.DoesNotContain("panel:", ready);
        Assert.DoesNotContain("M", ready.Split("ready:")[0]);
        // 0.3 s is 15 frames, after which the blinking 1UP label is off. 3.2 s more ends READY and
        // starts the gameplay track, with the enemies drawn in their pen.
        Assert.DoesNotContain("1UP", Play("wait 0.3", "show"));

        var playing = Play("wait 3.2", "show");
        Assert.DoesNotContain("READY", playing);
        Assert.Contains("#....#.#MMM#.#....#", playing);
        Assert.Contains("music: gameplay playing", playing);
    }

    [Fact]
    public void PauseFreezesPlayAndResumeUndoesIt()
    {
        // Four seconds is past READY, so the player can move before the pause.
        Play("load Level 1", "wait 4");
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        Assert.Contains("panel: pause_panel\nlives: 2\nmusic: gameplay paused", Play("click pause", "show"));
        Assert.False(player.canMove);
        Assert.Contains("lives: 2\nmusic: gameplay playing", Play("click resume", "show"));
        Assert.True(player.canMove);
    }

    [Fact]
    public void QuitGoesBackToTheMainMenu()
    {
        Assert.Contains("-- Main Menu --\nbuttons: music(music_off) rate\nmusic: main_menu playing",
            Play("load Level 1", "wait 4", "click pause", "click quit", "show"));
    }

    [Fact]
    public void MusicButtonOnTheLevelScreen()
    {
        // On this screen the muted state shows the music_off sprite, and each click toggles
        // MusicStatus between 1 and 0.
        Assert.Contains("music(music_off)\nlives: 2\nmusic: gameplay playing, muted", Play("load Level 1", "wait 4", "click music", "show"));
        Assert.Equal(1, PlayerPrefs.GetInt("MusicStatus", 0));
        Assert.Contains("music(music_on)\nlives: 2\nmusic: gameplay playing, unmuted", Play("click music", "show"));
        Assert.Equal(0, PlayerPrefs.GetInt("MusicStatus", 0));
    }

    // Small boards: (0, 0) at the bottom left stays a wall, and the coin behind the walls keeps the level going.
    static readonly string[] Corridor = { "#####", "#C..#", "#####" };

    /// <summary>
    /// 3.6 s clears READY, then right and 3 s let the player eat both Corridor coins before show.
    /// </summary>
    static string CompleteLevel(string scene)
    {
        return Play("load " + scene, "wait 3.6", "right", "wait 3", "show");
    }

    [Fact]
    public void ArrowKeysSteerAndCoinsRaiseTheScoreAndHighScore()
    {
        PlayerPrefs.SetInt("HighScore", 40);
        // Rows flip, so C starts at (1, 3). Going right eats three silver coins, giving 30, still
        // under the saved 40. Going down eats two more for 50, and going left eats one more for
        // 60, each time past the high score. The coin at (1, 1) behind walls stays uneaten.
        Program.Open(new[] { "######", "#C...#", "####.#", "#.#..#", "######" });
        var right = Play("load Level 1", "wait 3.6", "right", "wait 1", "show");
        Assert.Contains("#   C#\n####.#\n#.#..#", right);
        Assert.Contains("score: 30\nhigh_score: 40", right);
        Assert.Contains("#    #\n#### #\n#.#.C#\n######\nscore: 50\nhigh_score: 50", Play("down", "wait 1", "show"));
        Assert.Contains("#    #\n#### #\n#.#C #\n######\nscore: 60\nhigh_score: 60", Play("left", "wait 1", "show"));
        Assert.Equal(60, PlayerPrefs.GetInt("HighScore", 0));
    }

    [Fact]
    public void FrightenedEnemiesGive200Then400()
    {
        // C at (1, 3) eats the gold coin at (3, 3). The 250 is that coin plus 200 for the first
        // enemy, and 650 adds 400 for the second, while the lone coin at (1, 1) keeps the level
        // open.
        Program.Open(new[] { "#########", "#C o  MM#", "#########", "#.#######", "#########" });
        var first = Play("load Level 1", "wait 3.6", "right", "wait 0.6", "show");
        Assert.Contains("#    M  #", first);
        Assert.Contains("sound: bite", first);
        Assert.Contains("score: 250\nhigh_score: 250\nenemy_score: 200", first);
        Assert.Contains("music: gameplay stopped", first);
        Assert.Contains("#    M  #", Play("wait 0.5", "show"));
        var second = Play("wait 0.3", "show");
        Assert.Contains("#     M #", second);
        Assert.Contains("score: 650\nhigh_score: 650\nenemy_score: 400", second);
        Assert.Contains("music: death playing", Play("wait 1.5", "show"));
    }

    [Fact]
    public void EnemiesChaseThePlayerAndFleeWhileFrightened()
    {
        // After the player eats the gold coin at (2, 1), the enemy from (3, 3) has come down the
        // gap to (3, 2). While frightened, it runs to (5, 1), and later it is back in the gap.
        Program.Open(new[] { "#######", "#. M  #", "### ###", "# oC  #", "#######" });
        Assert.Contains("#.    #\n###M###", Play("load Level 1", "wait 3.6", "left", "wait 0.2", "show"));
        Assert.Contains("### ###\n#C   M#", Play("wait 0.7", "show"));
        Assert.Contains("###M###\n#C    #", Play("wait 0.7", "show"));
    }

    [Fact]
    public void ACaughtPlayerLosesALifeUntilGameOver()
    {
        // The enemy at (4, 3) reaches the player, who stays at (1, 3). After the restart, READY
        // returns with lives 1, and losing the last life ends in GAME OVER without a next-level
        // button.
        Program.Open(new[] { "######", "#C  M#", "######", "#.####", "######" });
        var died = Play("load Level 1", "wait 3.6", "wait 1.5", "show");
        Assert.Contains("#C   #", died);
        Assert.Contains("lives: 2\nmusic: death playing", died);
        var restarted = Play("wait 1.3", "show");
        Assert.Contains("ad: an interstitial ad would show here", restarted);
        Assert.Contains("#C   #", restarted);
        Assert.Contains("ready: READY!", restarted);
        Assert.Contains("lives: 1", restarted);
        var gameOver = Play("wait 10", "show");
        Assert.Contains("LevelComplate_text: GAME OVER\nscore_Text: 0\nhighScore_Text: 0", gameOver);
        Assert.Contains("buttons: pause music(music_on) play_again_button share_button", gameOver);
        Assert.Contains("lives: 0", gameOver);
    }

    [Fact]
    public void TheLastCoinCompletesTheLevel()
    {
        // Both levels are Corridor. Completing Level 1 saves its flag and offers the next level,
        // while Level 2, the last scene, offers none.
        Program.Open(Corridor, Corridor);
        var complete = CompleteLevel("Level 1");
        Assert.Contains("LevelComplate_text: LEVEL COMPLETE\nscore_Text: 20\nhighScore_Text: 20", complete);
        Assert.Contains("play_again_button next_level_button share_button", complete);
        Assert.Equal(1, PlayerPrefs.GetInt("Level 1", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("Level 2", 0));
        Assert.Contains("play_again_button share_button", CompleteLevel("Level 2"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level 2", 0));
    }

    [Fact]
    public void NextLevelAndPlayAgainLoadFresh()
    {
        Program.Open(Corridor, Corridor);
        CompleteLevel("Level 1");
        // Play again shows an ad and rebuilds Level 1 with score 0, keeps the high score of 20,
        // and leaves no panel shown.
        var again = Play("click play_again_button", "show");
        Assert.Contains("ad: an interstitial ad would show here\n-- Level 1 --\n#####\n#C..#", again);
        Assert.Contains("score: 0\nhigh_score: 20", again);
        Assert.DoesNotContain("panel:", again);
        Play("wait 3.6", "right", "wait 3");
        var next = Play("click next_level_button", "show");
        Assert.Contains("ad: an interstitial ad would show here\n-- Level 2 --\n#####\n#C..#", next);
        Assert.Contains("score: 0\nhigh_score: 20", next);
    }

    [Fact]
    public void ShareSendsAnAndroidIntentWithTheGameAddress()
    {
        // The share button's platform calls appear as android: lines, and the message text carries
        // DataManager.GameUrl.
        Program.Open(Corridor, Corridor);
        CompleteLevel("Level 1");
        var share = Play("click share_button");
        Assert.Contains("android: android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", share);
        Assert.Contains("android: android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, "
            + "Hey! I am enjoying amazing Pack Man level game. Get it now " + DataManager.GameUrl + ")", share);
        Assert.Contains("android: com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", share);
    }
}
