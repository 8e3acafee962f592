/*
 * Stand-in for Unity's Sprite: an image asset, known here by its file's name.
 */
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }
    }
}
