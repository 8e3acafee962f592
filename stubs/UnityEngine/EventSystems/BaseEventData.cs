/*
 * Stand-in for Unity's BaseEventData.
 */
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
