/*
 * Stand-in for the engine's uGUI components (UnityEngine.UI): an image that can catch clicks and
 * a text with its font, plain holders with no rendering.
 */
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Component
    {
        public Font font;
    }
}
