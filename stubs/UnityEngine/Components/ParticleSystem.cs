// Stand-in for Unity's engine: ParticleSystem (emits nothing).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play() { Play(true); }

        public void Play(bool withChildren) { }
    }
}
