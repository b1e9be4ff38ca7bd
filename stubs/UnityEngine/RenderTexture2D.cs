// Stand-in for Unity's Texture, Texture2D, Graphics.CopyTexture and Sprite (UnityEngine): plain, a texture is a pixel array.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        internal int w = 1, h = 1;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        Color[] pixels = new Color[1];
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        internal Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = width; h = height; this.format = format; pixels = new Color[width * height];
        }

        // Coordinates outside the texture repeat, as with Unity's default wrap mode.
        int Index(int x, int y) { return (((y % h) + h) % h) * w + (((x % w) + w) % w); }
        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
        /// <summary>
        /// Does nothing here, as nothing is drawn; Unity's Apply uploads the changed pixels to the
        /// GPU.
        /// </summary>
        public void Apply() { }

        internal static void Copy(Texture2D src, Texture2D dst)
        {
            Array.Copy(src.pixels, dst.pixels, src.pixels.Length);
        }
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst) { Texture2D.Copy((Texture2D)src, (Texture2D)dst); }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
    }
}
