/*
 * Stand-in for the Input System's PlayerInput: marks the object that gets the On{Action} messages
 * of the keys the player presses.
 */
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
    }
}
