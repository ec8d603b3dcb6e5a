// Stands in for part of the Unity engine: the video player and video clips. Data holders only:
// source, play state and settings read back as set; no video is decoded.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public partial class VideoClip : Object
    {
        public string originalPath { get; set; }
        public double length { get; set; }
        public ulong frameCount { get; set; }
        public double frameRate { get; set; }
    }

    public partial class VideoPlayer : Behaviour
    {
        string m_Url;
        VideoClip m_Clip;

        public VideoSource source { get; set; }
        public string url { get { return m_Url; } set { m_Url = value; source = VideoSource.Url; } }
        public VideoClip clip { get { return m_Clip; } set { m_Clip = value; source = VideoSource.VideoClip; } }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public double time { get; set; }
        public long frame { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isPrepared { get; private set; }

        public void Prepare() { isPrepared = true; }
        public void Play() { isPrepared = true; isPlaying = true; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }

        // Stopping goes back to the start.
        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
            time = 0;
            frame = 0;
        }
    }
}
