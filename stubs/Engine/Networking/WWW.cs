// Stands in for Unity's legacy WWW: a UnityWebRequest GET started at once; a coroutine yielding it waits until done.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public override bool keepWaiting => !request.isDone;
        public Texture2D texture => DownloadHandlerTexture.GetContent(request);
        public void Dispose() => request.Dispose();
    }
}
