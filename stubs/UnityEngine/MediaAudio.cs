// Stands in for part of the Unity engine: audio sources and clips. Data holders: a clip keeps its
// length, a source keeps its settings and play state against the frame clock; no sound is made.
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip { samples = lengthSamples, frequency = frequency };
            c.name = name;
            return c;
        }

        // For the host (WWW.GetAudioClip): a PCM WAV file gives its format and length;
        // other files (compressed audio is not decoded) give an empty clip of that name.
        internal static AudioClip FromFile(string name, byte[] file)
        {
            int channels = 1, frequency = 44100, bits = 16, pos = 12;
            if (file == null || file.Length < 12 || System.Text.Encoding.ASCII.GetString(file, 0, 4) != "RIFF")
                return Create(name, 0, channels, frequency, false);
            while (pos + 8 <= file.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(file, pos, 4);
                int size = System.BitConverter.ToInt32(file, pos + 4);
                if (id == "fmt ")
                {
                    channels = System.BitConverter.ToInt16(file, pos + 10);
                    frequency = System.BitConverter.ToInt32(file, pos + 12);
                    bits = System.BitConverter.ToInt16(file, pos + 22);
                }
                else if (id == "data")
                {
                    size = System.Math.Min(size, file.Length - pos - 8);
                    return Create(name, size / (channels * bits / 8), channels, frequency, false);
                }
                pos += 8 + size + (size & 1);
            }
            return Create(name, 0, channels, frequency, false);
        }
    }

    public partial class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_Start;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        float elapsed { get { return (Time.realtimeSinceStartup - m_Start) * System.Math.Abs(pitch); } }

        // Playing from Play until Stop, or until a clip of known length has run out when not looping.
        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || clip.length <= 0f || elapsed < clip.length); }
        }

        public void Play()
        {
            m_Playing = clip != null;
            m_Start = Time.realtimeSinceStartup;
        }

        public void Stop() { m_Playing = false; }
    }
}
