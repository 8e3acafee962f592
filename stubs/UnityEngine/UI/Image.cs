/*
 * Stand-in for Unity UI's Image: the sprite it shows; the player prints the sprite's name.
 */
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }

        public bool preserveAspect { get; set; }
    }
}
