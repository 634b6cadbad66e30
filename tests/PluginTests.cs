/*
 * The plug-in as the loader starts it: its settings, the scale clamp, the Escape patch and its
 * removal, and a failing frame that is logged while later frames go on.
 */
using BepInEx.Configuration;
using FlotsamForager.Example;
using HarmonyLib;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace FlotsamForager.Tests
{
    public class PluginTests : Game
    {
        [Fact]
        public void Load_binds_the_settings_clamps_the_scale_and_patches_escape()
        {
            // The test opens the plug-in's own file, named by its Guid, to read and set the same
            // entries.
            var config = new ConfigFile(Plugin.Guid + ".cfg");
            var scale = config.Bind("UI", "Scale", 1f, "");
            // Destroying the loader removes the Escape postfix, so none is left before the
            // restart.
            Object.Destroy(Program.Loader);
            Assert.Empty(Harmony.GetPatchInfo(typeof(VFInput).GetMethod(nameof(VFInput.OnUpdate))).Postfixes);

            // UiScale is read live and kept within 0.5 to 3: a setting of 5 gives 3, and 0.1 gives
            // 0.5.
            scale.Value = 5f;
            Program.Start();
            Assert.Equal(3f, Plugin.UiScale);
            scale.Value = 0.1f;
            Assert.Equal(0.5f, Plugin.UiScale);
            scale.Value = 1f;

            // The default shortcut is LeftControl with LeftShift and N.
            var key = config.Bind("Keys", "OpenWindow", default(KeyboardShortcut), "");
            Assert.Equal(KeyCode.N, key.Value.MainKey);
            Assert.Equal(new[] { KeyCode.LeftControl, KeyCode.LeftShift }, key.Value.Modifiers);
            foreach (var description in new[] { key.Description, scale.Description, Plugin.KindFilter.Description, Plugin.StatusFilter.Description })
                Assert.NotEmpty(description);
            var patch = Harmony.GetPatchInfo(typeof(VFInput).GetMethod(nameof(VFInput.OnUpdate)));
            // After the restart exactly one postfix is in place, owned by the Guid, so restarting
            // does not stack patches.
            Assert.Equal(Plugin.Guid, Assert.Single(patch.Postfixes).owner);
        }

        [Fact]
        public void A_failing_frame_is_logged_and_the_next_one_draws()
        {
            Hotkey();
            var game = UIRoot.instance.uiGame;
            // With the interface root's game field null, the window's frame throws; the error is
            // logged with the window's message instead of escaping the frame.
            UIRoot.instance.uiGame = null;
            var log = Logged(1);
            Assert.Contains("NullReferenceException", log);
            Assert.Contains("FlotsamForager window failed", log);

            // Once the field is put back, the next frame draws the window again, still open.
            UIRoot.instance.uiGame = game;
            Program.Frame();
            Assert.Contains("Found 4 of 8.", Drawn);
        }
    }
}
