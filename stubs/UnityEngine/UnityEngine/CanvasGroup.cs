/*
 * Stand-in for Unity's CanvasGroup: the alpha of a window, set by its fade tween.
 */
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
