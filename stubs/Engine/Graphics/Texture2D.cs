// Stands in for Unity's Texture, Texture2D, RenderTexture, TextureFormat and FilterMode. A Texture2D keeps real
// pixels (RGBA bytes, bottom row first as in Unity) and decodes/encodes images through SkiaSharp.
using System;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    /// <summary>
    /// This stub has only Bilinear, with the value 0; in Unity, Point is 0 and Bilinear is 1.
    /// </summary>
    public enum FilterMode { Bilinear }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
    }

    // Nothing is rendered into it.
    public class RenderTexture : Texture { }

    public class Texture2D : Texture
    {
        internal byte[] pixels;
        TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored in this stub, so no mipmaps are kept, unlike in Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new byte[width * height * 4];
        }

        int BytesPerPixel => format == TextureFormat.RGB24 ? 3 : 4;

        public void SetPixel(int x, int y, Color color)
        {
            int i = (y * width + x) * 4;
            pixels[i] = ToByte(color.r);
            pixels[i + 1] = ToByte(color.g);
            pixels[i + 2] = ToByte(color.b);
            pixels[i + 3] = ToByte(color.a);
        }

        static byte ToByte(float value) => (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255);

        // Uploads to the graphics card in Unity; the pixels here are already the texture's.
        public void Apply() { }

        // Copies the source rectangle of the screen (y from the bottom) to (destX, destY) of this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture2D screen = ScreenCapture.ScreenTexture();
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int fromX = (int)source.x + x, fromY = (int)source.y + y, toX = destX + x, toY = destY + y;
                    if (fromX < 0 || fromY < 0 || fromX >= screen.width || fromY >= screen.height
                        || toX < 0 || toY < 0 || toX >= width || toY >= height) continue;
                    Array.Copy(screen.pixels, (fromY * screen.width + fromX) * 4, pixels, (toY * width + toX) * 4, 4);
                }
            }
        }

        public byte[] GetRawTextureData()
        {
            int size = BytesPerPixel;
            var data = new byte[width * height * size];
            for (int i = 0; i < width * height; i++) Array.Copy(pixels, i * 4, data, i * size, size);
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            int size = BytesPerPixel;
            for (int i = 0; i < width * height; i++) Array.Copy(data, i * size, pixels, i * 4, size);
        }

        public byte[] EncodeToPNG()
        {
            var info = new SKImageInfo(width, height, SKColorType.Rgba8888,
                format == TextureFormat.RGB24 ? SKAlphaType.Opaque : SKAlphaType.Unpremul);
            using var bitmap = new SKBitmap(info);
            IntPtr address = bitmap.GetPixels();
            for (int y = 0; y < height; y++)
                Marshal.Copy(pixels, y * width * 4, address + (height - 1 - y) * bitmap.RowBytes, width * 4);
            using SKData png = bitmap.Encode(SKEncodedImageFormat.Png, 100);
            return png.ToArray();
        }

        // Replaces size and pixels with the decoded PNG/JPG; false (texture unchanged) when it is no image.
        public bool LoadImage(byte[] data)
        {
            using SKBitmap bitmap = Decode(data);
            if (bitmap == null) return false;
            Load(bitmap);
            // Every loaded image becomes RGBA32 here, while Unity loads a JPG as RGB24 and a PNG
            // with alpha.
            format = TextureFormat.RGBA32;
            return true;
        }

        internal static SKBitmap Decode(byte[] data)
        {
            using SKCodec codec = data == null ? null : SKCodec.Create(new SKMemoryStream(data));
            if (codec == null) return null;
            return SKBitmap.Decode(codec, new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul));
        }

        internal void Load(SKBitmap bitmap)
        {
            width = bitmap.Width;
            height = bitmap.Height;
            pixels = new byte[width * height * 4];
            IntPtr address = bitmap.GetPixels();
            for (int y = 0; y < height; y++)
                Marshal.Copy(address + (height - 1 - y) * bitmap.RowBytes, pixels, y * width * 4, width * 4);
        }
    }
}
