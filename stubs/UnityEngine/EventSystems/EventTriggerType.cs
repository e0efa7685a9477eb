// Stand-in for Unity's engine: UnityEngine.EventSystems.EventTriggerType.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerClick = 4
    }
}
