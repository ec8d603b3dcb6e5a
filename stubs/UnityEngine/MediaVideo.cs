// Stands in for part of the Unity engine: the video player. Data holder only:
// url, play state and settings read back as set; no video is decoded.
namespace UnityEngine.Video
{
    public partial class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
