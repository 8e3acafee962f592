/*
 * Stand-in for TextMeshPro's TextMeshProUGUI: a UI text; the player prints it.
 */
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f);

        public FontStyles fontStyle { get; set; }
    }
}
