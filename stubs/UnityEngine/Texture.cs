/*
 * Stand-in for the engine's textures and fonts (UnityEngine). A texture keeps its pixels; a font
 * knows which characters it can draw (every one, unless the host names them), and a font from
 * the operating system can draw every character. Nothing is rendered.
 */
namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            pixels = new Color[width * height];
        }

        public static Texture2D whiteTexture { get; } = MakeWhite();

        static Texture2D MakeWhite()
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            for (var i = 0; i < t.pixels.Length; i++) t.pixels[i] = Color.white;
            return t;
        }

        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();

        /// <summary>Uploads the pixels to the graphics card; there is none here.</summary>
        public void Apply() { }
    }

    public class Font : Object
    {
        readonly string characters;

        /// <param name="characters">the characters it can draw; null for all.</param>
        public Font(string name, string characters = null)
        {
            this.name = name;
            this.characters = characters;
        }

        public string[] fontNames { get; private set; }

        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
            => new Font(fontnames[0]) { fontNames = fontnames };

        /// <summary>Builds the glyphs into the font's texture; there is none here.</summary>
        public void RequestCharactersInTexture(string characters) { }

        public bool HasCharacter(char c) => characters == null || characters.IndexOf(c) >= 0;
    }
}
