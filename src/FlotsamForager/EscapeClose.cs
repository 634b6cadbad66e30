/*
 * Harmony postfix on VFInput.OnUpdate: when Escape is pressed and the game is not paused, it
 * closes the finder window if that window is open.
 */
using HarmonyLib;

namespace FlotsamForager;

internal static class EscapeClose
{
    [HarmonyPostfix]
    [HarmonyPatch(typeof(VFInput), nameof(VFInput.OnUpdate))]
    public static void Postfix()
    {
        if (!VFInput.escape || GameMain.isPaused)
        {
            return;
        }
        if (FinderWindow.Open)
        {
            FinderWindow.Toggle();
            VFInput.UseEscape();
        }
    }
}
