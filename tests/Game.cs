/*
 * What each test starts from: the example's save loaded in English, the plug-in created as the
 * loader creates it, with the window closed and the filters at All. Afterwards the plug-in is
 * destroyed, which takes its patch away, and so is the save's interface. The tests share the
 * plug-in's static state, so they run one at a time.
 */
using System;
using FlotsamForager.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlotsamForager.Tests
{
    public abstract class Game : IDisposable
    {
        protected Game()
        {
            Localization.CurrentLanguageLCID = 1033;
            Program.LoadSave();
            Program.Start();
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

        /// <summary>Presses the hotkey in a frame of its own after one with no keys.</summary>
        protected static void Hotkey()
        {
            Program.Frame();
            Program.Frame(KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.N);
        }

        protected static void Click(string text, int which = 1)
        {
            GUI.ClickText = text;
            GUI.ClickIndex = which;
            Program.Frame();
        }
    }
}
