// The start: does Unity's part. It builds each scene from the game's components as the scene files would hold
// them, runs the frames and prints the screen after each command read from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main starts the game in the folder given as the first argument, or in LevelGame under local
/// application data, then reads commands until input ends or one reads "quit", printing the screen
/// after each. Start must run before anything else: it points persistentDataPath at the folder,
/// boots SceneManager with Build as the builder of every scene, queues MainMenu and runs one frame,
/// so the menu's behaviours are awoken, started and updated before the first print. Screen and
/// click see only objects active in the hierarchy, in creation order.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LevelGame"));
        Console.WriteLine(Screen());
        string command;
        while ((command = Console.ReadLine()) != null && command != "quit")
        {
            Do(command);
            Console.WriteLine(Screen());
        }
    }

    public static void Start(string saveFolder)
    {
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        SceneManager.Boot(Build);
        SceneManager.LoadScene("MainMenu");
        SceneManager.Frame();
    }

    // One command of the player's (or of a level's own scripts, for "end"), then a frame.
    public static void Do(string command)
    {
        string[] words = command.Split(' ');
        switch (words[0])
        {
            case "click":
                // A button matches by object name or, for a level row named "Row", by its first
                // child's text: "click 1" presses the row whose Level text is "1". The first match
                // wins; with none, only the closing frame runs.
                Button button = Shown().Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null
                    && (b.gameObject.name == words[1] || b.gameObject.name == "Row" && b.transform.GetChild(0).GetComponent<Text>().text == words[1]));
                button?.onClick(button);
                break;
            case "escape":
                // Escape is held for exactly one frame, so only that frame's Update sees it; the
                // closing frame below runs with no key held.
                Input.heldKey = KeyCode.Escape;
                SceneManager.Frame();
                Input.heldKey = null;
                break;
            case "wait":
                // Each frame adds 1/32 s, so "wait 3" runs 96 frames and "wait 0" none, before the
                // closing frame.
                for (float time = 0; time < float.Parse(words[1]); time += Time.deltaTime)
                    SceneManager.Frame();
                break;
            case "end":
                // Only a level scene has a name that parses as an integer, so "end" does nothing
                // in MainMenu or LevelPoints.
                if (int.TryParse(SceneManager.activeScene, out _))
                {
                    GameManager.instance.isLevelPlayedBefore = true;
                    GameManager.instance.GameOver();
                }
                break;
        }
        // Every command, unknown ones too, ends with a frame, so a scene queued by a click is
        // built before the screen is printed.
        SceneManager.Frame();
    }

    /// <summary>
    /// Objects with a Text print as "name: text"; the others, such as the sound buttons, print
    /// their name alone.
    /// </summary>
    public static string Screen() => "== " + SceneManager.activeScene + "\n"
        + string.Join("\n", Shown().Select(o => o.name + (o.GetComponent<Text>() is Text text ? ": " + text.text : "")));

    static IEnumerable<GameObject> Shown() => SceneManager.objects.Where(o => o.activeInHierarchy);

    // The level scenes ("1", "2", ...) hold only the level's own scripts, which are not part of these sources.
    static void Build(string scene)
    {
        if (scene == "MainMenu")
        {
            GameObject managers = new GameObject("Managers");
            GameManager game = managers.AddComponent<GameManager>();
            managers.AddComponent<AdManager>();
            game.totalLevelsOfGame = 3;
            game.audioSource = managers.AddComponent<AudioSource>();
            ButtonManager menu = new GameObject("Menu").AddComponent<ButtonManager>();
            menu.playBtn = Make("Play", "Play", _ => menu.PlayButtonClicked());
            menu.finishedMsg = Hidden(Make("Finished", "All levels finished!"));
            menu.successMsg = Hidden(Make("Success", "Level succeeded!"));
            menu.soundOnButton = Make("SoundOn", null, _ => menu.SoundOff());
            menu.soundOffButton = Make("SoundOff", null, _ => menu.SoundOff());
            menu.skipButton = Hidden(Make("Skip", null, _ => menu.SkipLevel()));
            // SkipText is a child of Skip, so it stays hidden while Skip is, because
            // activeInHierarchy follows the parents.
            menu.skipText = Make("SkipText", "Skip", null, menu.skipButton.transform).GetComponent<Text>();
            menu.totalScoreText = Make("TotalScore", "Total Score:").GetComponent<Text>();
            menu.levelScoreText = Make("LevelScore", "").GetComponent<Text>();
            Make("Levels", null, _ => menu.LevelsButtonPressed());
            Make("OtherGames", null, _ => menu.OtherGamesLink());
            Make("RateUs", null, _ => menu.RateUsLink());
        }
        else if (scene == "LevelPoints")
        {
            GameObject rows = Make("Rows", null);
            ListManager list = rows.AddComponent<ListManager>();
            // The row template stays out of sight, as a prefab would.
            GameObject row = Make("Row", null, list.levelButtonClicked, Hidden(Make("Prefabs", null)).transform);
            Make("Level", "", null, row.transform);
            Make("Score", "", null, row.transform);
            Make("Time", "", null, row.transform);
            list.listElement = row.transform;
            list.listParent = rows.transform;
            list.newElementPos = rows.transform;
            // board is declared first so the lambda can refer to it; the lambda runs only on a
            // click, after the assignment.
            LeaderBoardScrren board = null;
            board = Make("Leaderboard", null, _ => board.ToLeaderBoard()).AddComponent<LeaderBoardScrren>();
        }
    }

    /// <summary>
    /// A null text adds no Text and a null click no Button, while "" still adds an empty Text; with
    /// no parent the object stays at the root.
    /// </summary>
    static GameObject Make(string name, string text, Action<Button> click = null, Transform parent = null)
    {
        GameObject made = new GameObject(name);
        if (text != null)
            made.AddComponent<Text>().text = text;
        if (click != null)
            made.AddComponent<Button>().onClick = click;
        if (parent != null)
            made.transform.SetParent(parent);
        return made;
    }

    static GameObject Hidden(GameObject hidden)
    {
        hidden.SetActive(false);
        return hidden;
    }
}
