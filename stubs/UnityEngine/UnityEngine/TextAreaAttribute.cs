/*
 * Stand-in for Unity's TextArea attribute: an inspector text box, with no effect here.
 */
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }
}
