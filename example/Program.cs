// The example host: it does what the Unity engine and the scene files would do. It builds the scenes in code,
// wires the Inspector's fields and buttons, runs the frames and reads typed commands (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Seconds of game time per simulated frame, so 50 frames make one second; wait turns its
    /// seconds into a count of these frames.
    /// </summary>
    const float Step = 0.02f;

    // Rows from the top: C player, M enemy, . silver coin, o gold coin, space an open cell, # no cell.
    public static readonly string[] Level1 =
    {
        "###################",
        "#o.......#.......o#",
        "#.##.###.#.###.##.#",
        "#.................#",
        "#.##.#.##M##.#.##.#",
        "#....#.#MMM#.#....#",
        "####.#.#####.#.####",
        "#........ ........#",
        "#.##.###.#.###.##.#",
        "#o..#....C....#..o#",
        "###################",
    };

    /// <summary>
    /// BuildLevel flips rows so the first string is the top row: here the C in row 7 of 9, at
    /// column 7, stands at (7, 1).
    /// </summary>
    public static readonly string[] Level2 =
    {
        "###############",
        "#o..M.....M..o#",
        "#.##.##.##.##.#",
        "#......#......#",
        "#.##.#...#.##.#",
        "#....#.#.#....#",
        "####.#.#.#.####",
        "#o.....C.....o#",
        "###############",
    };

    /// <summary>
    /// Scene names that load accepts; any other name after load falls through to the later branches
    /// of Run.
    /// </summary>
    static readonly string[] Scenes = { "Main Menu", "Level 1", "Level 2" };
    /// <summary>
    /// Panels of the current scene in creation order, filled by AddPanel and emptied by each scene
    /// builder; Show lists the ones active in the hierarchy.
    /// </summary>
    static readonly List<GameObject> panels = new List<GameObject>();
    /// <summary>
    /// Layout of the loaded level, or null on the main menu, which makes Show skip the board and
    /// the lives line.
    /// </summary>
    static string[] board;

    public static void Main()
    {
        Open();
        string line;
        // Stops when standard input ends or when a handler sets Application.quitting, as the exit
        // panel's yes button does in the tests.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>
    /// Null layouts fall back to the built-in boards. The lambdas capture the chosen arrays, so
    /// every later load of a level rebuilds from the same rows. One frame runs after the first
    /// scene is loaded, so it has started before any command is read.
    /// </summary>
    public static void Open(string[] level1 = null, string[] level2 = null)
    {
        Engine.Reset();
        SceneManager.AddScene(Scenes[0], BuildMainMenu);
        SceneManager.AddScene(Scenes[1], () => BuildLevel(level1 ?? Level1));
        SceneManager.AddScene(Scenes[2], () => BuildLevel(level2 ?? Level2));
        SceneManager.LoadScene(0);
        Engine.Frame(Step);
    }

    public static void Run(string line)
    {
        // Splits into at most two parts, so load Level 1 keeps Level 1, space included, as its
        // argument; a blank line leaves words[0] empty.
        var words = line.Trim().Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : "";
        // Branches are tried in order. wait runs Round(seconds / Step) frames, so wait 0.3 is 15
        // frames and anything under 0.01 seconds runs none; a number that will not parse drops to
        // the later checks. A direction word becomes a key by appending Arrow and parsing
        // case-insensitively, so left gives KeyCode.LeftArrow, while escape is matched on its own.
        if (words[0] == "show")
            Show();
        else if (words[0] == "wait" && float.TryParse(argument, out var seconds))
            for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--)
                Engine.Frame(Step);
        else if (words[0] == "load" && Scenes.Contains(argument))
            SceneManager.LoadScene(argument);
        else if (words[0] == "click")
        {
            // Find returns only active objects, so a button inside a hidden panel is reported as
            // missing instead of being clicked.
            var button = GameObject.Find(argument)?.GetComponent<Button>();
            if (button == null)
                Console.WriteLine("no active button named " + argument);
            else
                button.onClick.Invoke();
        }
        else if (Enum.TryParse(words[0] + "Arrow", true, out KeyCode key) || words[0] == "escape")
            Input.Press(words[0] == "escape" ? KeyCode.Escape : key);
        else
            Console.WriteLine("commands: up, down, left, right, escape, click NAME, wait SECONDS, load SCENE, show");
        // Every command except show and wait is followed by one frame, so a pressed key, click or
        // load has been processed before the next command. show only reads state, and wait has
        // already run its own frames.
        if (words[0] != "show" && words[0] != "wait")
            Engine.Frame(Step);
    }

    /// <summary>
    /// Prints, in this order: the board with the top row first, each enabled Text as name: text,
    /// the buttons with their sprite names, the active panels, the lives count on a level and the
    /// music state. Tests match runs of these lines.
    /// </summary>
    static void Show()
    {
        if (board != null)
            for (int y = board.Length - 1; y >= 0; y--)
                Console.WriteLine(new string(Enumerable.Range(0, board[0].Length).Select(x => Cell(x, y)).ToArray()));
        // Collected once and reused for labels, buttons and lives; FindObjectsOfType skips
        // inactive objects, so hidden labels, buttons in hidden panels and hidden life images are
        // left out.
        var active = Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().ToList();
        foreach (var text in active.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled))
            Console.WriteLine(text.name + ": " + text.text);
        // A button prints as name or name(sprite). This relies on the Image that AddButton gives
        // every button.
        Console.WriteLine("buttons: " + string.Join(" ", active.Select(g => g.GetComponent<Button>()).Where(b => b != null)
            .Select(b => b.name + (b.GetComponent<Image>().sprite == null ? "" : "(" + b.GetComponent<Image>().sprite.name + ")"))));
        foreach (var panel in panels.Where(p => p.activeInHierarchy))
            Console.WriteLine("panel: " + panel.name);
        // Lives are the active objects named life, so of the three images BuildLevel makes, only
        // those still shown count.
        if (board != null)
            Console.WriteLine("lives: " + active.Count(g => g.name == "life"));
        // Only the main menu builds a music controller; levels add none of their own, so this
        // reads whatever instance the menu set.
        var music = MusicController.instance.audioSource;
        Console.WriteLine("music: " + (music.clip == null ? "none" : music.clip.name) + " "
            + (music.isPlaying ? "playing" : music.paused ? "paused" : "stopped") + ", " + (music.mute ? "muted" : "unmuted"));
    }

    /// <summary>
    /// Actors are drawn over tiles, and players over enemies because players come first in the
    /// concatenation. An actor whose SpriteRenderer is off is not drawn. Positions round to the
    /// nearest cell, so an actor at x = 3.6 shows in column 4.
    /// </summary>
    static char Cell(int x, int y)
    {
        foreach (var actor in GameObject.FindGameObjectsWithTag("Player").Concat(GameObject.FindGameObjectsWithTag("Enemy")))
            if (actor.GetComponent<SpriteRenderer>().enabled
                && Math.Round(actor.transform.position.x) == x && Math.Round(actor.transform.position.y) == y)
                return actor.CompareTag("Player") ? 'C' : 'M';
        // No tile means a wall or a point off the board, and both are drawn as #.
        var coin = Coins.At(new Vector2(x, y));
        if (coin == null)
            return '#';
        // An inactive coin has been eaten, which leaves an open cell.
        if (!coin.gameObject.activeInHierarchy)
            return ' ';
        // Tiles with neither flag, which are made for space, C and M cells, draw as open.
        return coin.goldCoin ? 'o' : coin.silverCoin ? '.' : ' ';
    }

    /// <summary>
    /// Clears the host's scene state: no board, no panels. The music controller gets four named
    /// clips, and the menu gets an exit panel that starts hidden.
    /// </summary>
    static void BuildMainMenu()
    {
        Console.WriteLine("-- Main Menu --");
        board = null;
        panels.Clear();
        AddCamera();
        new GameObject("GameController").AddComponent<GameController>();
        var music = new GameObject("MusicController").AddComponent<MusicController>();
        music.audioSource = music.gameObject.AddComponent<AudioSource>();
        music.mainMenuBg = new AudioClip { name = "main_menu" };
        music.startSound = new AudioClip { name = "start" };
        music.gameplaySound = new AudioClip { name = "gameplay" };
        music.deathSound = new AudioClip { name = "death" };

        var menu = new GameObject("MainMenuController").AddComponent<MainMenuController>();
        menu.exitPanel = AddPanel("exit_panel", false);
        menu.musicOnOffButton = AddButton("music", menu.OnOrOffMusicButton);
        menu.MusicOnSprite = new Sprite { name = "music_on" };
        menu.MusicOffSprite = new Sprite { name = "music_off" };
        AddButton("rate", menu.RateButton);
        // yes and no are children of the exit panel, so they can be found and clicked only while
        // it is shown.
        AddButton("yes", menu.YesButton, menu.exitPanel);
        AddButton("no", menu.NoButton, menu.exitPanel);
    }

    // Every object that is not the board's stands on (0, 0) or the camera's cell, neither of which may hold a tile.
    static void BuildLevel(string[] layout)
    {
        Console.WriteLine("-- " + SceneManager.GetActiveScene().name + " --");
        board = layout;
        panels.Clear();
        AddCamera();
        for (int row = 0; row < layout.Length; row++)
            for (int x = 0; x < layout[row].Length; x++)
            {
                // Rows are flipped so the first string is the top: in Level1, with 11 rows, the C
                // at row 9, column 9 stands at (9, 1).
                var position = new Vector3(x, layout.Length - 1 - row, 0);
                char cell = layout[row][x];
                if (cell == '#')
                    continue;
                // Every non-wall cell gets a tile, including space, C and M cells with both flags
                // off. Coins.At then finds it, and Cell draws a space there once the actor has
                // moved.
                var coin = new GameObject("Coin").AddComponent<Coins>();
                coin.transform.position = position;
                coin.silverCoin = cell == '.';
                coin.goldCoin = cell == 'o';
                if (cell == 'C')
                {
                    var player = AddActor("Player", "Player", position).AddComponent<PlayerController>();
                    player.gameObject.AddComponent<AudioSource>();
                    player.standby = new Sprite { name = "standby" };
                    player.deathAnimation = new RuntimeAnimatorController { name = "death" };
                    player.bite = new AudioClip { name = "bite" };
                }
                if (cell == 'M')
                    AddActor("Enemy", "Enemy", position).AddComponent<EnemyController>();
            }

        var gameplay = new GameObject("GameplayController").AddComponent<GameplayController>();
        gameplay.maxLive = 3;
        // Three separate images, all named life; Show counts the active ones.
        gameplay.liveSprites = new[] { AddUI<Image>("life"), AddUI<Image>("life"), AddUI<Image>("life") };
        gameplay.readyText = AddText("ready", "READY!");
        gameplay.blinkingScore = AddText("1UP", "1UP");
        gameplay.scoreText = AddText("score", "");
        gameplay.highscoreText = AddText("high_score", "");
        gameplay.enemyScoreText = AddText("enemy_score", "");
        // The enemy score label gets a RectTransform and starts inactive, so Show leaves it out
        // until it is activated.
        gameplay.enemyScoreText.gameObject.AddComponent<RectTransform>();
        gameplay.enemyScoreText.gameObject.SetActive(false);
        AddButton("pause", gameplay.PauseButton);
        gameplay.musicOnOffButton = AddButton("music", gameplay.MusicOnOffButtonPlayScreen);
        gameplay.MusicOnSprite = new Sprite { name = "music_on" };
        gameplay.MusicOffSprite = new Sprite { name = "music_off" };
        gameplay.pausePanel = AddPanel("pause_panel", false);
        AddButton("resume", gameplay.ResumeButton, gameplay.pausePanel);
        AddButton("quit", gameplay.QuitButton, gameplay.pausePanel);
        // Unlike the pause panel, this one starts active. Its labels and buttons are its children,
        // so they drop out of Show whenever it is hidden.
        gameplay.LevelComplatePanel = AddPanel("LevelComplatePanel", true);
        foreach (var name in new[] { "LevelComplate_text", "score_Text", "highScore_Text" })
            AddText(name, "", gameplay.LevelComplatePanel);
        foreach (var name in new[] { "play_again_button", "next_level_button", "share_button" })
            AddButton(name, null, gameplay.LevelComplatePanel);
    }

    /// <summary>
    /// The orthographic size is half the view height: 18 gives 36 units tall, and an aspect of
    /// 28/36 makes the view 28 wide. Centred at (13.5, 17.5), it spans x from -0.5 to 27.5 and y
    /// from -0.5 to 35.5, with each cell's centre on a whole number.
    /// </summary>
    static void AddCamera()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.transform.position = new Vector3(13.5f, 17.5f, -10);
        camera.orthographicSize = 18;
        camera.aspect = 28 / 36f;
    }

    /// <summary>
    /// Cell finds actors by this tag. The Animator gets a controller named after the actor, and the
    /// SpriteRenderer's enabled flag decides whether Cell draws the actor.
    /// </summary>
    static GameObject AddActor(string name, string tag, Vector3 position)
    {
        var actor = new GameObject(name) { tag = tag };
        actor.transform.position = position;
        actor.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = name };
        actor.AddComponent<SpriteRenderer>();
        return actor;
    }

    static T AddUI<T>(string name, GameObject parent = null) where T : Component, new()
    {
        // Every UI object is tagged Gameplay UI; a null parent leaves the object at the root.
        var gameObject = new GameObject(name) { tag = "Gameplay UI" };
        gameObject.transform.parent = parent?.transform;
        return gameObject.AddComponent<T>();
    }

    static Text AddText(string name, string text, GameObject parent = null)
    {
        var label = AddUI<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button AddButton(string name, Action onClick, GameObject parent = null)
    {
        var button = AddUI<Button>(name, parent);
        // Show reads the sprite of each button's Image, so every button gets one. A null onClick
        // adds no listener, as for the level-complete buttons.
        button.gameObject.AddComponent<Image>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject AddPanel(string name, bool active)
    {
        // A bare RectTransform object serves as a panel; registering it lets Show list it while it
        // is active.
        var panel = AddUI<RectTransform>(name).gameObject;
        panel.SetActive(active);
        panels.Add(panel);
        return panel;
    }
}
