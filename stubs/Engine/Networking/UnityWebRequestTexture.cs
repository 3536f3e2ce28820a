// Stands in for Unity's UnityWebRequestTexture and DownloadHandlerTexture: a plain GET whose body is decoded
// to a Texture2D (through SkiaSharp) when asked for.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => UnityWebRequest.Get(uri);
    }

    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(www.downloadHandler.data);
            return texture;
        }
    }
}
