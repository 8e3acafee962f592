/*
 * Stand-in for Unity UI's LayoutRebuilder: nothing lays the UI out here, so there is nothing to rebuild.
 */
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
