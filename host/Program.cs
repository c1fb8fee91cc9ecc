/*
 * Runs the game from the console, with a save folder as its only input. Main builds a Program,
 * prints the first screen, then passes each input line to Run. Run splits the line into a word and
 * invariant-culture numbers, then acts in one of four ways: it invokes a CanvasUI button found by
 * field name, sends a pointer event to CanvasUI or the joystick, queues the Escape key, or waits.
 * It then runs a frame and returns Screen. Screen reads CanvasUI fields and searches the scene for
 * objects, then empties the sound, log and URL lists, so each report shows only what is new.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The console host, which does Unity's part: it builds the scene, runs the frames (about 50 a
/// second while it waits), hands the player's commands to the game, one a line, and prints what
/// the screen shows after each. The save folder is the first argument, else save/.
/// </summary>
public class Program
{
    public readonly Scene scene;

    static void Main(string[] args)
    {
        Program program = new Program(args.Length > 0 ? args[0] : "save");
        Console.WriteLine(program.Screen());
        string line;
        // quitCalled is checked before each read, so once the game quits no further line is taken.
        // Trim lets " quit " match, and a null line ends the loop at end of input.
        while (!Application.quitCalled && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(program.Run(line));
        }
    }

    public Program(string saveFolder)
    {
        scene = new Scene(saveFolder);
        // The scene has run one frame before Main prints the first screen.
        Engine.Frame();
    }

    /// <summary>
    /// click NAME, tap X Z, drag DX DY (from the pad's centre), release, escape, wait SECONDS. An
    /// unknown command or name says so and changes nothing; any other runs one frame.
    /// </summary>
    public string Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A word that does not parse becomes NaN. For example, "tap 3 x" gives [3, NaN], so
        // twoNumbers is false and the command falls to default.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        bool twoNumbers = numbers.Length == 2 && !numbers.Any(float.IsNaN);
        // The when guards send a wrong argument count to default: "click" alone or "release now"
        // is an unknown command.
        switch (words.FirstOrDefault())
        {
            case "click" when words.Length == 2:
                // The name must be a public CanvasUI field. A missing field or one that is not a
                // Button gives null.
                Button button = typeof(CanvasUI).GetField(words[1])?.GetValue(scene.canvasUI) as Button;
                if (button == null)
                {
                    return "unknown button: " + words[1];
                }
                // activeInHierarchy is false if the button or any of its parent panels is
                // inactive.
                if (!button.gameObject.activeInHierarchy)
                {
                    return words[1] + " is not shown";
                }
                button.onClick.Invoke();
                break;
            case "tap" when twoNumbers:
                // Input.mousePosition is set first, so code that reads it during OnPointerUp sees
                // the tapped point.
                Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
                scene.canvasUI.OnPointerUp(new PointerEventData { position = Input.mousePosition });
                break;
            case "drag" when twoNumbers:
                // Offsets are added to the pad's transform position. With the pad at (100, 100),
                // "drag 30 -10" sends (130, 90).
                Vector3 pad = scene.joystick.transform.position;
                scene.joystick.OnDrag(new PointerEventData { position = new Vector2(pad.x + numbers[0], pad.y + numbers[1]) });
                break;
            case "release" when words.Length == 1:
                scene.joystick.OnPointerUp(new PointerEventData());
                break;
            case "escape" when words.Length == 1:
                Input.keysDown.Add(KeyCode.Escape);
                break;
            // NaN fails the >= 0 test, so "wait x" is reported as an unknown command.
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                Wait(numbers[0]);
                // Wait has run its own frames, so no extra frame follows.
                return Screen();
            default:
                return "unknown command: " + command;
        }
        Engine.Frame();
        return Screen();
    }

    public void Wait(double seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // The do-while runs at least one frame, even for wait 0. Each pass sleeps 20 ms plus the
        // frame's own time, so "wait 1" gives about 50 frames, or fewer if frames are slow.
        do
        {
            Engine.Frame();
            Thread.Sleep(20);
        }
        while (clock.Elapsed.TotalSeconds < seconds);
    }

    /// <summary>What the screen shows, then the sounds, logs and URLs since the last call.</summary>
    public string Screen()
    {
        CanvasUI ui = scene.canvasUI;
        // FindIndex gives -1 when no level object is active, so level is 0 and the line reads
        // "level: none".
        int level = ui.levels.FindIndex(l => l.activeSelf) + 1;
        var lines = new List<string>
        {
            "panels: " + string.Join(" ", new[] { ui.pnlLevel, ui.pnlGame, ui.pnlMessage }.Where(p => p.activeInHierarchy).Select(p => p.name)),
            "buttons: " + string.Join(" ", typeof(CanvasUI).GetFields().Where(f => f.FieldType == typeof(Button))
                .Where(f => ((Button)f.GetValue(ui)).gameObject.activeInHierarchy).Select(f => f.Name)),
            $"gold {ui.txtGold.text} | result \"{ui.lblResult.text}\"" + (ui.pnlMessage.activeInHierarchy ? $" | message \"{ui.lblMessage.text}\"" : ""),
            FormattableString.Invariant($"castle {ui.simpleHealthBar.fill * 100:0}% | enemy budget {ui.progressRadialBehaviour.Value}"),
            "locked: " + Shown(ui.listLockImage) + " | ok: " + Shown(ui.listOKImage),
            (level == 0 ? "level: none" : $"level {level} | camera {ui.GetCamera().transform.position}")
                + " | cameras on: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Camera>().Select(c => c.gameObject.name)),
            $"units: players {Alive<Warrior>()}, enemies {Alive<EnemyWarrior>()}, mages {UnityEngine.Object.FindObjectsOfType<MageWarrior>().Length}",
            "on: " + string.Join(" ", new[] { ui.fires, ui.waterFallLevel8, ui.tentLevel8, ui.waterDynamicLevel8 }.Where(p => p.activeInHierarchy).Select(p => p.name))
                + (ui.waterDynamicLevel8.activeInHierarchy ? $" (water at {ui.waterDynamicLevel8.transform.position.y:0.00})" : ""),
        };
        lines.AddRange(AudioSource.played.Where(c => c != null).Select(c => "sound: " + c.name));
        lines.AddRange(Debug.log.Select(m => "log: " + m));
        lines.AddRange(Application.openedURLs.Select(u => "opened: " + u));
        // The lists are cleared after reading, so the next call reports only what came after this
        // one.
        AudioSource.played.Clear();
        Debug.log.Clear();
        Application.openedURLs.Clear();
        if (Application.quitCalled)
        {
            lines.Add("quit");
        }
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    static string Shown(List<Image> images)
    {
        // Gives the 1-based numbers of images whose own object is active, whatever their panel's
        // state. For example, if only images 1 and 3 are active, it gives "1 3".
        return string.Join(" ", Enumerable.Range(1, images.Count).Where(i => images[i - 1].gameObject.activeSelf));
    }

    /// <summary>
    /// Units with energy at or below zero are left out, even while they wait out the 3 s before
    /// EnemyWarrior destroys them.
    /// </summary>
    static int Alive<T>() where T : BaseWarrior => UnityEngine.Object.FindObjectsOfType<T>().Count(w => w.energy > 0);
}
