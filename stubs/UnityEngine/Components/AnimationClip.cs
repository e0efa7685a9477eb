// Stand-in for Unity's engine: AnimationClip and RuntimeAnimatorController (clips have length 0).
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
