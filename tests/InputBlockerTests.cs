/*
 * Input blocking: an invisible image on the game interface's root canvas covers the open window,
 * hides when it closes, and is built again after the game destroys it.
 */
using FlotsamForager.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace FlotsamForager.Tests
{
    public class InputBlockerTests : Game
    {
        [Fact]
        public void Blocker_covers_the_scaled_window_hides_when_it_closes_and_is_rebuilt_once_destroyed()
        {
            Scale.Value = 2f;
            Hotkey();
            Program.Frame();
            var canvas = UIRoot.instance.uiGame.GetComponentInParent<Canvas>();
            var image = Assert.Single(canvas.GetComponentsInChildren<Image>(true));
            var rt = (RectTransform)image.transform;
            Assert.Same(canvas.transform, rt.parent);
            Assert.True(image.gameObject.activeSelf);
            Assert.True(image.raycastTarget);
            Assert.Equal(0f, image.color.a);
            // The window in screen pixels, placed by its centre from the canvas's centre, y up.
            var r = FinderWindow.ActiveRects()[0];
            Assert.Equal(new Vector2(r.width * 2, r.height * 2), rt.sizeDelta);
            Assert.Equal(new Vector3((r.x + r.width / 2) * 2 - 960, 540 - (r.y + r.height / 2) * 2, 0), rt.localPosition);

            Hotkey();
            Program.Frame();
            Assert.False(image.gameObject.activeSelf);

            Hotkey();
            Object.Destroy(image.gameObject);
            Program.Frame();
            Program.Frame();
            var again = Assert.Single(canvas.GetComponentsInChildren<Image>(true));
            Assert.NotSame(image, again);
            Assert.True(again.gameObject.activeSelf);
        }
    }
}
