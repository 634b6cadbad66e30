/*
 * Stand-in for the engine's screen, clock and keyboard (UnityEngine). The host sets the screen
 * size, moves the clock on each frame and says which keys are held during the coming frame; a key
 * is down in the first frame it is held.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, N = 110, LeftShift = 304, LeftControl = 306 }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Time
    {
        /// <summary>Seconds since the start, whatever the game's time scale; the host moves it.</summary>
        public static float unscaledTime;

        public static float realtimeSinceStartup => unscaledTime;
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> before = new HashSet<KeyCode>();

        /// <summary>The host: the keys held during the coming frame.</summary>
        public static void Hold(params KeyCode[] keys)
        {
            before = held;
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }
}
