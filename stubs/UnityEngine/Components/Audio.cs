// Stand-in for Unity's engine: AudioSource, AudioListener, AudioClip and the UnityEngine.Audio namespace
// (src imports it); nothing is heard.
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
        public bool loop { get; set; }

        public void Play() { }

        public void PlayOneShot(AudioClip clip) { }

        public void Stop() { }
    }

    public class AudioListener : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
}
