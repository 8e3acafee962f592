/*
 * Stand-in for Unity's SerializeField attribute: a non-public field that is saved and set by the scene.
 */
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
