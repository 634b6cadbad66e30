/*
 * The start: plays the mod loader's and the game's part, so that the plug-in runs here. The game
 * side loads a small save (three stars, the player, the in-game interface on a root canvas and
 * eight space objects of three kinds); the loader side creates Plugin on a game object and, on
 * each frame, runs the game's input, then the plug-in's Update and OnGUI. Actions come one a line
 * from standard input, a frame each, and after each the window's text is printed with the
 * navigation target and the star-map mode. The first argument, if any, is the interface
 * language's LCID.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace FlotsamForager.Example
{
    public static class Program
    {
        /// <summary>The game object that the loader put the plug-in on.</summary>
        public static GameObject Loader;

        public static void Main(string[] args)
        {
            Localization.CurrentLanguageLCID = args.Length > 0 ? int.Parse(args[0]) : 1033;
            LoadSave();
            Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Act(line.Trim().Split(' '));
                foreach (var drawn in GUI.Drawn) Console.WriteLine("  " + drawn);
                Console.WriteLine($"  navigation target: {GameMain.mainPlayer.navigation.indicatorDoodadObjId}, star map: {GameMain.data.preferences.starmapDoodadDisplayMode}");
            }
            Object.Destroy(Loader);
        }

        /// <summary>The loader's part: the plug-in is created on a game object, and its Awake runs.</summary>
        public static Plugin Start()
        {
            Loader = new GameObject("loader");
            return Loader.AddComponent<Plugin>();
        }

        /// <summary>
        /// One frame with these keys held: the game's input, then Update, then OnGUI once for a
        /// queued click or drag and once to paint; time moves on by a sixtieth of a second.
        /// </summary>
        public static void Frame(params KeyCode[] keys)
        {
            Input.Hold(keys);
            VFInput.OnUpdate();
            Loader.SendMessage("Update");
            if (GUI.ClickText != null || GUI.Drag.x != 0 || GUI.Drag.y != 0) Loader.SendMessage("OnGUI");
            GUI.ClickText = null;
            GUI.Drag = Vector2.zero;
            GUI.Drawn.Clear();
            Loader.SendMessage("OnGUI");
            Time.unscaledTime += 1f / 60f;
        }

        /// <summary>A frame in which the nth control with this text is clicked.</summary>
        public static void Click(string text, int which = 1)
        {
            GUI.ClickText = text;
            GUI.ClickIndex = which;
            Frame();
        }

        static void Act(string[] words)
        {
            switch (words[0])
            {
                case "keys": Frame(words.Skip(1).Select(w => Enum.Parse<KeyCode>(w)).ToArray()); break;
                case "escape": Frame(KeyCode.Escape); break;
                case "click":
                    // A last word that is a number says which of the controls with that text.
                    var n = words.Length > 2 && int.TryParse(words[^1], out var which) ? which : 0;
                    Click(string.Join(" ", words.Skip(1).Take(words.Length - (n > 0 ? 2 : 1))), Math.Max(1, n));
                    break;
                case "drag": GUI.Drag = new Vector2(float.Parse(words[1]), float.Parse(words[2])); Frame(); break;
                case "wait":
                    for (var frames = (int)(float.Parse(words[1]) * 60); frames > 0; frames--) Frame();
                    break;
                case "pause": GameMain.isPaused = true; Frame(); break;
                case "resume": GameMain.isPaused = false; Frame(); break;
                default: Console.WriteLine("  unknown action; try keys, escape, click, drag, wait, pause or resume"); break;
            }
        }

        /// <summary>The game's part: a running save with the in-game interface shown.</summary>
        public static void LoadSave()
        {
            Screen.width = 1920;
            Screen.height = 1080;
            const double AU = 40000;   // metres
            var stars = new[]
            {
                new StarData { displayName = "Cinder Reach", uPosition = new VectorLF3(0, 0, 0) },
                new StarData { displayName = "Tollan Vey", uPosition = new VectorLF3(10 * AU, 0, 0) },
                new StarData { displayName = "Orrin's Lamp", uPosition = new VectorLF3(120 * AU, 0, 0) },
            };
            GameMain.data = new GameData
            {
                mainPlayer = new Player { uPosition = new VectorLF3(AU, 0, 0) },
                galaxy = new GalaxyData { stars = stars },
                preferences = new GamePreferences { starmapDoodadDisplayMode = EStarmapDoodadDisplayMode.All },
            };
            GameMain.isRunning = true;
            GameMain.isPaused = false;

            LDB.veges.dataArray = new[]
            {
                new VegeProto { ID = 11, name = "Sweetroot" }, new VegeProto { ID = 12, name = "Foldedbark" },
                new VegeProto { ID = 13, name = "Rimefern" }, new VegeProto { ID = 14, name = "Glasscap" },
            };
            LDB.doodads.dataArray = new[]
            {
                new DoodadProto { ID = 1, name = "Drifting stump", DecorationVegeIds = new[] { 11, 12, 9999 },
                    DecorationCounts = new[] { 2, 1, 1 }, DecorationCoolDown = 90 * 3600 },
                new DoodadProto { ID = 2, name = "Ice floe", DecorationVegeIds = new[] { 13 },
                    DecorationCounts = new[] { 3 }, DecorationCoolDown = -1 },
                new DoodadProto { ID = 3, name = "Void shell", DecorationVegeIds = new[] { 14 },
                    DecorationCounts = new[] { 1 }, DecorationCoolDown = 0 },
            };
            GameMain.gameScenario = new GameScenario
            {
                doodadManager = new DoodadManager
                {
                    doodadObjPool = new[]
                    {
                        new DoodadData { protoId = 1, uPosition = new VectorLF3(AU, 0, 0) },   // slot 0: never used
                        new DoodadData { protoId = 1, uPosition = new VectorLF3(1.3 * AU, 0, 0), founded = true, canCollect = true },
                        new DoodadData { protoId = 1, uPosition = new VectorLF3(3 * AU, 0, 0), founded = true, cooldownTicks = 7500 },
                        new DoodadData { protoId = 2, birthPosition = new VectorLF3(0, 5 * AU, 0), detected = true },
                        new DoodadData { protoId = 2, uPosition = new VectorLF3(10 * AU, 2 * AU, 0), nearStar = stars[1],
                            founded = true, cooldownTicks = long.MaxValue },
                        null,
                        new DoodadData { protoId = 3, uPosition = new VectorLF3(25 * AU, 0, 0) },
                        new DoodadData { protoId = 3, uPosition = new VectorLF3(118 * AU, 0, 0), founded = true, canCollect = true },
                        new DoodadData { protoId = 1, uPosition = new VectorLF3(7.5 * AU, -1.2 * AU, 0), detected = true, cooldownTicks = 90 * 3600 },
                        new DoodadData { protoId = 2, uPosition = new VectorLF3(-2.2 * AU, 0.8 * AU, 0) },
                    },
                },
            };

            // The interface: a root canvas centred on the screen, the in-game UI below it, and
            // labels in the game's own font, which draws Latin letters only.
            var root = new GameObject("UI Root");
            UIRoot.instance = root.AddComponent<UIRoot>();
            var canvas = new GameObject("Overlay Canvas", typeof(RectTransform), typeof(Canvas));
            canvas.transform.SetParent(root.transform, false);
            canvas.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            var game = new GameObject("Game UI");
            game.transform.SetParent(canvas.transform, false);
            UIRoot.instance.uiGame = game.AddComponent<UIGame>();
            UIRoot.instance.uiGame.active = true;
            var font = new Font("Vessel Sans", new string(Enumerable.Range(32, 0x250 - 32).Select(c => (char)c).ToArray()));
            for (var i = 0; i < 3; i++)
            {
                var label = new GameObject("Label", typeof(RectTransform), typeof(Text));
                label.transform.SetParent(game.transform, false);
                label.GetComponent<Text>().font = font;
            }
        }
    }
}
