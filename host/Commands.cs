// The host's commands: each acts as the player would (a tap, a key, a click, a swipe, a GUI
// button) or reports what the scene shows, and returns the text to print.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Turns one line of text into a player action or a scene report and returns the text to print. Run
/// takes the first word as the command and passes on either the words or the rest of the line. Most
/// actions then step or run the engine for a few frames, so their effects are in the scene before
/// the next command. Show walks the active object tree into an indented listing followed by the
/// last GUI pass. Lookups by name fall back to the engine's full object list.
/// </summary>
public static class Commands
{
    const string Help = "commands: show | tap NAME | gui TEXT | toolbar N | key NAME | click X Y | drag X1 Y1 X2 Y2 | touch X Y Z [left|right|up|down] | swipe LIST PAGE | pinch FROM TO | background | foreground | wait SECONDS | scene | quit\n";

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static string Run(string line)
    {
        // RemoveEmptyEntries stops repeated spaces from making empty arguments, so "drag 1  2 3 4"
        // still gives five words.
        string[] p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest is everything after the command word, inner spaces kept: "gui Start game" gives
        // "Start game", so tap and gui can take names and labels that contain spaces.
        string rest = line.Trim().Length > p[0].Length ? line.Trim().Substring(p[0].Length).Trim() : string.Empty;
        try
        {
            switch (p[0])
            {
                case "show": return Show();
                case "tap": return Tap(rest);
                case "gui": GUI.Click(rest); Engine.Run(0.1f); return "clicked " + rest + "\n";
                case "toolbar": GUI.ChooseToolbar(int.Parse(p[1])); Engine.Run(0.1f); return "chose " + p[1] + "\n";
                case "key": return Key(p[1]);
                case "click": Pointer(new Vector3(F(p[1]), F(p[2]), 0), Vector3.zero); return "clicked\n";
                case "drag": Pointer(new Vector3(F(p[1]), F(p[2]), 0), new Vector3(F(p[3]) - F(p[1]), F(p[4]) - F(p[2]), 0)); return "dragged\n";
                case "touch": return Touch(new Vector3(F(p[1]), F(p[2]), F(p[3])), p.Length > 4 ? p[4] : null);
                case "swipe": return Swipe(p[1], int.Parse(p[2]));
                case "pinch": Pinch(F(p[1]), F(p[2])); return "pinched " + p[1] + " to " + p[2] + "\n";
                case "background": Engine.SetAppPaused(true); Engine.Step(); return "in the background\n";
                case "foreground": Engine.SetAppPaused(false); Engine.Step(); return "in the foreground\n";
                case "wait": Engine.Run(F(p[1])); return "waited " + p[1] + "s\n";
                case "scene": return "scene " + string.Join(" + ", Engine.Loaded) + "\n";
                case "quit": Application.Quit(); return "quit\n";
                default: return Help;
            }
        }
        catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException)
        {
            // A missing or non-numeric argument, as in "wait" alone or "click a b", ends up here
            // and prints the command list.
            return Help;
        }
    }

    static GameObject FindAny(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null) return go;
        // Instantiated copies carry the "(Clone)" suffix, so "tap C0" also matches "C0(Clone)";
        // only objects active in the hierarchy count.
        return Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"));
    }

    static string Tap(string name)
    {
        GameObject go = FindAny(name);
        UIButton b = go == null ? null : go.GetComponent<UIButton>();
        if (b == null) return "no button " + name + "\n";
        // Tap's result says whether the button took the tap; one engine step runs before the reply
        // in both cases.
        bool taken = b.Tap();
        Engine.Step();
        return taken ? "tapped " + name + "\n" : name + " does not respond\n";
    }

    static string Swipe(string name, int page)
    {
        GameObject go = FindAny(name);
        UIScrollList l = go == null ? null : go.GetComponent<UIScrollList>();
        if (l == null) return "no list " + name + "\n";
        bool taken = l.Swipe(page);
        // Half a second lets the scroll settle, and the reply reads the list's page afterwards,
        // which may differ from the page that was asked for.
        Engine.Run(0.5f);
        return taken ? "swiped " + name + " to page " + l.Page + "\n" : name + " does not scroll\n";
    }

    static string Key(string name)
    {
        KeyCode key;
        // The match ignores case, so "space" finds Space; a name that is not a KeyCode is refused
        // before anything is pressed.
        if (!Enum.TryParse(name, true, out key)) return "no key " + name + "\n";
        Input.PressKey(key);
        // The step between press and release holds the key down for a whole frame, so checks made
        // once per frame see it.
        Engine.Step();
        Input.ReleaseKey(key);
        Engine.Step();
        return "pressed " + key + "\n";
    }

    /// <summary>Presses at a screen point, slides by delta over a few frames, and releases.</summary>
    static void Pointer(Vector3 at, Vector3 delta)
    {
        Input.Press(at);
        Engine.Step();
        // A zero delta skips the slide and gives a click. Otherwise the pointer makes four moves
        // of a quarter each: a drag from (0,0) by (100,0) visits x = 25, 50, 75 and 100.
        for (int i = 1; i <= 4 && delta != Vector3.zero; i++)
        {
            Input.MovePointer(at + delta * (i / 4f));
            Engine.Step();
        }
        Input.Release();
        Engine.Step();
    }

    /// <summary>Two fingers about the screen centre, their spacing going from one width to the other over a few frames, then both lifted.</summary>
    static void Pinch(float from, float to)
    {
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        for (int i = 0; i <= 6; i++)
        {
            // The spacing eases from 'from' to 'to' over frames 0 to 5 and holds for frame 6:
            // "pinch 100 300" gives half-spacings of 50, 70, 90, 110, 130, 150 and 150.
            Vector2 half = new Vector2((from + (to - from) * Math.Min(i, 5) / 5f) / 2f, 0);
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == 6 ? TouchPhase.Ended : TouchPhase.Moved;
            Input.SetTouches(new Touch { position = centre - half, phase = phase }, new Touch { position = centre + half, phase = phase });
            Engine.Step();
        }
        // Setting no touches afterwards clears both fingers, so the next frame sees none.
        Input.SetTouches();
        Engine.Step();
    }

    static string Touch(Vector3 world, string dir)
    {
        Camera cam = Camera.main;
        if (cam == null) return "no camera\n";
        Vector3 s = cam.WorldToScreenPoint(world);
        s.z = 0;
        Vector3 delta = Vector3.zero;
        const float slide = 80f;
        // A direction word other than these four, or no word at all, leaves the delta at zero and
        // gives a plain press and release.
        switch (dir)
        {
            case "left": delta = new Vector3(-slide, 0, 0); break;
            case "right": delta = new Vector3(slide, 0, 0); break;
            case "up": delta = new Vector3(0, slide, 0); break;
            case "down": delta = new Vector3(0, -slide, 0); break;
        }
        Pointer(s, delta);
        return "touched " + world + (dir != null ? " sliding " + dir : string.Empty) + "\n";
    }

    /// <summary>The active objects with position and text, and the last GUI pass.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene ").Append(string.Join(" + ", Engine.Loaded)).Append('\n');
        // The walk starts only from root objects and Describe recurses into active children;
        // ToList copies the matching roots before the walk begins.
        foreach (GameObject g in Engine.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToList())
            Describe(g.transform, 0, sb);
        foreach (string item in GUI.LastPass) sb.Append("gui ").Append(item).Append('\n');
        return sb.ToString();
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        GameObject g = t.gameObject;
        sb.Append(new string(' ', depth * 2)).Append(g.name).Append(' ').Append(t.position);
        // A w close to ±1 means no rotation, so a facing direction is printed only for objects
        // that are turned.
        if (Math.Abs(t.rotation.w) < 0.99999f) sb.Append(" facing ").Append(t.rotation * Vector3.forward);
        if (t.localScale != Vector3.one) sb.Append(" scale ").Append(t.localScale);
        SpriteText text = g.GetComponent<SpriteText>();
        UIListItem listItem = g.GetComponent<UIListItem>();
        // A sprite text that is non-empty and visible comes first, and one with alpha at or below
        // 0.01 counts as hidden; otherwise the list item's text is used.
        string label = text != null && text.Text.Length > 0 && text.color.a > 0.01f ? text.Text : listItem != null ? listItem.Text : string.Empty;
        label = Regex.Replace(label, @"RGBA\([^)]*\)", string.Empty); // the sprite text reads a colour tag as a colour change, not as characters
        if (label.Length > 0) sb.Append(" \"").Append(label.Replace("\n", "\\n")).Append('"');
        UIButton b = g.GetComponent<UIButton>();
        if (b != null)
        {
            sb.Append(" [button");
            if (b is UIStateToggleBtn tb) sb.Append(" state ").Append(tb.StateNum);
            if (!b.controlIsEnabled) sb.Append(" disabled");
            if (b.IsHidden()) sb.Append(" hidden");
            sb.Append(']');
        }
        else
        {
            SpriteRoot sprite = g.GetComponent<SpriteRoot>();
            // A plain sprite is reported hidden when it is hidden or faded to near-zero alpha; a
            // button reports hidden inside its bracket instead.
            if (sprite != null && (sprite.IsHidden() || sprite.color.a <= 0.01f)) sb.Append(" (hidden)");
        }
        UIScrollList list = g.GetComponent<UIScrollList>();
        if (list != null) sb.Append(" [list page ").Append(list.Page).Append(']');
        sb.Append('\n');
        foreach (Transform c in t)
            if (c.gameObject.activeInHierarchy) Describe(c, depth + 1, sb);
    }
}
