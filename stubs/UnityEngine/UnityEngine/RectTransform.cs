/*
 * Stand-in for Unity's RectTransform: every transform here is one; anchoredPosition is kept as
 * set, since nothing lays the UI out.
 */
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }
}
