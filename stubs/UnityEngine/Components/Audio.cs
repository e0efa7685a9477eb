// Stand-in for Unity's engine: AudioSource, AudioListener, AudioClip and UnityEngine.Audio (nothing is heard).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        /// <summary>A clip of no length ends as it starts, so a source never stays playing.</summary>
        public bool isPlaying { get { return false; } }

        public void Play() { }

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop() { }
    }

    public class AudioListener : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Only its namespace is imported by the scripts.</summary>
    public class AudioMixer : Object
    {
    }
}
