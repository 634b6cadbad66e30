/*
 * Stand-in for the engine's IMGUI styles and skin (UnityEngine): plain holders of the values the
 * plug-in sets. A copied style gets its own states, and a copied skin its own styles, so
 * restyling a copy leaves the original alone. Nothing is drawn with them.
 */
namespace UnityEngine
{
    /// <summary>
    /// Holds the style, state and skin values the plug-in sets, and draws nothing with them;
    /// TextAnchor here has only the upper and middle rows, where Unity also has LowerLeft,
    /// LowerCenter and LowerRight.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }

    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left; this.right = right; this.top = top; this.bottom = bottom;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;

        internal GUIStyleState Copy() => (GUIStyleState)MemberwiseClone();
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(),
            focused = new GUIStyleState(), onNormal = new GUIStyleState(), onHover = new GUIStyleState(),
            onActive = new GUIStyleState(), onFocused = new GUIStyleState();
        public bool wordWrap;
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public int fontSize;
        public RectOffset margin = new RectOffset(), padding = new RectOffset(), border = new RectOffset();
        public Vector2 contentOffset;
        public ImagePosition imagePosition;
        public float fixedWidth, fixedHeight;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy();
            focused = other.focused.Copy(); onNormal = other.onNormal.Copy(); onHover = other.onHover.Copy();
            onActive = other.onActive.Copy(); onFocused = other.onFocused.Copy();
            wordWrap = other.wordWrap; alignment = other.alignment; fontStyle = other.fontStyle; fontSize = other.fontSize;
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
            contentOffset = other.contentOffset; imagePosition = other.imagePosition;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
        }

        /// <summary>
        /// Each read gives a new style in this stub, whereas Unity's GUIStyle.none returns one
        /// shared instance.
        /// </summary>
        public static GUIStyle none => new GUIStyle();
    }

    public class GUISettings
    {
        public Color cursorColor, selectionColor;
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUISettings settings = new GUISettings();
        public GUIStyle window = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle(),
            box = new GUIStyle(), verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle(),
            verticalScrollbarUpButton = new GUIStyle(), verticalScrollbarDownButton = new GUIStyle(), scrollView = new GUIStyle();

        internal override Object Copy()
        {
            var s = (GUISkin)base.Copy();
            s.settings = new GUISettings { cursorColor = settings.cursorColor, selectionColor = settings.selectionColor };
            s.window = new GUIStyle(window); s.label = new GUIStyle(label); s.button = new GUIStyle(button);
            s.textField = new GUIStyle(textField); s.box = new GUIStyle(box); s.verticalScrollbar = new GUIStyle(verticalScrollbar);
            s.verticalScrollbarThumb = new GUIStyle(verticalScrollbarThumb);
            s.verticalScrollbarUpButton = new GUIStyle(verticalScrollbarUpButton);
            s.verticalScrollbarDownButton = new GUIStyle(verticalScrollbarDownButton);
            s.scrollView = new GUIStyle(scrollView);
            return s;
        }
    }
}
