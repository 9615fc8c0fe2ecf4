/*
 * Reads commands from the file named by the first argument, or from standard input, and skips
 * blank lines and lines starting with #. Each remaining line goes to Run, which parses its words,
 * drives the simulated mouse and keys or reports an object, and then prints a status line. Start
 * must run before any Run, because it resets Engine, registers the scenes and loads the menu.
 * Every frame passes through Frame, which first re-aims the mouse at aimPoint or at the object
 * being followed, so a "point" command stays in effect through later waits, holds and taps.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The example host: does Unity's part of loading the scenes and feeding a player's mouse and keys.
/// Commands come one a line (wait S, point X Z, point NAME, hold S, tap, key K, click NAME,
/// show NAME), each answered with a status line.
/// </summary>
public class Host
{
    /// <summary>
    /// Names of UI objects that Status lists as "showing" when GameObject.Find finds them. Find
    /// only returns active objects, so a hidden panel drops out of the list.
    /// </summary>
    static readonly string[] Screens =
    {
        "PauseScreen", "GameOverScreen", "ScoreScreen", "UpgradeScreen", "UpgradeScreen2", "RerollInformation",
        "MoveToGoal", "Dash", "HealthPickUp", "GoodJob", "MultiplierTutorialOne", "MultiplierTutorialTwo",
        "MultiplierTutorialThree", "MultiplierTutorialFour", "MultiplierTutorialFive", "WaveText", "BossHealthBar"
    };

    readonly TextWriter output;
    /// <summary>
    /// World position the mouse is kept over. Only its x and z matter, because Frame projects it at
    /// height 0.
    /// </summary>
    Vector3 aimPoint;
    /// <summary>
    /// Object being followed by name. While it exists, each frame copies its position into
    /// aimPoint. A destroyed object tests false in Unity, so aimPoint then stays where the object
    /// last was.
    /// </summary>
    GameObject aimTarget;

    public Host(TextWriter output)
    {
        this.output = output;
    }

    public static void Main(string[] args)
    {
        var input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        var host = new Host(Console.Out);
        host.Start();
        for (string line; (line = input.ReadLine()) != null;)
        {
            // Whitespace-only lines and lines whose first non-blank character is # never reach
            // Run.
            if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) host.Run(line);
        }
    }

    /// <summary>A fresh world that starts in the menu.</summary>
    public void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Menu);
        Frame();
        output.WriteLine(Status());
    }

    public void Run(string line)
    {
        // Empty entries are removed, so "wait   2" splits into exactly ["wait", "2"].
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "point":
                    Point(words);
                    break;
                case "hold":
                    // The button stays down for the rounded number of frames, then one more frame
                    // runs with it up so the release is seen.
                    Input.mouseButtonHeld = true;
                    Wait(Number(words[1]));
                    Input.mouseButtonHeld = false;
                    Frame();
                    break;
                case "tap":
                    // A tap is exactly two frames: one pressed, one released.
                    Input.mouseButtonHeld = true;
                    Frame();
                    Input.mouseButtonHeld = false;
                    Frame();
                    break;
                case "key":
                    // Key names match KeyCode members ignoring case. An unknown name throws
                    // ArgumentException, which the handler below turns into a skip.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Frame();
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "show":
                    // The remaining words are joined back together, so names with spaces such as
                    // "Main Camera" can be shown.
                    Show(string.Join(" ", words.Skip(1)));
                    break;
                default:
                    output.WriteLine("not understood, skipped: " + line);
                    return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // A missing argument, an unparsable number or an unknown key all lead here. The line
            // is skipped with no status line, and any other exception propagates to the caller.
            output.WriteLine("not understood, skipped: " + line);
            return;
        }
        // This also runs after a "point" or "click" that printed its own failure message.
        output.WriteLine(Status());
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses with a dot whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    public void Wait(float seconds)
    {
        // The frame count is seconds divided by the frame time, rounded. With a frame time of
        // 0.02, "wait 1" runs 50 frames. Math.Round sends midpoints to the even number, so 2.5
        // frames becomes 2.
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime); i++) Frame();
    }

    /// <summary>One frame, with the pointer kept over the point or object aimed at. A frame that loads
    /// a scene is followed by the one in which the new scene's scripts start.</summary>
    public void Frame()
    {
        if (aimTarget) aimPoint = aimTarget.transform.position;
        // With no main camera, the mouse keeps its previous screen position.
        if (Camera.main != null) Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(aimPoint.x, 0, aimPoint.z));
        // Each time Step returns true, Frame recurses and runs another frame at once.
        if (Engine.Step()) Frame();
    }

    void Point(string[] words)
    {
        // "point X Z" aims at fixed ground coordinates and stops following any object.
        if (words.Length == 3)
        {
            aimTarget = null;
            aimPoint = new Vector3(Number(words[1]), 0, Number(words[2]));
            return;
        }
        // Otherwise the match is by exact name, by the name plus "(Clone)" that Instantiate gives
        // copies, or by tag. The candidate nearest the player wins, or nearest the origin when
        // there is no Player.
        var player = GameObject.Find("Player");
        var from = player ? player.transform.position : Vector3.zero;
        aimTarget = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Select(t => t.gameObject)
            .Where(g => g.name == words[1] || g.name == words[1] + "(Clone)" || g.tag == words[1])
            .OrderBy(g => Vector3.Distance(g.transform.position, from))
            .FirstOrDefault();
        // If nothing matches, aimTarget becomes null and aimPoint keeps its old value.
        if (aimTarget) aimPoint = aimTarget.transform.position;
        else output.WriteLine("nothing named " + words[1]);
    }

    void Click(string name)
    {
        // FindObjectsOfType skips inactive objects, so the buttons of a hidden screen are reported
        // as missing.
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        if (button == null || !button.enabled) output.WriteLine("no button " + name);
        else if (!button.interactable) output.WriteLine(name + " is not interactable");
        else button.onClick.Invoke();
        // A frame runs whether or not the click went through.
        Frame();
    }

    void Show(string name)
    {
        // Inactive objects are included. Sorting active ones first makes an active object win over
        // an inactive one with the same name.
        var go = UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject)
            .OrderByDescending(g => g.activeInHierarchy).FirstOrDefault(g => g.name == name);
        if (go == null)
        {
            output.WriteLine("nothing named " + name);
            return;
        }
        output.WriteLine($"{go.name} active {go.activeInHierarchy} at {go.transform.position} rotation {go.transform.eulerAngles}");
        // GetComponentsInChildren also returns children's components, so the filter keeps only
        // those on the object itself.
        foreach (var c in go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go))
        {
            // Only public instance fields are listed. Properties and private serialized fields are
            // not.
            var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + "=" + Text(f.GetValue(c)));
            output.WriteLine("  " + c.GetType().Name + " " + string.Join(" ", fields));
        }
    }

    /// <summary>
    /// The order of cases matters: strings are IEnumerable and must be caught before the enumerable
    /// case. Unity objects print by name, or "null" once destroyed. Dictionary values use plain
    /// ToString, while other collections recurse element by element.
    /// </summary>
    static string Text(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o ? o.name : "null",
        string s => '"' + s + '"',
        IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ":" + d[k])) + "}",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Text)) + "]",
        _ => value.ToString()
    };

    public string Status()
    {
        // The scene label is "arena" while a GameController instance exists, "end" while an active
        // object named End exists, and "menu" otherwise.
        var line = $"[{(GameController.instance ? "arena" : GameObject.Find("End") ? "end" : "menu")} t={Time.time:0.00}]";
        if (GameController.instance)
        {
            var gc = GameController.instance;
            var wc = WaveController.instance;
            var player = GameObject.Find("Player");
            // Wave details appear only when a WaveController exists. The enemy count is every
            // active object tagged Enemy.
            line += wc ? $" wave {wc.NextWave} {wc.State} enemies {GameObject.FindGameObjectsWithTag("Enemy").Length}" : "";
            line += $" | score {gc.PlayerScore} x{gc.ScoreMultiplier} | life {gc.PlayerLife}";
            if (player) line += $" | player {player.GetComponent<PlayerBase>().currentState} {player.transform.position}";
            line += $" | timeScale {Time.timeScale}";
        }
        line += $" | volume {AudioListener.volume}";
        var open = Screens.Where(s => GameObject.Find(s) != null).ToArray();
        return line + (open.Length > 0 ? " | showing " + string.Join(", ", open) : "");
    }
}
