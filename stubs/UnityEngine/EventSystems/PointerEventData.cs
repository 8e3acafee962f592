/*
 * Stand-in for Unity's PointerEventData: which mouse button the player used.
 */
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public InputButton button { get; set; }
    }
}
