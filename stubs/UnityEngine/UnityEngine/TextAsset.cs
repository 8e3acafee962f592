/*
 * Stand-in for Unity's TextAsset: a text file's contents.
 */
namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }

        public string text { get; }
    }
}
