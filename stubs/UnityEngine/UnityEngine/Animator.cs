/*
 * Stand-in for Unity's Animator: a component that only marks its object here.
 */
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
