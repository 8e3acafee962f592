/*
 * Stand-in for the Input System's InputValue: the value an action sends with its message.
 */
namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        internal InputValue(bool isPressed)
        {
            this.isPressed = isPressed;
        }

        public bool isPressed { get; }
    }
}
