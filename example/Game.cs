// The start: does the host's part, as Unity does when it loads MainScene, and plays it from
// commands typed one a line. The README lists them.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Game {

    /// <summary>
    /// Seconds per frame: each Engine.Frame call in this file passes it, and "wait" turns seconds
    /// into frames by dividing by it, so "wait 2" plays 60 frames.
    /// </summary>
    public const float FrameTime = 1 / 30f;

    /// <summary>
    /// Reads one command a line until input ends or Application.Quit sets Engine.HasQuit; a bad
    /// number makes Number throw FormatException, which is reported here so the loop goes on.
    /// </summary>
    public static void Main() {
        Start();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null) {
            try {
                Command(line);
            } catch (FormatException) {
                Console.WriteLine("Not a number in: " + line);
            }
        }
    }

    public static void Start() {
        // The builder is registered before Load because Load looks the scene up by name in
        // Engine.Scenes.
        Engine.Scenes["MainScene"] = MainScene.Build;
        Engine.Load("MainScene");
        // One frame at once runs Awake and Start on the built scripts, so the first command meets
        // started objects.
        Engine.Frame(FrameTime);
    }

    /// <summary>The object of that name, found even when inactive.</summary>
    public static GameObject Named(string name) => Engine.Objects.FirstOrDefault(g => g.name == name);

    public static void Command(string line) {
        // Empty entries are dropped, so doubled spaces do not shift word positions, and a blank
        // line gives no words, which the null case ignores.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // InvariantCulture makes "0.5" parse the same whatever the machine's locale.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        GameObject joystick = Named("Joystick"), touchCamera = Named("TouchCamera");
        switch (words.FirstOrDefault()) {
            case null:
                return;
            // The joystick uses touch id 0 and "look" uses id 1, so UICamera keeps their positions
            // apart.
            case "press" when words.Length == 3:
                UICamera.Press(joystick, 0, new Vector2(Number(1), Number(2)));
                return;
            case "drag" when words.Length == 3:
                UICamera.Drag(joystick, 0, new Vector2(Number(1), Number(2)));
                return;
            case "release":
                UICamera.Release(joystick, 0);
                return;
            case "look" when words.Length == 3:
                // The middle of the fixed 1920 by 1080 screen is (960, 540); "look 100 0" presses
                // there, drags to (1060, 540), which UICamera sends as a delta of (100, 0), then
                // releases.
                var middle = new Vector2(Screen.width / 2, Screen.height / 2);
                UICamera.Press(touchCamera, 1, middle);
                UICamera.Drag(touchCamera, 1, middle + new Vector2(Number(1), Number(2)));
                UICamera.Release(touchCamera, 1);
                return;
            case "wait" when words.Length == 2:
                // Rounds seconds over FrameTime: "wait 0.5" plays 15 frames, a zero or negative
                // time plays none, and it stops early once the game quits.
                for (int i = (int)Math.Round(Number(1) / FrameTime); i > 0 && !Engine.HasQuit; i--) Engine.Frame(FrameTime);
                return;
            // Cases are tried in order: a known object with the right word count is handled here,
            // an unknown name falls to the shared "tap" or "show" case below, and a known name
            // with the wrong count reaches default.
            case "tap" when words.Length == 3 && Named(words[1]) != null:
                // Engine.Send calls the method on the object's scripts whether or not the object
                // is active; SendMessage prints a line when no script has it.
                Named(words[1]).SendMessage(words[2]);
                return;
            case "show" when words.Length == 2 && Named(words[1]) != null:
                Console.WriteLine(Show(Named(words[1])));
                return;
            case "tap" or "show" when words.Length > 1 && Named(words[1]) == null:
                Console.WriteLine("No object named " + words[1]);
                return;
            default:
                Console.WriteLine("Unknown command: " + line);
                return;
        }
    }

    /// <summary>
    /// Builds one header line, then a line per component other than Transform listing its public
    /// instance fields, leaving out Object's name, and the public properties declared by Component
    /// subclasses in the assembly that defines Component.
    /// </summary>
    static string Show(GameObject go) {
        var t = go.transform;
        string text = $"{go.name}: {(go.activeInHierarchy ? "active" : "inactive")}, position {t.position}, yaw {t.eulerAngles.y:F0}, tag {go.tag}";
        foreach (var c in go.GetComponents<Component>().Where(c => c is not Transform)) {
            var values = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType != typeof(UnityEngine.Object)).Select(f => (f.Name, f.GetValue(c)))
                .Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.DeclaringType.Assembly == typeof(Component).Assembly && p.DeclaringType.IsSubclassOf(typeof(Component)))
                    .Select(p => (p.Name, p.GetValue(c))));
            text += $"\n  {c.GetType().Name} " + string.Join(", ", values.Select(v => v.Name + "=" + Text(v.Item2)));
        }
        return text;
    }

    /// <summary>
    /// string is matched before IEnumerable because a string is enumerable and would otherwise
    /// print as a list of characters; floats keep up to three decimals, so 0.12345 shows as 0.123
    /// and 5 as 5.
    /// </summary>
    static string Text(object value) => value switch {
        null => "null",
        string s => s,
        Component c => c.gameObject.name,
        UnityEngine.Object o => o.name,
        IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + "=" + Text(d[k]))) + "}",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Text)) + "]",
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        _ => value.ToString()
    };
}
