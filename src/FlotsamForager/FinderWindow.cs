/*
 * Shows an immediate-mode Unity window listing surveyed small bodies, with its data refreshed from
 * Objects.Survey at most once a second while it is open. Toggle opens the window, refreshing at
 * once and centering it the first time. Tick renews the data when due, and Draw renders the window
 * through DrawWindow. Refresh and DrawWindow share static state: the row list, the sorted kinds,
 * the kind-to-proto map, the scroll position and cached styles. Kind and status filters are stored
 * in Plugin config entries, and choosing a row calls Objects.Navigate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FlotsamForager;

internal static class FinderWindow
{
    /// <summary>
    /// Fixed id for GUI.Window, so Unity treats this as the same window from frame to frame.
    /// </summary>
    private const int WindowId = 6206381;
    private const float Width = 860f;
    /// <summary>
    /// Cap on rows drawn per frame; matches past the cap are still counted for the footer note.
    /// </summary>
    private const int MaxRows = 200;

    /// <summary>
    /// Window rectangle in scaled GUI units, because Draw applies the Scale matrix before drawing.
    /// </summary>
    private static Rect rect = new Rect(0f, 120f, Width, 560f);
    private static bool open;
    /// <summary>
    /// Set after the first centering, so later opens keep wherever the player dragged the window.
    /// </summary>
    private static bool placed;

    // Data requests are suspended while the window is closed.
    private static List<Objects.Row> all = new List<Objects.Row>();
    /// <summary>
    /// Distinct kinds from the last survey, sorted, used as the filter buttons.
    /// </summary>
    private static readonly List<string> kinds = new List<string>();
    /// <summary>
    /// Maps each kind to the ProtoId of the first row seen with it, and also shows whether a saved
    /// kind filter still exists.
    /// </summary>
    private static readonly Dictionary<string, int> kindProto = new Dictionary<string, int>();
    /// <summary>
    /// Deadline in unscaled seconds after which Tick surveys again.
    /// </summary>
    private static float nextRefresh;
    private static Vector2 scroll;
    /// <summary>
    /// The 0.5 floor keeps a zero or tiny setting from collapsing the UI, and it keeps the
    /// Screen-size divisions finite.
    /// </summary>
    private static float Scale => Mathf.Max(0.5f, Plugin.UiScale);

    /// <summary>
    /// Built on the first Draw and reused afterwards; dim being null means they are not built yet.
    /// </summary>
    private static GUIStyle dim, right, good, columnHeader;

    public static bool Open => open;

    /// <summary>
    /// Opening refreshes at once, so the first frame shows current rows rather than waiting for
    /// Tick.
    /// </summary>
    public static void Toggle()
    {
        open = !open;
        if (!open)
        {
            return;
        }
        Refresh();
        if (!placed)
        {
            // Example: a 1920-wide screen at scale 2 gives (960 - 860) / 2 = 50; a 1600-wide
            // screen at scale 2 gives -30, which is raised to 20.
            rect.x = Mathf.Max(20f, (Screen.width / Scale - Width) / 2f);
            placed = true;
        }
    }

    /// <summary>
    /// Safe to call every frame: it does nothing while closed and otherwise waits for the deadline
    /// set by Refresh.
    /// </summary>
    public static void Tick()
    {
        if (open && Time.unscaledTime >= nextRefresh)
        {
            Refresh();
        }
    }

    /// <summary>
    /// Replaces the rows with a fresh survey and rebuilds the kinds in first-seen order, then sorts
    /// them.
    /// </summary>
    private static void Refresh()
    {
        all = Objects.Survey();
        kinds.Clear();
        kindProto.Clear();
        foreach (Objects.Row r in all)
        {
            // Duplicate kinds are skipped, so each kind keeps the ProtoId of its first row.
            if (!kindProto.ContainsKey(r.Kind))
            {
                kindProto[r.Kind] = r.ProtoId;
                kinds.Add(r.Kind);
            }
        }
        kinds.Sort(StringComparer.CurrentCulture);
        // Unscaled time keeps the one-second interval running even when the game's time scale
        // changes or is zero.
        nextRefresh = Time.unscaledTime + 1f;
    }

    /// <summary>
    /// Returns a new list that is empty when the window is closed or hidden; the rect is in scaled
    /// units, not multiplied by Scale.
    /// </summary>
    public static List<Rect> ActiveRects()
    {
        var list = new List<Rect>();
        if (open && Visible())
        {
            list.Add(rect);
        }
        return list;
    }

    /// <summary>
    /// True only while a game is loaded and running and the in-game UI is active.
    /// </summary>
    private static bool Visible()
    {
        return GameMain.data != null && GameMain.isRunning
            && UIRoot.instance != null && UIRoot.instance.uiGame.active;
    }

    /// <summary>
    /// Skin and matrix are restored in finally, so an exception while drawing cannot leave them
    /// altered for other GUI code.
    /// </summary>
    public static void Draw()
    {
        if (!open || !Visible())
        {
            return;
        }
        GUISkin saved = GUI.skin;
        GUI.skin = GameSkin.Skin;
        Matrix4x4 savedMatrix = GUI.matrix;
        float s = Scale;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(s, s, 1f));
        try
        {
            if (dim == null)
            {
                dim = new GUIStyle(GameSkin.DimLabel) { wordWrap = true };
                right = new GUIStyle(GameSkin.DimLabel) { alignment = TextAnchor.MiddleRight };
                good = new GUIStyle(GameSkin.DimLabel);
                good.normal.textColor = new Color(0.55f, 1f, 0.6f);
                columnHeader = new GUIStyle(GameSkin.DimLabel) { fontStyle = FontStyle.Bold };
            }
            // Virtual screen size under the scale matrix; 1920x1080 at 1.5 gives 1280x720, so the
            // window is 860 by min(680, 640) = 640.
            float vw = Screen.width / s;
            float vh = Screen.height / s;
            rect.width = Mathf.Min(Width, vw - 20f);
            rect.height = Mathf.Min(vh - 40f, 640f);
            // The Max(0, ...) keeps the clamp range valid when the window is larger than the view.
            rect.x = Mathf.Clamp(rect.x, 0f, Mathf.Max(0f, vw - rect.width));
            rect.y = Mathf.Clamp(rect.y, 0f, Mathf.Max(0f, vh - rect.height));
            // GUI.Window returns the rect after any drag, which is stored back for the next frame.
            rect = GUI.Window(WindowId, rect, DrawWindow, "Flotsam Forager: " + Localizer.Localize("small celestial bodies", "小天体"));
        }
        finally
        {
            GUI.matrix = savedMatrix;
            GUI.skin = saved;
        }
    }

    /// <summary>
    /// Reads both filters from config on every frame, so outside changes to them show up
    /// immediately.
    /// </summary>
    private static void DrawWindow(int id)
    {
        int found = 0;
        foreach (Objects.Row r in all)
        {
            if (r.Found)
            {
                found++;
            }
        }
        int target = Objects.Target;
        // marked is null when no surveyed row has the target id, and then no target label or Clear
        // button is drawn.
        Objects.Row marked = all.Find(r => r.ObjId == target);

        GUILayout.BeginHorizontal();
        GUILayout.Label(Localizer.Localize($"Found {found} of {all.Count}.", $"已发现 {found} / {all.Count}。"),
            GameSkin.Header);
        GUILayout.FlexibleSpace();
        if (marked != null)
        {
            string at = Localizer.Localize($"Target: {marked.Kind}, {Objects.Distance(marked.Dist)}",
                $"目标：{marked.Kind}，{Objects.Distance(marked.Dist)}");
            GUILayout.Label(at, good);
            if (GUILayout.Button(Localizer.Localize("Clear", "清除"), GUILayout.Width(70f)))
            {
                Objects.Navigate(0);
            }
        }
        GUILayout.EndHorizontal();

        // the type filter
        string filter = Plugin.KindFilter.Value;
        // A saved kind that is missing from the survey acts as All for this frame only; the config
        // value is left unchanged.
        if (filter.Length > 0 && !kindProto.ContainsKey(filter))
        {
            filter = "";
        }
        var kindOptions = new List<string> { Localizer.Localize("All", "全部") };
        kindOptions.AddRange(kinds);
        // Option 0 is All, so kinds[i] is option i + 1; with kinds A and B and the filter B,
        // selected is 2.
        int selected = filter.Length == 0 ? 0 : (kinds.IndexOf(filter) + 1);
        int pick = GUILayout.SelectionGrid(selected, kindOptions.ToArray(), 5);
        if (pick != selected)
        {
            Plugin.KindFilter.Value = pick == 0 ? "" : kinds[pick - 1];
            // The filtered list changed, so the scroll position is reset to the top.
            scroll = Vector2.zero;
        }

        GUILayout.BeginHorizontal();
        // Clamped so that an out-of-range config value still selects one of the four tabs.
        int status = Mathf.Clamp(Plugin.StatusFilter.Value, 0, 3);
        int newStatus = GUILayout.Toolbar(status, new[]
        {
            Localizer.Localize("All", "全部"), Localizer.Localize("Not found", "未发现"), Localizer.Localize("Found", "已发现"), Localizer.Localize("Ready to collect", "可收集"),
        }, GUILayout.Width(470f));
        if (newStatus != status)
        {
            Plugin.StatusFilter.Value = newStatus;
            scroll = Vector2.zero;
        }
        GUILayout.FlexibleSpace();
        // MapMode is written only when the toggle changes; unchecking it selects
        // OnlyPlanetStaticDoodad.
        bool showAll = Objects.MapMode == EStarmapDoodadDisplayMode.All;
        bool newShow = GameSkin.Toggle(showAll,
            Localizer.Localize("Star map: show all detected small celestial bodies", "星图：显示所有已探测的小天体"));
        if (newShow != showAll)
        {
            Objects.MapMode = newShow ? EStarmapDoodadDisplayMode.All
                : EStarmapDoodadDisplayMode.OnlyPlanetStaticDoodad;
        }
        GUILayout.EndHorizontal();

        if (filter.Length > 0)
        {
            // Rewards and cooldown come from the first row's ProtoId for this kind.
            int proto = kindProto[filter];
            long cooldown = Objects.Cooldown(proto);
            // A negative cooldown means once only, zero means no cooldown, and a positive value is
            // formatted as game time.
            string waits = cooldown < 0
                ? Localizer.Localize("once only", "仅一次")
                : cooldown == 0 ? Localizer.Localize("no cooldown", "无冷却") : Localizer.Localize($"again after {Objects.GameTime(cooldown)}", $"{Objects.GameTime(cooldown)} 后可再次收集");
            string line = Localizer.Localize($"Each collection gives: {Objects.Gives(proto)} ({waits}).",
                $"每次收集获得：{Objects.Gives(proto)}（{waits}）。");
            GUILayout.Label(line, dim);
        }

        GUILayout.BeginHorizontal();
        // Blank 64-unit cell that lines the headings up with the 60-wide button column.
        GUILayout.Label("", GUILayout.Width(64f));
        GUILayout.Label(Localizer.Localize("Object", "物体"), columnHeader, GUILayout.Width(200f));
        GUILayout.Label(Localizer.Localize("State", "状态"), columnHeader, GUILayout.Width(100f));
        GUILayout.Label(Localizer.Localize("Distance", "距离"), columnHeader, GUILayout.Width(90f));
        GUILayout.Label(Localizer.Localize("Near star", "附近恒星"), columnHeader, GUILayout.Width(250f));
        GUILayout.Label(Localizer.Localize("Collect", "收集"), columnHeader, GUILayout.ExpandWidth(true));
        GUILayout.EndHorizontal();

        scroll = GUILayout.BeginScrollView(scroll, false, false, GUIStyle.none, GUI.skin.verticalScrollbar,
            GUILayout.ExpandHeight(true));
        int shown = 0;
        int matching = 0;
        // Rows keep their survey order, so the footer's nearest-first wording holds only if Survey
        // returns rows by distance.
        foreach (Objects.Row r in all)
        {
            if (filter.Length > 0 && r.Kind != filter)
            {
                continue;
            }
            if (status == 1 && r.Found)
            {
                continue;
            }
            if (status == 2 && !r.Found)
            {
                continue;
            }
            // Ready to collect keeps only rows whose CooldownTicks is exactly zero.
            if (status == 3 && r.CooldownTicks != 0)
            {
                continue;
            }
            matching++;
            if (shown >= MaxRows)
            {
                // continue rather than break, so matching counts every match; 350 matches draw 200
                // rows and the footer reports 200 of 350.
                continue;
            }
            shown++;

            GUILayout.BeginHorizontal();
            bool isTarget = r.ObjId == target;
            if (GUILayout.Button(isTarget ? Localizer.Localize("Target", "目标") : Localizer.Localize("Go", "前往"),
                isTarget ? GameSkin.SelectedButton : GUI.skin.button, GUILayout.Width(60f)))
            {
                // Clicking the current target clears it with 0; any other row becomes the target.
                Objects.Navigate(isTarget ? 0 : r.ObjId);
            }
            GUILayout.Label(r.Kind, GUILayout.Width(200f));
            GUILayout.Label(r.Found ? Localizer.Localize("found", "已发现") : r.Detected ? Localizer.Localize("detected", "已探测") : Localizer.Localize("not found", "未发现"),
                r.Found ? good : dim, GUILayout.Width(100f));
            GUILayout.Label(Objects.Distance(r.Dist), GUILayout.Width(90f));
            GUILayout.Label(Localizer.Localize($"{r.Star} ({Objects.Distance(r.StarDist)})", $"{r.Star}（{Objects.Distance(r.StarDist)}）"), dim, GUILayout.Width(250f));
            // If CanCollect, the row shows collect now; otherwise long.MaxValue shows collected,
            // zero or less shows ready, and anything else shows the remaining game time.
            string collectState = !r.CanCollect
                ? r.CooldownTicks == long.MaxValue
                    ? Localizer.Localize("collected", "已收集")
                    : r.CooldownTicks <= 0 ? Localizer.Localize("ready", "就绪") : Localizer.Localize($"in {Objects.GameTime(r.CooldownTicks)}", $"{Objects.GameTime(r.CooldownTicks)} 后")
                : Localizer.Localize("collect now", "现在可收集");
            GUILayout.Label(collectState, r.CanCollect || r.CooldownTicks == 0 ? good : dim,
                GUILayout.ExpandWidth(true));
            GUILayout.EndHorizontal();
        }
        if (matching == 0)
        {
            GUILayout.Label(Localizer.Localize("Nothing matches.", "没有符合条件的物体。"), dim);
        }
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        // matching exceeds shown only when MaxRows cut the list.
        string note = matching <= shown
            ? Localizer.Localize($"{matching} shown, nearest first. Collect within 500 m.", $"显示 {matching} 个，由近到远。在 500 米内收集。")
            : Localizer.Localize($"Showing the nearest {shown} of {matching}.", $"显示最近的 {shown} 个（共 {matching} 个）。");
        GUILayout.Label(note, dim);
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(Localizer.Localize("Close", "关闭"), GUILayout.Width(90f)))
        {
            // Same effect as closing through Toggle, which does nothing else on close.
            open = false;
        }
        GUILayout.EndHorizontal();
        Localizer.DrawNote();
        // Called last so the controls above receive clicks before the window treats them as a
        // drag.
        GUI.DragWindow();
    }
}
