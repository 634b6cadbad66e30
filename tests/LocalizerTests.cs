/*
 * The languages: the window in the game's language from the embedded tables, with its note, the
 * skin's font for a new language, the table format, template keys, and a broken translation.
 */
using System.Collections.Generic;
using System.Reflection;
using FlotsamForager.Example;
using UnityEngine;
using Xunit;

namespace FlotsamForager.Tests
{
    public class LocalizerTests : Game
    {
        [Fact]
        public void Window_follows_the_game_language_with_filled_templates_and_the_note_at_the_foot()
        {
            // In French, numbers and units read 0.3 UA while object and star names stay as the
            // save gives them, and the note is the last line drawn.
            Localization.CurrentLanguageLCID = 1036;
            Hotkey();
            Assert.Contains("4 trouvés sur 8.", Drawn);
            Assert.Contains("[Aller] | Drifting stump | trouvé | 0.3 UA | Cinder Reach (1.3 UA) | collecter maintenant", GUI.Drawn);
            Assert.Equal("Traduction française générée par un modèle de langage IA, au mieux.", GUI.Drawn[^1]);

            // A language switch takes effect on the next frame without reopening the window.
            Localization.CurrentLanguageLCID = 1049;
            Program.Frame();
            Assert.Contains("Найдено 4 из 8.", Drawn);
            Localization.CurrentLanguageLCID = 2052;
            Program.Frame();
            Assert.Contains("已发现 4 / 8。", Drawn);
            Localization.CurrentLanguageLCID = 1033;
            Program.Frame();
            // English has no note, so the footer is last again.
            Assert.Equal("8 shown, nearest first. Collect within 500 m. | [Close]", GUI.Drawn[^1]);
        }

        [Fact]
        public void Skin_is_rebuilt_for_a_new_language_with_the_game_font_or_a_system_font_that_draws_it()
        {
            Localization.CurrentLanguageLCID = 1036;
            var french = GameSkin.Skin;
            var frenchCheck = GameSkin.CheckOn;
            // The French skin uses the game's own font.
            Assert.Equal("Vessel Sans", french.font.name);
            Localization.CurrentLanguageLCID = 1049;
            var russian = GameSkin.Skin;
            Assert.NotSame(french, russian);
            // A new language destroys the old skin and its check texture, which then compare equal
            // to null as destroyed engine objects do.
            Assert.True(french == null && frenchCheck == null);
            Assert.Equal("Segoe UI", russian.font.name);
            Localization.CurrentLanguageLCID = 1033;
            Assert.NotSame(russian, GameSkin.Skin);
            // Leaving Russian destroys its system font as well, along with the skin it was made
            // for.
            Assert.True(russian.font == null);
        }

        [Fact]
        public void Parse_binds_each_en_line_to_the_next_tr_line_and_unescapes_both()
        {
            var table = new Dictionary<string, string>();
            // Trace: A has no tr line and is dropped; B takes b once the \r is trimmed; stray and
            // note have no pending en line and are ignored; C has an empty translation and is
            // dropped; the second B overwrites with b2; \t and \\ unescape to a tab and a
            // backslash, \n to a newline, and the lone trailing backslash is kept.
            Localizer.Parse("en: A\nen: B\ntr: b\r\ntr: stray\nnote\nen: C\ntr: \nen: B\ntr: b2\nen: a\\tb\\\\\ntr: x\\ny\\", table);
            Assert.Equal(new Dictionary<string, string> { ["B"] = "b2", ["a\tb\\"] = "x\ny\\" }, table);
        }

        [Fact]
        public void Template_key_keeps_alignment_format_and_literal_braces()
        {
            Localizer.Template t = $"{1.5,5:F1} {{x}} {2}";
            // Each hole becomes its index while keeping its width and format, and the doubled
            // braces stay doubled, so the key still formats.
            Assert.Equal("{0,5:F1} {{x}} {1}", t.Format);
        }

        [Fact]
        public void A_translation_that_does_not_format_falls_back_to_english()
        {
            Localization.CurrentLanguageLCID = 1036;
            var time = "5 min";
            Assert.Equal("dans 5 min", Localizer.Localize($"in {time}", $"{time}"));
            var tables = (Dictionary<Localizer.Lang, Dictionary<string, string>>)typeof(Localizer)
                .GetField("tables", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The French template now asks for a second argument the call lacks, so formatting
            // fails and the English text is used; finally restores dans {0} because the tables are
            // static and later tests read them.
            tables[Localizer.Lang.French]["in {0}"] = "dans {1}";
            try { Assert.Equal("in 5 min", Localizer.Localize($"in {time}", $"{time}")); }
            finally { tables[Localizer.Lang.French]["in {0}"] = "dans {0}"; }
        }
    }
}
