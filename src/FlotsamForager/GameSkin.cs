/*
 * Builds and caches a restyled copy of the current IMGUI skin for the dashboard windows. It also
 * keeps separate styles and a backing panel for the HUD alarm banner. Reading Skin builds the copy
 * on first use, and again whenever Localizer.Current differs from the language it was built for,
 * because the font choice depends on the language. The game's most-used UI font is tried first,
 * and a system font replaces it only when a probe string for the language can't be drawn. Every
 * texture is painted pixel by pixel through Make. The banner styles are rebuilt whenever the Skin
 * reference changes, so they follow the latest font.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FlotsamForager
{
    /// <summary>
    /// Styles the mod's windows to match the game. The skin is cloned from the current GUISkin
    /// and restyled, and every texture is created HideAndDontSave so nothing of ours is saved
    /// with the game.
    /// </summary>
    internal static class GameSkin
    {
        /// <summary>Industrial-holographic theme: dark navy panel, cyan accent, bright ice text.</summary>
        public static readonly Color Text = new Color(0.86f, 0.92f, 0.96f, 1f);
        public static readonly Color TextDim = new Color(0.62f, 0.70f, 0.76f, 1f);
        public static readonly Color Accent = new Color(0.38f, 0.84f, 1f, 1f);
        private static readonly Color Panel = new Color(0.06f, 0.11f, 0.16f, 0.94f);
        private static readonly Color TitleBand = new Color(0.11f, 0.19f, 0.26f, 0.97f);
        private static readonly Color Edge = new Color(0.38f, 0.84f, 1f, 0.35f);
        private static readonly Color ButtonFill = new Color(0.16f, 0.25f, 0.33f, 0.95f);
        private static readonly Color ButtonHover = new Color(0.22f, 0.35f, 0.45f, 0.98f);
        private static readonly Color ButtonPressed = new Color(0.12f, 0.42f, 0.56f, 1f);
        private static readonly Color SelectedFill = new Color(0.14f, 0.50f, 0.68f, 1f);
        private static readonly Color FieldFill = new Color(0.03f, 0.07f, 0.10f, 0.95f);
        private static readonly Color FieldEdge = new Color(0.30f, 0.40f, 0.48f, 1f);

        /// <summary>
        /// The cloned skin; null until Skin is first read.
        /// </summary>
        private static GUISkin skin;
        /// <summary>
        /// Holds every texture Make creates for the current skin; a rebuild destroys and clears
        /// them.
        /// </summary>
        private static readonly List<Texture2D> textures = new List<Texture2D>();
        /// <summary>
        /// Starts at -1, which matches no Lang value, so the first read of Skin always builds.
        /// </summary>
        private static Localizer.Lang builtFor = (Localizer.Lang)(-1);
        /// <summary>
        /// The system font made for the current skin, if any; a rebuild destroys it.
        /// </summary>
        private static Font osFont;

        /// <summary>
        /// These styles and textures are set only by Build, so they are null until Skin has been
        /// read once.
        /// </summary>
        public static GUIStyle SelectedButton { get; private set; }
        public static GUIStyle Check { get; private set; }
        public static GUIStyle DimLabel { get; private set; }
        public static GUIStyle Header { get; private set; }
        public static Texture2D CheckOn { get; private set; }
        public static Texture2D CheckOff { get; private set; }
        public static Texture2D BannerFill { get; private set; }
        /// <summary>
        /// The font the skin ended up with; null when neither the game UI nor the system supplied
        /// one.
        /// </summary>
        public static Font GameFont { get; private set; }

        public static GUISkin Skin
        {
            get
            {
                // A changed interface language rebuilds the whole skin, since the font picked for
                // one language may lack the glyphs of the next.
                if (skin == null || builtFor != Localizer.Current) Build();
                return skin;
            }
        }

        private static void Build()
        {
            // A rebuild frees the previous copy, its system font and its textures, which would
            // otherwise stay for the session.
            if (skin != null) UnityEngine.Object.Destroy(skin);
            if (osFont != null) UnityEngine.Object.Destroy(osFont);
            foreach (var old in textures) UnityEngine.Object.Destroy(old);
            textures.Clear();
            // Cloning leaves the active GUI.skin untouched; every change below lands only on the
            // copy.
            skin = UnityEngine.Object.Instantiate(GUI.skin);
            skin.hideFlags = HideFlags.HideAndDontSave; // whatever we make must never be saved out
            // Recorded before styling, so the check in Skin compares against the language this
            // skin's font was chosen for.
            builtFor = Localizer.Current;

            // The game's own UI font first; a system font only when it can't draw the language.
            GameFont = FindGameFont();
            // For languages without a probe string CanDraw is true at once, so the game font is
            // kept even when it is null; for the others, a null OsFont result also keeps the game
            // font.
            if (!CanDraw(GameFont, Probe(builtFor)))
                GameFont = (osFont = OsFont(builtFor)) ?? GameFont;
            // With no font found, the cloned skin keeps the font it already had.
            if (GameFont != null) skin.font = GameFont;
            // The text cursor is solid accent, and selected text gets a 35%-alpha wash of it.
            skin.settings.cursorColor = Accent;
            skin.settings.selectionColor = new Color(Accent.r, Accent.g, Accent.b, 0.35f);

            // The window chrome: a dark panel with a cyan frame and a lit title band, so every
            // dashboard window is visibly one family.
            GUIStyle win = skin.window;
            // A 16x40 slice read from the top. Rows 0 and 39 and columns 0 and 15 are the Edge
            // frame, rows 1 to 25 the title band, row 26 a brighter accent rule, and rows 27 to 38
            // the panel.
            Texture2D chrome = Make(16, 40, (x, top, w, h) => Edge1(x, top, w, h) ? Edge
                : top < 26 ? TitleBand
                : top == 26 ? new Color(Accent.r, Accent.g, Accent.b, 0.7f)
                : Panel);
            SetAll(win, chrome, Accent);
            // The 28-px top border keeps rows 0 to 27 (frame, band, rule and one panel row)
            // unstretched, so the band stays the same height at any window size; only rows 28 to
            // 37 stretch.
            win.border = new RectOffset(2, 2, 28, 2);
            win.padding = new RectOffset(12, 12, 36, 12);
            // The title is laid out from the padding: 36 - 30 puts it 6 px below the top, inside
            // the band, while child controls still start 36 px down, below the rule.
            win.contentOffset = new Vector2(0f, -30f);
            win.alignment = TextAnchor.UpperCenter;
            win.fontSize = 15;
            win.fontStyle = FontStyle.Bold;

            // Restyling skin.label here also changes every style copied from it below: DimLabel,
            // Header and Check.
            skin.label.normal.textColor = Text;
            skin.label.fontSize = 14;
            // Copied after skin.label is restyled, so it inherits those settings; only the word
            // wrap, size and colour differ.
            DimLabel = new GUIStyle(skin.label) { wordWrap = true, fontSize = 13 };
            DimLabel.normal.textColor = TextDim;
            Header = new GUIStyle(skin.label) { fontStyle = FontStyle.Bold, fontSize = 14, margin = new RectOffset(4, 4, 6, 2) };
            Header.normal.textColor = Accent;

            GUIStyle b = skin.button;
            // Each state gets its own 8x8 boxed slice: a dim edge at rest, a brighter edge on
            // hover and the full accent when pressed.
            b.normal.background = Boxed(ButtonFill, Edge);
            b.hover.background = Boxed(ButtonHover, new Color(Accent.r, Accent.g, Accent.b, 0.7f));
            b.active.background = Boxed(ButtonPressed, Accent);
            // Focused and the on-states reuse the same three textures, so a focused or toggled
            // button looks like an ordinary one in the same mouse state.
            b.focused.background = b.normal.background;
            b.onNormal.background = b.normal.background;
            b.onHover.background = b.hover.background;
            b.onActive.background = b.active.background;
            b.normal.textColor = Text;
            b.hover.textColor = Color.white;
            b.active.textColor = Color.white;
            b.focused.textColor = Text;
            b.onNormal.textColor = Text;
            b.onHover.textColor = Color.white;
            b.onActive.textColor = Color.white;
            // A 2-px border keeps the 1-px edge of each 8x8 slice out of the stretched middle.
            b.border = new RectOffset(2, 2, 2, 2);
            b.padding = new RectOffset(10, 10, 5, 5);
            b.fontSize = 14;
            b.alignment = TextAnchor.MiddleCenter;

            // Copied from the finished button style, so it shares its padding, border, alignment
            // and size; only the fills, bold weight and white text differ.
            SelectedButton = new GUIStyle(b) { fontStyle = FontStyle.Bold };
            // One texture serves normal and active, so pressing an already selected button doesn't
            // change its fill; hover gets a slightly lighter cyan.
            var lit = Boxed(SelectedFill, Accent);
            SelectedButton.normal.background = lit;
            SelectedButton.hover.background = Boxed(new Color(0.18f, 0.58f, 0.78f, 1f), Accent);
            SelectedButton.active.background = lit;
            // White on the cyan fill - Text reads as dim grey against it.
            SelectedButton.normal.textColor = Color.white;
            SelectedButton.hover.textColor = Color.white;

            // The skin's own textField is edited in place, like window, label and button above.
            GUIStyle t = skin.textField;
            // The field's edge brightens in steps: grey at rest, part-lit accent on hover, and
            // full accent while focused or active.
            var field = Boxed(FieldFill, FieldEdge);
            t.normal.background = field;
            t.hover.background = Boxed(FieldFill, new Color(Accent.r, Accent.g, Accent.b, 0.6f));
            t.focused.background = Boxed(FieldFill, Accent);
            t.active.background = t.focused.background;
            t.onNormal.background = field;
            t.normal.textColor = Text;
            t.hover.textColor = Text;
            t.focused.textColor = Color.white;
            t.border = new RectOffset(2, 2, 2, 2);
            t.padding = new RectOffset(6, 6, 4, 4);
            t.fontSize = 14;

            // The alert banner: a white fill with a red edge, tinted by the caller.
            BannerFill = Boxed(Color.white, new Color(1f, 0.55f, 0.5f, 1f));
            // skin.box uses this texture in every state; EnsureBannerStyles copies its banner
            // style from this box.
            SetAll(skin.box, BannerFill, Text);
            skin.box.border = new RectOffset(2, 2, 2, 2);

            // 16x16 checkbox icons, both with a 1-px accent frame. CheckOn adds an 8x8 accent
            // square from pixel 4 to 11 on both axes, which leaves 4 px on every side, so it is
            // centred.
            CheckOff = Make(16, 16, (x, top, w, h) => Edge1(x, top, w, h) ? Accent : FieldFill);
            CheckOn = Make(16, 16, (x, top, w, h) =>
                Edge1(x, top, w, h) ? Accent
                : (x >= 4 && x <= 11 && top >= 4 && top <= 11) ? Accent : FieldFill);
            // Based on the label, so the checkbox draws with no button background; the icon sits
            // left of the text, with 3 px of padding above and below.
            Check = new GUIStyle(skin.label) { imagePosition = ImagePosition.ImageLeft, alignment = TextAnchor.MiddleLeft, padding = new RectOffset(0, 4, 3, 3) };
            Check.hover.textColor = Color.white;

            // A scrollbar that's cyan on dark.
            skin.verticalScrollbar.normal.background = Make(4, 4, (x, top, w, h) => FieldFill);
            // Track and thumb share the 10-px width, so the thumb fills the bar across.
            skin.verticalScrollbar.fixedWidth = 10f;
            skin.verticalScrollbar.border = new RectOffset(0, 0, 0, 0);
            skin.verticalScrollbarThumb.normal.background = Boxed(ButtonHover, Edge);
            skin.verticalScrollbarThumb.fixedWidth = 10f;
            skin.verticalScrollbarThumb.border = new RectOffset(2, 2, 2, 2);
            // Zero height gives the arrow buttons no room, so the bar is track and thumb only.
            skin.verticalScrollbarUpButton.fixedHeight = 0f;
            skin.verticalScrollbarDownButton.fixedHeight = 0f;

            // No background behind scroll views, so the window's panel shows through.
            skin.scrollView.normal.background = null;
        }

        /// <summary>A checkbox instead of the game's toggle, which reads as a radio group.</summary>
        public static bool Toggle(bool value, string label, params GUILayoutOption[] options)
        {
            // The two spaces separate the text from the icon; a null or empty label leaves the
            // icon on its own.
            var content = new GUIContent(string.IsNullOrEmpty(label) ? "" : "  " + label, value ? CheckOn : CheckOff);
            // A click flips the value for that frame only; the caller must store the result, or
            // the box shows the old state again next frame.
            return GUILayout.Button(content, Check, options) ? !value : value;
        }

        // The HUD banner isn't part of the dashboard re-skin above: it's one small always-on-top
        // panel with its own styles.

        public static GUIStyle BannerLine { get { EnsureBannerStyles(); return bannerLine; } }
        public static GUIStyle BannerTitle { get { EnsureBannerStyles(); return bannerTitle; } }
        public static GUIStyle BannerSnoozed { get { EnsureBannerStyles(); return bannerSnoozed; } }

        /// <summary>
        /// The cached banner styles, and the skin reference they were built from.
        /// </summary>
        private static GUIStyle bannerBox, bannerLine, bannerTitle, bannerSnoozed;
        private static GUISkin bannerBoxSkin;

        /// <summary>
        /// (Re)builds the HUD-banner styles whenever the skin changes — same caching pattern as
        /// <see cref="Skin"/>, so a cached style never keeps the previous skin's font.
        /// </summary>
        private static void EnsureBannerStyles()
        {
            // Every rebuild of Skin makes a new GUISkin object, so a changed reference is enough
            // to catch a new language or font.
            if (bannerBox != null && bannerBoxSkin == skin) return;
            bannerBoxSkin = skin;
            // Before Skin has been read, the styles come from the current GUI.skin; bannerBoxSkin
            // is then null, so the first call after a build rebuilds them from the new skin.
            var baseSkin = skin ?? GUI.skin;
            // Copied from the box style, which in a built skin carries the white BannerFill that
            // DrawBannerPanel tints.
            bannerBox = new GUIStyle(baseSkin.box) { fontSize = 15, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleLeft, wordWrap = true };
            bannerBox.normal.textColor = Color.white;
            bannerLine = new GUIStyle(baseSkin.label) { wordWrap = true, fontSize = 14 };
            bannerLine.normal.textColor = Color.white;
            // Derived from bannerLine, so the title and snoozed styles share its word wrap and
            // white text.
            bannerTitle = new GUIStyle(bannerLine) { fontSize = 15, fontStyle = FontStyle.Bold };
            bannerSnoozed = new GUIStyle(bannerLine) { fontStyle = FontStyle.Italic };
            bannerSnoozed.normal.textColor = new Color(1f, 1f, 1f, 0.6f);
        }

        /// <summary>
        /// Draws the HUD banner's panel behind whatever is printed on top of it: a dark panel with
        /// a 4px red alarm rail, which throbs while <paramref name="alarming"/> is true. The text
        /// itself is drawn by the caller — this is just the backing.
        /// </summary>
        public static void DrawBannerPanel(Rect r, bool alarming)
        {
            // Called first because bannerBox may not exist yet.
            EnsureBannerStyles();
            // |sin(4t)| runs from 0 to 1 and back every pi/4 s, about 0.79 s. The realtime clock
            // keeps it moving even when the game's time scale is zero; pulse is 0 when there is no
            // alarm.
            float pulse = alarming ? Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * 4f)) : 0f;
            // Both globals are saved here and restored after each use, so the caller's later
            // drawing isn't tinted.
            Color prevBg = GUI.backgroundColor, prevColor = GUI.color;

            // The white box fill takes this colour. While alarming it moves between a dark and a
            // brighter red with pulse; otherwise it is a fixed muted tone.
            GUI.backgroundColor = alarming
                ? Color.Lerp(new Color(0.24f, 0.05f, 0.07f, 0.95f), new Color(0.48f, 0.07f, 0.08f, 0.97f), pulse)
                : new Color(0.16f, 0.09f, 0.11f, 0.93f);
            GUI.Box(r, "", bannerBox);
            GUI.backgroundColor = prevBg;

            GUI.color = alarming
                ? Color.Lerp(new Color(1f, 0.25f, 0.2f, 0.8f), new Color(1f, 0.45f, 0.35f, 1f), pulse)
                : new Color(0.75f, 0.35f, 0.35f, 0.7f);
            // The rail is the built-in white texture tinted by GUI.color: a 4-px strip down the
            // full height of the left edge of r.
            GUI.DrawTexture(new Rect(r.x, r.y, 4f, r.height), Texture2D.whiteTexture);
            GUI.color = prevColor;
        }

        // === fonts ==========================================================
        // The game's UI font may lack the glyphs a language needs; a Windows system font is used
        // then, chosen per language.

        /// <summary>
        /// A string the font must cover before the dashboard may use it for the language.
        /// </summary>
        private static string Probe(Localizer.Lang l)
        {
            switch (l)
            {
                case Localizer.Lang.Chinese: return "中文警报";
                case Localizer.Lang.Japanese: return "日本語の警報";
                case Localizer.Lang.Korean: return "한국어경보";
                case Localizer.Lang.Russian: return "ЖЩЯжщя"; // those only exist in Cyrillic; Latin is always there
                default: return "";
            }
        }

        /// <summary>True once every character of the string is in the font and can draw.</summary>
        private static bool CanDraw(Font f, string probe)
        {
            // Languages with no probe need no check, so the result is true even for a null font.
            if (probe.Length == 0) return true;
            if (f == null) return false;
            try
            {
                // Dynamic fonts load glyphs on request, so the characters are requested before
                // HasCharacter is asked; any exception counts as not drawable.
                f.RequestCharactersInTexture(probe);
                foreach (var c in probe)
                    if (!f.HasCharacter(c)) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes a font from the machine's own fonts for the language, or null.
        /// </summary>
        private static Font OsFont(Localizer.Lang l)
        {
            string[] names;
            switch (l)
            {
                // Names are listed in order of preference, and the whole list goes to Unity, which
                // uses the first one that is installed.
                case Localizer.Lang.Chinese: names = new[] { "Microsoft YaHei UI", "Microsoft YaHei", "SimHei", "DengXian", "SimSun" }; break;
                case Localizer.Lang.Japanese: names = new[] { "Yu Gothic UI", "Meiryo UI", "Meiryo", "MS Gothic" }; break;
                case Localizer.Lang.Korean: names = new[] { "Malgun Gothic", "Gulim", "Dotum" }; break;
                case Localizer.Lang.Russian: names = new[] { "Segoe UI", "Arial", "Tahoma" }; break;
                default: return null;
            }
            try
            {
                // 14 is the same size Build gives labels and buttons.
                var f = Font.CreateDynamicFontFromOSFont(names, 14);
                if (f != null) Plugin.Log?.LogInfo($"Windows use a system font for {l}: {string.Join(", ", f.fontNames ?? new string[0])}");
                return f;
            }
            catch (Exception e)
            {
                Plugin.Log?.LogWarning($"Could not load a system font for {l}: {e.Message}");
                return null;
            }
        }

        /// <summary>
        /// The font most of the game's own UI is drawn with, found by counting them. Arial is
        /// skipped.
        /// </summary>
        private static Font FindGameFont()
        {
            try
            {
                // No game UI yet means no font; Build then keeps the skin's own font unless a
                // system font replaces it.
                if (UIRoot.instance == null) return null;
                var counts = new Dictionary<Font, int>();
                // The true argument includes inactive objects, so fonts on closed panels count
                // too.
                foreach (var t in UIRoot.instance.GetComponentsInChildren<UnityEngine.UI.Text>(true))
                {
                    // Text without a font is not counted, and neither is Arial.
                    if (t.font == null || t.font.name == "Arial") continue;
                    counts.TryGetValue(t.font, out var n);
                    counts[t.font] = n + 1;
                }
                Font best = null;
                var most = 0;
                // Only a strictly greater count replaces the best, so a tie keeps the font the
                // loop met first; with nothing counted, the result is null.
                foreach (var kv in counts)
                    if (kv.Value > most) { best = kv.Key; most = kv.Value; }
                if (best != null) Plugin.Log?.LogInfo($"Alarm windows use the game font '{best.name}'");
                return best;
            }
            catch (Exception e)
            {
                Plugin.Log?.LogWarning($"Could not find the game's UI font: {e.Message}");
                return null;
            }
        }

        /// <summary>
        /// True on the outer 1-px ring of a w x h slice; for 8x8 that is column 0 or 7, or row 0 or
        /// 7.
        /// </summary>
        private static bool Edge1(int x, int top, int w, int h)
        {
            return x == 0 || x == w - 1 || top == 0 || top == h - 1;
        }

        /// <summary>
        /// Gives one texture and one text colour to all eight normal, hover, active, focused and on
        /// states.
        /// </summary>
        private static void SetAll(GUIStyle s, Texture2D tex, Color text)
        {
            s.normal.background = tex; s.hover.background = tex; s.active.background = tex;
            s.focused.background = tex; s.onNormal.background = tex; s.onHover.background = tex;
            s.onActive.background = tex; s.onFocused.background = tex;
            SetText(s, text, text, text);
        }

        private static void SetText(GUIStyle s, Color normal, Color hover, Color focused)
        {
            // Active shares the focused colour, and each on-state mirrors its off-state.
            s.normal.textColor = normal; s.hover.textColor = hover; s.active.textColor = focused; s.focused.textColor = focused;
            s.onNormal.textColor = normal; s.onHover.textColor = hover; s.onActive.textColor = focused; s.onFocused.textColor = focused;
        }

        // === textures =======================================================
        //
        // Small slices with a border. Every one is created HideAndDontSave.

        private static Texture2D Boxed(Color fill, Color edge)
        {
            // An 8x8 slice whose outer ring is the edge colour and whose 6x6 inside is the fill.
            return Make(8, 8, (x, top, w, h) => Edge1(x, top, w, h) ? edge : fill);
        }

        /// <summary>colorAt(x, top, w, h): x from the left, top measured from the top of the image.</summary>
        private static Texture2D Make(int w, int h, Func<int, int, int, int, Color> colorAt)
        {
            // RGBA32 keeps the alpha that the translucent colours carry; the false turns off
            // mipmaps.
            var t = new Texture2D(w, h, TextureFormat.RGBA32, false);
            t.filterMode = FilterMode.Point; // hard pixels, not a blur
            // Clamp, so sampling at an edge never wraps round to the opposite side.
            t.wrapMode = TextureWrapMode.Clamp;
            t.hideFlags = HideFlags.HideAndDontSave;
            var px = new Color[w * h];
            // SetPixels fills from the bottom row up, so row top is stored at h - 1 - top. In the
            // 40-row chrome, top 0 lands in row 39, which puts the title band at the top of the
            // image.
            for (int top = 0; top < h; top++)
                for (int x = 0; x < w; x++)
                    px[(h - 1 - top) * w + x] = colorAt(x, top, w, h);
            t.SetPixels(px);
            t.Apply();
            textures.Add(t);
            return t;
        }
    }
}
