/*
 * Stand-in for Unity's ScriptableObject: the base class of data assets.
 */
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
