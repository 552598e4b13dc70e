// Stand-in for Unity's audio: clips, sources and listener keep their settings and play silently on unscaled time.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        // A silent clip of the given length (the stream flag changes nothing here).
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool playOnAwake { get; set; } = true;
        [field: SerializeField] public float spatialBlend { get; set; }
        [field: SerializeField] public float spread { get; set; }
        [field: SerializeField] public float dopplerLevel { get; set; } = 1f;
        [field: SerializeField] public AudioRolloffMode rolloffMode { get; set; }
        [field: SerializeField] public float minDistance { get; set; } = 1f;
        [field: SerializeField] public float maxDistance { get; set; } = 500f;
        [field: SerializeField] public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        [SerializeField] float m_Pitch = 1f;

        bool playing, paused;
        float pos, since; // playback position, and the unscaled time from which it advances (later while delayed)

        public float pitch { get { return m_Pitch; } set { Sync(); m_Pitch = value; } }

        // Folds the unscaled time gone by into the position; a clip that ran out stops, a looping one wraps.
        void Sync()
        {
            if (!playing || paused) return;
            float now = Time.realtimeSinceStartup;
            if (now > since) { pos += (now - since) * Mathf.Abs(m_Pitch); since = now; }
            if (clip == null || pos < clip.length) return;
            if (loop) pos = clip.length > 0f ? pos % clip.length : 0f;
            else { playing = false; pos = 0f; }
        }

        public bool isPlaying { get { Sync(); return playing && !paused && clip != null; } }

        public float time { get { Sync(); return pos; } set { Sync(); pos = value; } }

        public void Play() => PlayDelayed(0f);

        // Restarts a playing clip, resumes a paused one, else starts at `time`.
        public void PlayDelayed(float delay)
        {
            Sync();
            if (clip == null) return;
            if (playing && !paused) pos = 0f;
            playing = true; paused = false;
            since = Time.realtimeSinceStartup + delay;
        }

        public void Pause() { Sync(); paused = playing; }

        public void UnPause()
        {
            if (!paused) return;
            paused = false; since = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = paused = false; pos = 0f; }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }

        void OnDisable() => Stop();
    }
}
