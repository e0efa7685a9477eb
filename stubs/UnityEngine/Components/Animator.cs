// Stand-in for Unity's engine: Animator (records the state played; nothing moves).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        int m_StateHash;

        public float speed { get; set; } = 1f;

        /// <summary>None unless the scene table gives one.</summary>
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>A stable hash of the name (FNV-1a), the same for Play(string) and Play(int).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_StateHash = stateNameHash;
        }

        public void SetBool(string name, bool value) { }

        /// <summary>Steps the animation; states have no length, so nothing moves.</summary>
        public void Update(float deltaTime) { }
    }
}
