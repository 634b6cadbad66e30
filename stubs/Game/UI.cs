/*
 * Stand-in for the game's interface root, its language and its input (global namespace). The
 * host sets the language and builds the interface; VFInput.OnUpdate reads the Escape key once a
 * frame and is never inlined, so a patch can attach to it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static UIRoot instance;
    public UIGame uiGame;
}

public class UIGame : MonoBehaviour
{
    /// <summary>True while the in-game interface is shown.</summary>
    public bool active;
}

public static class Localization
{
    /// <summary>The interface language as a Windows LCID, 1033 for English.</summary>
    public static int CurrentLanguageLCID = 1033;
}

public static class VFInput
{
    /// <summary>Escape went down this frame and nothing has used it yet.</summary>
    public static bool escape;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnUpdate() => escape = Input.GetKeyDown(KeyCode.Escape);

    public static void UseEscape() => escape = false;
}
