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
        PlayerPrefs.path = Path.GetTempFileName();
        Program.Open();
    }

    static string Play(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var command in commands)
            Program.Run(command);
        return output.ToString();
    }

    [Fact]
    public void M1_OpeningTheMenuFollowsTheSavedMusicSetting()
    {
        Assert.Contains("music(music_off) rate\nmusic: main_menu playing, unmuted", Play("show"));

        PlayerPrefs.SetInt("MusicStatus", 1);
        Program.Open();
        Assert.Contains("music(music_on) rate\nmusic: none stopped, muted", Play("show"));
    }

    [Fact]
    public void M2_EscapeTogglesTheExitPanelAndYesQuits()
    {
        Assert.Contains("panel: exit_panel", Play("escape", "show"));
        Assert.DoesNotContain("panel:", Play("escape", "show"));
        Assert.DoesNotContain("panel:", Play("escape", "click no", "show"));
        Assert.Contains("no active button named yes", Play("click yes"));
        Assert.False(Application.quitting);
        Play("escape", "click yes");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void M3_RateOpensTheStorePage()
    {
        Assert.Contains("open URL: https://play.google.com/store/apps/details?id=" + Application.identifier, Play("click rate"));
    }

    [Fact]
    public void M4_MusicButtonIsSavedForTheNextSceneAndStart()
    {
        Assert.Contains("music(music_on) rate\nmusic: main_menu playing, muted", Play("click music", "show"));
        Assert.Equal(1, PlayerPrefs.GetInt("MusicStatus", 0));
        Assert.Contains("music: main_menu stopped, muted", Play("load Level 1", "show"));
        Program.Open();
        Assert.Contains("music(music_on) rate\nmusic: none stopped, muted", Play("show"));
        Assert.Contains("music(music_off) rate\nmusic: none stopped, unmuted", Play("click music", "show"));
    }

    [Fact]
    public void G1_OpeningALevelShowsReadyThenStartsPlay()
    {
        var ready = Play("load Level 1", "show");
        Assert.Contains("ready: READY!\n1UP: 1UP\nscore: 0\nhigh_score: 0\n", ready);
        Assert.Contains("lives: 2\nmusic: start playing", ready);
        Assert.DoesNotContain("panel:", ready);
        Assert.DoesNotContain("M", ready.Split("ready:")[0]);
        Assert.DoesNotContain("1UP", Play("wait 0.3", "show"));

        var playing = Play("wait 3.2", "show");
        Assert.DoesNotContain("READY", playing);
        Assert.Contains("#o.....M...M.....o#", playing);
        Assert.Contains("music: gameplay playing", playing);
    }

    [Fact]
    public void G8_PauseFreezesPlayAndResumeUndoesIt()
    {
        Play("load Level 1", "wait 4");
        var player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        Assert.Contains("panel: pause_panel\nlives: 2\nmusic: gameplay paused", Play("click pause", "show"));
        Assert.False(player.canMove);
        Assert.Contains("lives: 2\nmusic: gameplay playing", Play("click resume", "show"));
        Assert.True(player.canMove);
    }

    [Fact]
    public void G9_QuitGoesBackToTheMainMenu()
    {
        Assert.Contains("-- Main Menu --\nbuttons: music(music_off) rate\nmusic: main_menu playing",
            Play("load Level 1", "wait 4", "click pause", "click quit", "show"));
    }

    [Fact]
    public void G10_MusicButtonOnTheLevelScreen()
    {
        Assert.Contains("music(music_off)\nlives: 2\nmusic: gameplay playing, muted", Play("load Level 1", "wait 4", "click music", "show"));
        Assert.Equal(1, PlayerPrefs.GetInt("MusicStatus", 0));
        Assert.Contains("music(music_on)\nlives: 2\nmusic: gameplay playing, unmuted", Play("click music", "show"));
        Assert.Equal(0, PlayerPrefs.GetInt("MusicStatus", 0));
    }
}
