/*
 * Stand-in for Unity's Collider2D: a component that only marks its object here.
 */
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
