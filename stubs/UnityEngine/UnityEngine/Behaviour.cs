/*
 * Stand-in for Unity's Behaviour: a component that can be switched off; a switched-off behaviour
 * gets no Update and no pointer events.
 */
namespace UnityEngine
{
    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }
}
