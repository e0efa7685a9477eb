// Stand-in for Unity's engine: AnimationClip and RuntimeAnimatorController (a clip's length is 0 unless
// the scene table gives one).
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
