// Stand-in for Unity's engine: UnityEngine.CanvasGroup.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}
