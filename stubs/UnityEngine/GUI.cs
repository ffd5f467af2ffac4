// Stand-in for the engine's immediate-mode GUI: each OnGUI pass records what was drawn (labels,
// buttons, windows, toolbars, textures) so the host can print it; a button returns true in the
// pass after the host clicked the button with that text, a toolbar returns the index the host chose.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum EventType { Layout, Repaint }

    /// <summary>The GUI event of the pass: the stand-in runs one pass a frame, the repaint.</summary>
    public class Event
    {
        public static Event current = new Event();
        public EventType type = EventType.Repaint;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public Font font;
        public GUIStyle() { }
        public GUIStyle(string name) { }
    }

    public class GUISkin
    {
        public Font font;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static GUISkin skin = new GUISkin();
        /// <summary>What the last complete OnGUI pass drew, one line an item.</summary>
        public static List<string> LastPass = new List<string>();
        static List<string> current = new List<string>();
        static string pendingButton, clickingButton;
        static int pendingToolbar = -1, clickingToolbar = -1;

        public static void Click(string text) { pendingButton = text; }
        public static void ChooseToolbar(int index) { pendingToolbar = index; }

        internal static void BeginPass()
        {
            current = new List<string>();
            clickingButton = pendingButton; pendingButton = null;
            clickingToolbar = pendingToolbar; pendingToolbar = -1;
        }
        internal static void EndPass() { LastPass = current; clickingButton = null; clickingToolbar = -1; }
        internal static void Reset() { LastPass = new List<string>(); current = new List<string>(); pendingButton = clickingButton = null; pendingToolbar = clickingToolbar = -1; skin = new GUISkin(); }

        public static void Label(Rect r, string text) { current.Add("label: " + text); }
        public static void Label(Rect r, Texture image) { }
        public static bool Button(Rect r, string text) { return Button(r, text, null); }
        public static bool Button(Rect r, string text, GUIStyle style)
        {
            current.Add("button: " + text);
            if (clickingButton != text) return false;
            clickingButton = null;
            return true;
        }
        public static Rect Window(int id, Rect r, WindowFunction func, string title, GUIStyle style)
        {
            current.Add("window: " + id);
            func(id);
            return r;
        }
        public static void DragWindow(Rect r) { }
        public static void BringWindowToFront(int id) { }
        public static int Toolbar(Rect r, int selected, string[] texts)
        {
            int result = clickingToolbar >= 0 && clickingToolbar < texts.Length ? clickingToolbar : selected;
            current.Add("toolbar: " + string.Join(" | ", texts) + " [" + result + "]");
            return result;
        }
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { current.Add("texture"); }
    }
}
