/*
 * Stand-in for Unity's MonoBehaviour: the script base class. Its message methods (Awake, OnEnable,
 * Start, Update, OnDisable, OnDestroy) are found by reflection and called by Engine.
 */
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }
    }
}
