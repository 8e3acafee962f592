/*
 * Stand-in for Unity's CreateAssetMenu attribute: an editor menu entry, with no effect here.
 */
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }

        public string menuName { get; set; }
    }
}
