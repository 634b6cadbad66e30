/*
 * What each test starts from: the example's save loaded in English, the plug-in created as the
 * loader creates it, with the window closed, the scale at 1 and the filters at All. Afterwards
 * the plug-in is destroyed, which takes its patch away, and so is the save's interface. The tests
 * share the plug-in's static state, so they run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx.Configuration;
using FlotsamForager.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlotsamForager.Tests
{
    public abstract class Game : IDisposable
    {
        /// <summary>Metres to an AU, as the window measures.</summary>
        protected const double AU = Objects.AU;

        protected Game()
        {
            Localization.CurrentLanguageLCID = 1033;
            Program.LoadSave();
            Program.Start();
            Scale.Value = 1f;
            Plugin.KindFilter.Value = "";
            Plugin.StatusFilter.Value = 0;
        }

        public void Dispose()
        {
            if (FinderWindow.Open) FinderWindow.Toggle();
            Object.Destroy(Program.Loader);
            Object.Destroy(UIRoot.instance.gameObject);
        }

        /// <summary>What the last frame drew, a line each.</summary>
        protected static string Drawn => string.Join("\n", GUI.Drawn);

        /// <summary>The list's rows that the last frame drew.</summary>
        protected static List<string> Rows() => GUI.Drawn.FindAll(l => l.StartsWith("[Go]") || l.StartsWith("[Target]"));

        /// <summary>Presses the hotkey in a frame of its own after one with no keys.</summary>
        protected static void Hotkey()
        {
            Program.Frame();
            Program.Frame(KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.N);
        }

        /// <summary>The plug-in's UI.Scale setting.</summary>
        protected static ConfigEntry<float> Scale => Program.Loader.GetComponent<Plugin>().Config.Bind("UI", "Scale", 1f, "");

        /// <summary>Runs frames and returns what was logged to the console meanwhile.</summary>
        protected static string Logged(int frames)
        {
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try { for (var i = 0; i < frames; i++) Program.Frame(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }
    }
}
