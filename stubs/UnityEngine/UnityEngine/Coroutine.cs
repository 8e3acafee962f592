/*
 * Stand-in for Unity's Coroutine: a running iterator of a MonoBehaviour, stepped by Engine.
 */
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }
}
