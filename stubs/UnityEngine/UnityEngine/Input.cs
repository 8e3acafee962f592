/*
 * Stand-in for Unity's legacy Input: the mouse stands where the player last pointed.
 */
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }
}
