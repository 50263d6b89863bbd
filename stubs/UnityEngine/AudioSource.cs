// Stand-in for UnityEngine (the Unity engine, not rebuilt): AudioSource; plays nothing, keeps time by Time.time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        bool playing;
        float startTime;

        // Seconds played since Play (pitch speeds the clip up).
        float Played { get { return (Time.time - startTime) * pitch; } }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Played < clip.length); }
        }

        // Playback position in the clip, 0 when not playing.
        public float time
        {
            get
            {
                if (!isPlaying) return 0f;
                float t = Played;
                return loop && clip.length > 0f ? t % clip.length : t;
            }
        }

        public void Play()
        {
            playing = clip != null;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
    }
}
