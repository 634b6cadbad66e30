/*
 * Keeps one invisible, raycast-targeted uGui image on the game's root canvas for each dashboard
 * region, so clicks inside a dashboard window hit that image instead of the game UI beneath. Sync
 * takes the current rects, reuses images by index, creates any missing ones and hides the spares;
 * HideAll hides every one. The canvas is found lazily and forgotten once an image turns out to be
 * destroyed, so the next Sync searches again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FlotsamForager
{
    /// <summary>
    /// IMGUI paints over the game's uGui canvases but doesn't stop clicks from reaching them.
    /// So every dashboard GUI region also gets a transparent, raycast-targeted uGui image at the
    /// same rect, and clicks go where the dashboard is.
    /// </summary>
    public static class InputBlocker
    {
        /// <summary>
        /// The root canvas of the game's UI; null until found, and reset when a blocker is found
        /// destroyed.
        /// </summary>
        private static Canvas canvas;
        private static readonly List<RectTransform> blockers = new List<RectTransform>();

        /// <param name="guiRects">the live GUI-space regions; <paramref name="scale"/> maps them to screen.</param>
        public static void Sync(IList<Rect> guiRects, float scale)
        {
            if (!EnsureCanvas()) return;
            for (var i = 0; i < guiRects.Count; i++)
            {
                // Blocker i serves rect i on every call; only rects past the end of the existing
                // list create new images.
                var rt = i < blockers.Count ? blockers[i] : Create();
                // A destroyed Unity object compares equal to null, so one dead blocker drops the
                // whole list and the cached canvas.
                if (rt == null) { blockers.Clear(); canvas = null; return; } // game tore the canvas down
                Place(rt, guiRects[i], scale);
            }
            for (var i = guiRects.Count; i < blockers.Count; i++) // spare ones from the last frame
                if (blockers[i] != null && blockers[i].gameObject.activeSelf) blockers[i].gameObject.SetActive(false);
        }

        /// <summary>No dashboard is open: stop blocking the game.</summary>
        public static void HideAll()
        {
            foreach (var rt in blockers)
                if (rt != null && rt.gameObject.activeSelf) rt.gameObject.SetActive(false);
        }

        private static bool EnsureCanvas()
        {
            if (canvas != null) return true;
            blockers.Clear();
            var ui = UIRoot.instance != null ? UIRoot.instance.uiGame : null;
            var c = ui != null ? ui.GetComponentInParent<Canvas>() : null;
            // rootCanvas, so the blockers sit on the top-level canvas rather than a nested one.
            canvas = c != null ? c.rootCanvas : null;
            return canvas != null;
        }

        private static RectTransform Create()
        {
            var go = new GameObject("dashboard-alarm-input-blocker", typeof(RectTransform), typeof(Image));
            var rt = (RectTransform)go.transform;
            rt.SetParent(canvas.transform, false);
            // With anchors and pivot at the centre, localPosition sets the image's centre and
            // sizeDelta its full size.
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.pivot = new Vector2(0.5f, 0.5f);
            var img = go.GetComponent<Image>();
            img.color = new Color(0f, 0f, 0f, 0f); // invisible, but the graphic raycaster hit-tests it
            img.raycastTarget = true;
            blockers.Add(rt);
            return rt;
        }

        private static void Place(RectTransform rt, Rect gui, float scale)
        {
            if (!rt.gameObject.activeSelf) rt.gameObject.SetActive(true);
            rt.SetAsLastSibling(); // on top of the canvas's other children
            // GUI y is top-down, the rect is placed by its centre, and an overlay canvas converts
            // points without a camera.
            var min = new Vector2(gui.xMin * scale, Screen.height - gui.yMax * scale);
            var max = new Vector2(gui.xMax * scale, Screen.height - gui.yMin * scale);
            var parent = (RectTransform)canvas.transform;
            var cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, min, cam, out var lo);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, max, cam, out var hi);
            // Centre and size come from the two corners in parent space; Abs keeps the size
            // positive whichever way the canvas axes run.
            rt.localPosition = new Vector3((lo.x + hi.x) / 2f, (lo.y + hi.y) / 2f, 0f);
            rt.sizeDelta = new Vector2(Mathf.Abs(hi.x - lo.x), Mathf.Abs(hi.y - lo.y));
        }
    }
}
