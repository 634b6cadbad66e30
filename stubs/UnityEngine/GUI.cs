/*
 * Stand-in for the engine's immediate-mode GUI (UnityEngine.GUI and GUILayout). Nothing is
 * rendered: each control records what it shows as text in Drawn, in order, a horizontal group as
 * one line with its controls split by " | ". The host queues a click by a control's text (and,
 * where several share it, which one), and that control reports the click; a grid or toolbar
 * reports the option with that text. GUI.Window calls its function at once and returns the rect
 * moved by the drag the host queued, when the function let it be dragged.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUILayoutOption { }

    public class GUIContent
    {
        public string text;
        public Texture image;

        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin = new GUISkin();
        public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, 1f));
        public static Color backgroundColor = Color.white;
        public static Color color = Color.white;

        /// <summary>What was drawn, a line per control or horizontal group; the host clears it.</summary>
        public static readonly List<string> Drawn = new List<string>();

        /// <summary>The host: the text of the control to click, and which of those with that text (1 = the first).</summary>
        public static string ClickText;
        public static int ClickIndex = 1;

        /// <summary>The host: how far the mouse drags the window, in screen pixels.</summary>
        public static Vector2 Drag;

        static readonly List<string> row = new List<string>();
        static int depth;
        static bool draggable;

        internal static void Record(string text)
        {
            if (depth > 0) row.Add(text);
            else Drawn.Add(text);
        }

        internal static void BeginRow() => depth++;

        internal static void EndRow()
        {
            if (--depth > 0 || row.Count == 0) return;
            Drawn.Add(string.Join(" | ", row));
            row.Clear();
        }

        /// <summary>True when this control is the one the host clicked.</summary>
        internal static bool Clicked(string text)
        {
            if (ClickText == null || text.Trim() != ClickText || --ClickIndex > 0) return false;
            ClickText = null;
            return true;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("== " + text + " " + clientRect + " ==");
            draggable = false;
            func(id);
            if (draggable)
            {
                // The matrix scales the window, so a drag in screen pixels moves it less in GUI units.
                clientRect.x += Drag.x / matrix.m00;
                clientRect.y += Drag.y / matrix.m11;
                Drag = Vector2.zero;
            }
            return clientRect;
        }

        public static void DragWindow() => draggable = true;

        public static void Box(Rect position, string text, GUIStyle style)
        {
            if (text.Length > 0) Record(text);
        }

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) => GUI.BeginRow();

        public static void EndHorizontal() => GUI.EndRow();

        public static void FlexibleSpace() { }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            if (text.Length > 0) GUI.Record(text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Label(text, options);

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.Record("[" + text + "]");
            return GUI.Clicked(text);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => Button(text, options);

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => Button(content.text.Trim(), options);

        /// <summary>The options in a row, the selected one in angle brackets; a click picks an option.</summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            var shown = new string[texts.Length];
            var pick = selected;
            for (var i = 0; i < texts.Length; i++)
            {
                shown[i] = i == selected ? "<" + texts[i] + ">" : texts[i];
                if (GUI.Clicked(texts[i])) pick = i;
            }
            GUI.Record(string.Join(" / ", shown));
            return pick;
        }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options)
            => SelectionGrid(selected, texts, texts.Length, options);

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical,
            GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView() { }

        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();

        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
    }
}
