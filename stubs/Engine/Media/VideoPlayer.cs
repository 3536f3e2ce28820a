// Stands in for Unity's VideoPlayer (UnityEngine.Video). No video is decoded: it keeps its address and target
// and whether it was told to play.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;
        public RenderTexture targetTexture;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
