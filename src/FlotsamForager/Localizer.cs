/*
 * Picks the dashboard's language from the game's interface language and turns English source text
 * into that language. Plain strings and interpolated templates both take an English and a Chinese
 * form: those two languages use the text given, and the others look the English up in a table
 * loaded once per language from embedded resources. Templates keep their holes as numbered
 * placeholders, so the English format string is the lookup key and a translation is filled with
 * the same values. DrawNote shows a machine-translation credit for every language but English.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace FlotsamForager
{
    /// <summary>
    /// The dashboard's language follows the game's own interface language. The dashboards are
    /// IMGUI windows, so each drawn string is routed through here.
    /// </summary>
    internal static class Localizer
    {
        /// <summary>
        /// Order matters: Table indexes Codes by (int)Lang, so both must list the languages in the
        /// same order.
        /// </summary>
        public enum Lang { English, Chinese, French, German, Japanese, Korean, Spanish, Russian }

        /// <summary>The game's interface language; English when it is unknown or can't be read.</summary>
        public static Lang Current
        {
            get
            {
                try
                {
                    // Read from the game on every access, so a language change in the game is seen
                    // on the next call; an LCID missing from ByLcid falls back to English.
                    return ByLcid.TryGetValue(Localization.CurrentLanguageLCID, out var l) ? l : Lang.English;
                }
                catch
                {
                    return Lang.English;
                }
            }
        }

        public static bool IsChinese => Current == Lang.Chinese;

        /// <summary>
        /// English and Chinese come from the call; any other language is looked up in its
        /// embedded table by the English text.
        /// </summary>
        /// <remarks>
        /// <paramref name="en"/> is the key and the fallback when no translation exists.
        /// </remarks>
        public static string Localize(string en, string zh)
        {
            switch (Current)
            {
                case Lang.Chinese: return zh;
                case Lang.English: return en;
            }
            // Only the key is normalised; an untranslated string comes back exactly as passed,
            // CRLF included.
            return Table(Current).TryGetValue(Key(en), out var t) ? t : en;
        }

        /// <summary>
        /// Localised text with runtime values (an alarm's name, a magnitude, a count) inside it.
        /// </summary>
        /// <remarks>
        /// The English template's format string, with <c>{0}</c>, <c>{1}</c>… where the values were,
        /// is the table key; the translation is formatted with the same arguments. A translation that
        /// doesn't format falls back to the English.
        /// </remarks>
        public static string Localize(Template en, Template zh)
        {
            switch (Current)
            {
                // Both templates are already built by the time this runs; only one is rendered.
                case Lang.Chinese: return zh.Text();
                case Lang.English: return en.Text();
            }
            // Example: $"{name} stopped {n} times" has the key "{0} stopped {1} times" and the
            // args [name, n], so a translation that puts {1} before {0} still gets the right
            // values.
            if (Table(Current).TryGetValue(Key(en.Format), out var t))
            {
                // A translation with a placeholder beyond the args, or with unbalanced braces,
                // throws FormatException and ends up as the English.
                try { return string.Format(CultureInfo.CurrentCulture, t, en.Args); }
                catch (FormatException) { /* a broken translation degrades, never crashes */ }
            }
            return en.Text();
        }

        /// <summary>
        /// The credit shown above a machine translation; <c>""</c> for English.
        /// </summary>
        public static string Note
        {
            get
            {
                switch (Current)
                {
                    case Lang.Chinese: return "中文由 AI 语言模型生成，尽力而为。";
                    case Lang.French: return "Traduction française générée par un modèle de langage IA, au mieux.";
                    case Lang.German: return "Deutsche Übersetzung von einem KI-Sprachmodell erstellt, nach bestem Bemühen.";
                    case Lang.Japanese: return "日本語は AI 言語モデルによる翻訳です（ベストエフォート）。";
                    case Lang.Korean: return "한국어는 AI 언어 모델이 번역했습니다(최선을 다한 번역).";
                    case Lang.Spanish: return "Traducción al español generada por un modelo de lenguaje de IA, lo mejor posible.";
                    case Lang.Russian: return "Русский перевод сделан языковой моделью ИИ, насколько это возможно.";
                    default: return "";
                }
            }
        }

        private static GUIStyle noteStyle;
        private static int noteFor = -1;

        public static void DrawNote()
        {
            var text = Note;
            if (text.Length == 0) return;
            // Three points smaller than labels but never below 9: a 14-pt skin label gives 11.
            var size = Mathf.Max(9, GUI.skin.label.fontSize - 3);
            // The style is cached and rebuilt only when that size changes.
            if (noteStyle == null || noteFor != size)
            {
                noteStyle = new GUIStyle(GUI.skin.label) { fontSize = size, wordWrap = true, fontStyle = FontStyle.Italic };
                noteStyle.normal.textColor = new Color(0.72f, 0.72f, 0.72f, 0.85f);
                noteFor = size;
            }
            GUILayout.Label(text, noteStyle);
        }

        /// <summary>
        /// Line endings are normalised so a CRLF source string matches the table's LF keys.
        /// </summary>
        private static string Key(string en) => en.Replace("\r\n", "\n");

        /// <summary>
        /// LCIDs without an entry here read as English through Current.
        /// </summary>
        private static readonly Dictionary<int, Lang> ByLcid = new Dictionary<int, Lang>
        {
            { 1033, Lang.English }, { 2052, Lang.Chinese }, { 1036, Lang.French }, { 1031, Lang.German },
            { 1041, Lang.Japanese }, { 1042, Lang.Korean }, { 3082, Lang.Spanish }, { 1049, Lang.Russian },
        };

        /// <summary>
        /// One interpolated template's pieces: the format string with <c>{0}</c>, <c>{1}</c>… where the
        /// interpolations were, and the interpolations in order.
        /// </summary>
        [System.Runtime.CompilerServices.InterpolatedStringHandler]
        public struct Template
        {
            private readonly StringBuilder format;
            private readonly List<object> args;

            public Template(int literalLength, int formattedCount)
            {
                // Room for the literals plus about four characters per placeholder, enough for
                // "{0}" up to "{99}".
                format = new StringBuilder(literalLength + formattedCount * 4);
                args = new List<object>(formattedCount);
            }

            // Braces in a literal must be escaped so the format string reproduces the text.
            public void AppendLiteral(string s) => format.Append(s.Replace("{", "{{").Replace("}", "}}"));

            public void AppendFormatted<T>(T value) => AppendFormatted(value, 0, null);
            public void AppendFormatted<T>(T value, string format) => AppendFormatted(value, 0, format);
            public void AppendFormatted<T>(T value, int alignment) => AppendFormatted(value, alignment, null);

            public void AppendFormatted<T>(T value, int alignment, string format)
            {
                // The placeholder number is the count of values so far, so holes are numbered 0,
                // 1, 2 in order; invariant culture keeps the digits plain.
                this.format.Append('{').Append(args.Count.ToString(CultureInfo.InvariantCulture));
                if (alignment != 0) this.format.Append(',').Append(alignment.ToString(CultureInfo.InvariantCulture));
                // Alignment and format are copied into the placeholder: a value with alignment 5
                // and format F1 as the third hole becomes "{2,5:F1}".
                if (format != null) this.format.Append(':').Append(format);
                this.format.Append('}');
                args.Add(value);
            }

            /// <summary>The <b>key</b>: the format string with placeholders.</summary>
            public string Format => format?.ToString() ?? "";

            /// <summary>
            /// Format and Args both handle a default Template, whose builder and list are null: the
            /// key is then empty and there are no values.
            /// </summary>
            public object[] Args => args?.ToArray() ?? new object[0];

            /// <summary>Renders the template with its arguments.</summary>
            public string Text() => string.Format(CultureInfo.CurrentCulture, Format, Args);
        }

        /// <summary>
        /// Indexed by (int)Lang; for example Russian is 7 and gives "ru".
        /// </summary>
        private static readonly string[] Codes = { "en", "zh", "fr", "de", "ja", "ko", "es", "ru" };
        private static readonly Dictionary<Lang, Dictionary<string, string>> tables = new Dictionary<Lang, Dictionary<string, string>>();

        private static Dictionary<string, string> Table(Lang l)
        {
            // Locked so two threads loading the same language don't race on the cache.
            lock (tables)
            {
                if (tables.TryGetValue(l, out var t)) return t;
                t = new Dictionary<string, string>();
                tables[l] = t; // before Load: a missing file caches its (empty) lookup
                try
                {
                    var asm = typeof(Localizer).Assembly;
                    // Only embedded resources named *.lang.<code>.txt are tables.
                    var suffix = ".lang." + Codes[(int)l] + ".txt";
                    // Russian looks for names ending in ".lang.ru.txt"; every matching resource is
                    // parsed into the same table, so a later one overrides repeated keys.
                    foreach (var name in asm.GetManifestResourceNames())
                    {
                        // Ordinal, so the match is exact and doesn't depend on culture.
                        if (!name.EndsWith(suffix, StringComparison.Ordinal)) continue;
                        using (var stream = asm.GetManifestResourceStream(name))
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                            Parse(reader.ReadToEnd(), t);
                    }
                }
                catch { /* unresolved entries show their English */ }
                return t;
            }
        }

        /// <summary>
        /// One <c>en:</c> line binds to exactly the next <c>tr:</c> line; empty translations are skipped.
        /// </summary>
        internal static void Parse(string text, Dictionary<string, string> into)
        {
            string pending = null;
            // Each line is checked on its own; lines starting with neither prefix are ignored, and
            // so is a tr: line with no en: line pending.
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.TrimEnd('\r');
                // The prefix includes the space; a second en: line before any tr: line replaces
                // the pending key.
                if (line.StartsWith("en: ", StringComparison.Ordinal)) { pending = Unescape(line.Substring(4)); continue; }
                if (line.StartsWith("tr: ", StringComparison.Ordinal) && pending != null)
                {
                    var tr = Unescape(line.Substring(4));
                    // An empty translation is skipped but still clears the pending key, so its
                    // English shows; a repeated English key keeps the last translation.
                    if (tr.Length > 0) into[pending] = tr;
                    pending = null;
                }
            }
        }

        /// <summary>A single pass: <c>\t</c> and <c>\n</c> become TAB and LF, any other escaped character stands for itself.</summary>
        private static string Unescape(string s)
        {
            // Fast path: with no backslash, the string is returned as it is.
            if (s.IndexOf('\\') < 0) return s;
            var sb = new StringBuilder(s.Length);
            for (var i = 0; i < s.Length; i++)
            {
                // A backslash at the very end has nothing to escape and is kept as a backslash.
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    // The ++i consumes the escaped character: backslash-t gives a TAB, backslash-n
                    // a LF, and two backslashes give one.
                    sb.Append(s[++i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
                    continue;
                }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}
