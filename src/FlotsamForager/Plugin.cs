/*
 * Registers the settings, applies the EscapeClose patches and drives the finder window from
 * Unity's per-frame callbacks. Update syncs input blocking to the window's rects. Only while a
 * game is running with a player does it then tick the window and check the hotkey. OnGUI draws the
 * window, and both callbacks catch and log every exception so that one failing frame does not stop
 * later ones.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace FlotsamForager
{
    // Lists space decorations (drifting stumps, floes, beetles, shells, ...) with where each
    // one is, without leaving the game.
    [BepInPlugin(Guid, Name, Version)]
    [BepInProcess("DSPGAME.exe")]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "torrevo.dsp.flotsamforager";
        public const string Name = "FlotsamForager";
        public const string Version = "1.0.1";
        internal static ManualLogSource Log;

        ConfigEntry<KeyboardShortcut> openKey;
        ConfigEntry<float> uiScale;

        // What the window is showing, so it is still there after a restart.
        internal static ConfigEntry<string> KindFilter;      // "" = all
        internal static ConfigEntry<int> StatusFilter;       // 0 all, 1 not found, 2 found, 3 ready to collect

        /// <summary>
        /// KindFilter and StatusFilter are static and stay null until this binds them.
        /// </summary>
        void Awake()
        {
            Log = Logger;

            openKey = Config.Bind("Keys", "OpenWindow",
                new KeyboardShortcut(KeyCode.N, KeyCode.LeftControl, KeyCode.LeftShift),
                "Opens (or closes) the window listing the space objects that give decorations.\n" +
                "打开（或关闭）列出可提供装饰物的太空物体的窗口。" +
                ZhNote);

            uiScale = Config.Bind("UI", "Scale", 1f,
                "Size of the window (0.5 - 3).\n窗口大小（0.5 - 3）。" + ZhNote);

            KindFilter = Config.Bind("UI", "Kind", "",
                "Kind shown in the window (empty = all). Set from the window.\n窗口中显示的种类（空 = 全部）。由窗口设置。" + ZhNote);
            StatusFilter = Config.Bind("UI", "Status", 0,
                "0 all, 1 not found yet, 2 found, 3 ready to collect. Set from the window.\n" +
                "0 全部，1 尚未发现，2 已发现，3 可收集。由窗口设置。" + ZhNote);

            // The scale is clamped to 0.5–3 at start and again on every later change, so a stored
            // 5 is used as 3.
            UiScale = Mathf.Clamp(uiScale.Value, 0.5f, 3f);
            uiScale.SettingChanged += (_, __) => UiScale = Mathf.Clamp(uiScale.Value, 0.5f, 3f);

            harmony = new Harmony(Guid);
            harmony.PatchAll(typeof(EscapeClose));
        }

        const string ZhNote = "\n（中文由 AI 语言模型生成，作者不懂中文。）";
        internal static float UiScale = 1f;

        Harmony harmony;

        /// <summary>
        /// Removes the patches made under this Guid when the plugin object is destroyed.
        /// </summary>
        void OnDestroy() => harmony?.UnpatchSelf();

        void Update()
        {
            try
            {
                // Runs before the running check, so input blocking follows the window's rects on
                // every frame, even when no game is loaded.
                InputBlocker.Sync(FinderWindow.ActiveRects(), UiScale);

                if (!GameMain.isRunning || GameMain.mainPlayer == null)
                    return;

                FinderWindow.Tick();

                // The hotkey (Ctrl+Shift+N by default) is checked only after Tick, and only in a
                // running game with a player.
                if (openKey.Value.IsDown()) FinderWindow.Toggle();
            }
            catch (System.Exception e) { Log.LogError(e); }
        }

        void OnGUI()
        {
            try { FinderWindow.Draw(); }
            catch (System.Exception e) { Log.LogError("FlotsamForager window failed: " + e); }
        }
    }
}
