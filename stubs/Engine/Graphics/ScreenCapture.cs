// Stands in for Unity's ScreenCapture. Nothing is rendered here: the screen is the picture named by env UNITY_SCREEN
// (the remote camera's picture), scaled to Screen.width x Screen.height, or black when unset.
using System;
using System.IO;
using SkiaSharp;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, ScreenTexture().EncodeToPNG());

        internal static Texture2D ScreenTexture()
        {
            var screen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            string file = Environment.GetEnvironmentVariable("UNITY_SCREEN");
            if (string.IsNullOrEmpty(file)) return screen;
            using SKBitmap picture = Texture2D.Decode(File.ReadAllBytes(file));
            using SKBitmap scaled = picture.Resize(new SKImageInfo(Screen.width, Screen.height, SKColorType.Rgba8888, SKAlphaType.Unpremul),
                new SKSamplingOptions(SKFilterMode.Linear));
            screen.Load(scaled);
            return screen;
        }
    }
}
