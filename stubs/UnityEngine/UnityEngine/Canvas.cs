/*
 * Stand-in for Unity's Canvas: a component that only marks its object here.
 */
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
