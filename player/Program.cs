// The player: does Unity's part for the game's scripts. It builds the scene, runs the frame loop and reads commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads commands from standard input and plays them against the scene that Scene builds, printing
/// what each one shows. Commands that change the scene step the engine before returning, so their
/// effects are in place before the next line is read.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Both the default for new threads and the current thread use the invariant culture, so
        // `wait 1.5` parses and Look's "0.##" positions print with a dot on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A first argument of FloorSpawn builds the floor generator's scene; any other argument,
        // or none, builds the game.
        if (args.Length > 0 && args[0] == "FloorSpawn") Scene.BuildFloorSpawn();
        else Scene.Build();
        // One step runs before the first command is read, so even the first `look` sees the scene
        // after a frame.
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Each command is echoed with "> " so the output reads as a transcript, with each
            // command's results after it.
            Console.WriteLine("> " + line);
            // The loop ends at end of input or at `quit`, and Main returns 0 either way.
            if (!Run(line)) break;
        }
        return 0;
    }

    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Run(string line)
    {
        // The line splits into at most three parts: "type LayerInput 12 3" gives type, LayerInput
        // and "12 3", so typed text keeps its inner spaces, while RemoveEmptyEntries drops runs of
        // blanks.
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        // Everything after the command, rejoined with single spaces; null for a bare command,
        // which makes `look` list every root.
        string arg = parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : null;
        switch (parts[0])
        {
            case "quit": return false;
            case "press": Press(arg); break;
            case "click": Click(arg); break;
            case "type":
                // The field is found the same way as a click target; its text becomes the third
                // part, or empty when none was given, and onEndEdit then fires as if editing had
                // finished.
                var field = Find(parts[1])?.GetComponent<InputField>();
                if (field == null) Console.WriteLine("no input field " + parts[1]);
                else { field.text = parts.Length > 2 ? parts[2] : ""; field.onEndEdit.Invoke(field.text); }
                Engine.Step();
                break;
            // Seconds parse as an invariant float, so "wait 0.5" runs half a second.
            case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "look": Console.Write(Look(arg)); Engine.Step(); break;
            // An unknown command prints the usage and the loop keeps running.
            default: Console.WriteLine("commands: press Up|Down|Left|Right, click NAME, type NAME TEXT, wait SECONDS, look [NAME], quit"); break;
        }
        return true;
    }

    /// <summary>Holds an arrow key for one frame, then lets the step play out.</summary>
    static void Press(string key)
    {
        switch (key)
        {
            case "Up": Input.SetAxis("Vertical", 1); break;
            case "Down": Input.SetAxis("Vertical", -1); break;
            case "Left": Input.SetAxis("Horizontal", -1); break;
            case "Right": Input.SetAxis("Horizontal", 1); break;
            // An unknown key prints the usage and returns before any step.
            default: Console.WriteLine("press Up|Down|Left|Right"); return;
        }
        Engine.Step();
        // Both axes return to zero after one frame, so a press is a single step rather than a held
        // key.
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 0);
        // Time then runs for StepTime, 0.25 s, which is longer than the scene's 0.15 s MoveTime.
        Engine.Run(Scene.StepTime);
    }

    /// <summary>A click: a button's onClick, or pointer down and up on an on-screen arrow.</summary>
    static void Click(string name)
    {
        var go = Find(name);
        var button = go?.GetComponent<Button>();
        var down = go?.GetComponent<IPointerDownHandler>();
        // A Button takes precedence over pointer handlers; an object with neither only prints a
        // message.
        if (button != null) button.Click();
        else if (down != null)
        {
            var e = new PointerEventData { pointerPress = go };
            down.OnPointerDown(e);
            // Down, one step, up, then StepTime: the arrow is held for one frame like a key, and
            // the early return skips the extra step below.
            Engine.Step();
            go.GetComponent<IPointerUpHandler>()?.OnPointerUp(e);
            Engine.Run(Scene.StepTime);
            return;
        }
        else Console.WriteLine("nothing to click: " + name);
        Engine.Step();
    }

    /// <summary>
    /// Joins names from the root down, e.g. Scene/Canvas/HUD/ArrowUp.
    /// </summary>
    static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>The active object whose name, or the end of whose path, is NAME: the last such, or with NAME#k the k-th as `look` lists them.</summary>
    public static GameObject Find(string name)
    {
        var at = name.Split('#');
        // A name matches an object's own name or the tail of its path, so "BtnBag" and
        // "HUD/BtnBag" both work. Inactive objects never match.
        var all = Engine.AllObjects().Where(g => g.activeInHierarchy && (g.name == at[0] || PathOf(g).EndsWith("/" + at[0])));
        // With "#k", the k-th match counting from 1, or null when there are fewer than k matches;
        // otherwise the last match.
        return at.Length > 1 ? all.ElementAtOrDefault(int.Parse(at[1]) - 1) : all.LastOrDefault();
    }

    /// <summary>The screen: every active object under NAME with its position, sprite and text.</summary>
    public static string Look(string name = null)
    {
        var sb = new System.Text.StringBuilder();
        void Walk(GameObject g, int depth)
        {
            // An inactive object hides its whole subtree.
            if (!g.activeInHierarchy) return;
            var p = g.transform.position;
            // Two spaces of indent per level, then the name and the world position with at most
            // two decimals, e.g. "  ArrowUp (1.5,0)".
            sb.Append(new string(' ', depth * 2)).Append(g.name).Append($" ({p.x:0.##},{p.y:0.##})");
            // An enabled SpriteRenderer's sprite comes first, otherwise a UI Image's.
            var sprite = g.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled ? r.sprite : g.GetComponent<Image>()?.sprite;
            if (sprite != null) sb.Append(" [").Append(sprite.name).Append(']');
            // The first text found among Text, TextMeshProUGUI and InputField. Newlines become \n
            // so each object keeps to one line.
            string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TMPro.TextMeshProUGUI>()?.text ?? g.GetComponent<InputField>()?.text;
            if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            if (g.GetComponent<Button>() is Button b) sb.Append(b.interactable ? " <button>" : " <button off>");
            // Only a button shows its tint, and only when its image is not plain white.
            if (g.GetComponent<Button>() != null && g.GetComponent<Image>() is Image im && im.color != Color.white) sb.Append(' ').Append(im.color);
            foreach (var a in g.GetComponents<AudioSource>()) if (a.isPlaying) sb.Append(" {").Append(a.clip.name).Append(a.mute ? " muted}" : "}");
            sb.AppendLine();
            foreach (Transform child in g.transform) Walk(child.gameObject, depth + 1);
        }
        // ToList takes the roots before the walk begins.
        if (name == null) foreach (var root in Engine.AllObjects().Where(g => g.transform.parent == null).ToList()) Walk(root, 0);
        else if (Find(name) is GameObject found) Walk(found, 0);
        else sb.AppendLine("nothing active named " + name);
        return sb.ToString();
    }
}
