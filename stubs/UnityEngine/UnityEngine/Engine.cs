/*
 * Stand-in for the Unity engine's own loop: the live objects, the life cycle (Awake, OnEnable,
 * Start, Update, OnDisable, OnDestroy), frames of a fixed time step, coroutines, tweens,
 * Instantiate and Destroy, and the event system's delivery of pointer events. UnityPlayer drives it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Each frame moves game time on by a fixed 0.02 seconds, unlike Unity, where a frame's
        /// length follows real time. So here a WaitForSeconds(1) or a one-second tween always takes
        /// 50 frames.
        /// </summary>
        private const float TimeStep = 0.02f;
        private const int MaxFramesPerRun = 100000;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Tween> tweens = new List<Tween>();
        private static readonly List<GameObject> pendingDestroys = new List<GameObject>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        private static int frame;
        private static float time;

        internal static void Register(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        // A new start of the player: every object outside the given root is gone, as when the
        // program is started anew, and PlayerPrefs are read again.
        internal static void Restart(GameObject root)
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (!ReferenceEquals(gameObject.transform.root, root.transform))
                {
                    MarkDestroyed(gameObject);
                }
            }
            pendingStarts.Clear();
            coroutines.Clear();
            tweens.Clear();
            pendingDestroys.Clear();
            frame = 0;
            time = 0;
            PlayerPrefs.Reload();
        }

        internal static void SetActive(GameObject gameObject, bool value)
        {
            if (gameObject.activeSelfValue == value)
            {
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            gameObject.activeSelfValue = value;
            OnHierarchyChanged(gameObject, wasActive);
        }

        internal static void SetParent(Transform transform, Transform newParent, bool worldPositionStays)
        {
            bool wasActive = transform.gameObject.activeInHierarchy;
            Vector3 position = transform.position;
            transform.parent?.children.Remove(transform);
            transform.parent = newParent;
            newParent?.children.Add(transform);
            if (worldPositionStays)
            {
                transform.position = position;
            }
            OnHierarchyChanged(transform.gameObject, wasActive);
        }

        private static void OnHierarchyChanged(GameObject gameObject, bool wasActive)
        {
            if (!wasActive && gameObject.activeInHierarchy)
            {
                Activate(gameObject);
            }
            else if (wasActive && !gameObject.activeInHierarchy)
            {
                Deactivate(gameObject);
            }
        }

        private static void Activate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && gameObject.activeInHierarchy)
                {
                    Enable(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                pendingStarts.Add(behaviour);
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.onEnableCalled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.onEnableCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        private static void Deactivate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.onEnableCalled)
                {
                    behaviour.onEnableCalled = false;
                    Call(behaviour, "OnDisable");
                }
            }
            foreach (Coroutine coroutine in coroutines)
            {
                if (ReferenceEquals(coroutine.owner.gameObject, gameObject))
                {
                    coroutine.done = true;
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject ?? (obj as Component)?.gameObject;
            if (gameObject != null && !pendingDestroys.Contains(gameObject))
            {
                pendingDestroys.Add(gameObject);
            }
        }

        private static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }
            if (gameObject.activeInHierarchy)
            {
                Deactivate(gameObject);
            }
            CallOnDestroy(gameObject);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            gameObject.transform.parent = null;
            MarkDestroyed(gameObject);
        }

        private static void CallOnDestroy(GameObject gameObject)
        {
            foreach (Component component in gameObject.components)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    Call(behaviour, "OnDestroy");
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                CallOnDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in gameObject.transform)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in objects)
            {
                if (gameObject.activeInHierarchy && gameObject.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return null;
        }

        // Clones the original's whole tree with every component; references that lay inside the
        // original tree (fields and lists of them) point at the clones. Listeners added at run
        // time are not copied, as in Unity.
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, clones);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in clones)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, (Component)pair.Value, clones);
                }
            }
            SetParent(clone.transform, parent, false);
            return (T)clones[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> clones)
        {
            GameObject clone = new GameObject(source.name);
            clone.activeSelfValue = source.activeSelfValue;
            clones[source] = clone;
            clones[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            ((RectTransform)clone.transform).anchoredPosition = ((RectTransform)source.transform).anchoredPosition;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone.Attach(copy);
                    clones[component] = copy;
                }
            }
            foreach (Transform child in source.transform)
            {
                GameObject childClone = CloneTree(child.gameObject, clones);
                childClone.transform.parent = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> clones)
        {
            // The walk stops at MonoBehaviour, Behaviour and Component, so the fields they
            // declare, enabled among them, are not copied. A clone is therefore always enabled,
            // unlike Unity, which copies a disabled component as disabled.
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones too, unlike
                // Unity, which copies only serialized fields.
                foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // UnityEvent fields are skipped whole, so a cloned Button keeps the empty
                    // event its own initializer made. Unity, by contrast, copies a serialized
                    // event's persistent listeners.
                    if (!typeof(Delegate).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(UnityEvent))
                    {
                        field.SetValue(target, CloneValue(field.GetValue(source), clones));
                    }
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> clones)
        {
            if (value is Object obj)
            {
                return clones.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            // Only lists are copied here. An array, or an object of a plain class, is shared with
            // the original and its Object references are not remapped, unlike Unity, which copies
            // serialized arrays and serializable classes.
            if (value is IList list && !(value is Array))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, clones));
                }
                return copy;
            }
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.gameObject.name}' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { routine = routine, owner = owner };
            Step(coroutine);
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            bool more = false;
            Guard(() => more = coroutine.routine.MoveNext());
            if (!more)
            {
                coroutine.done = true;
                return;
            }
            coroutine.resumeFrame = frame + 1;
            // Any yielded value other than WaitForSeconds, a yielded Coroutine included, resumes
            // the routine on the next frame. In Unity, yielding a Coroutine waits until that
            // coroutine has finished.
            coroutine.resumeTime = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        internal static Tween AddTween(float duration, Action apply)
        {
            Tween tween = new Tween(duration, apply);
            tweens.Add(tween);
            return tween;
        }

        internal static bool IsRunning()
        {
            foreach (MonoBehaviour behaviour in pendingStarts)
            {
                if (CanStart(behaviour))
                {
                    return true;
                }
            }
            return coroutines.Count > 0 || tweens.Count > 0 || pendingDestroys.Count > 0;
        }

        // Runs frames until no coroutine or tween is running and nothing waits for Start or
        // Destroy; always at least one.
        internal static void RunUntilIdle()
        {
            int frames = 0;
            do
            {
                RunFrame();
            }
            while (IsRunning() && ++frames < MaxFramesPerRun);
        }

        private static void RunFrame()
        {
            frame++;
            time += TimeStep;
            foreach (MonoBehaviour behaviour in pendingStarts.ToArray())
            {
                if (CanStart(behaviour))
                {
                    pendingStarts.Remove(behaviour);
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (GameObject gameObject in objects.ToArray())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.started && behaviour.enabled && !behaviour.destroyed && gameObject.activeInHierarchy)
                    {
                        Call(behaviour, "Update");
                    }
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && frame >= coroutine.resumeFrame && time >= coroutine.resumeTime - 0.0001f)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Advance(TimeStep))
                {
                    tweens.Remove(tween);
                }
            }
            foreach (GameObject gameObject in pendingDestroys.ToArray())
            {
                DestroyNow(gameObject);
            }
            pendingDestroys.Clear();
        }

        private static bool CanStart(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            if (messages.TryGetValue((type, name, parameters), out MethodInfo method))
            {
                return method;
            }
            for (Type declaring = type; method == null && declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
            {
                foreach (MethodInfo candidate in declaring.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length == parameters)
                    {
                        method = candidate;
                        break;
                    }
                }
            }
            messages[(type, name, parameters)] = method;
            return method;
        }

        private static void Call(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), name, 0);
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, null));
            }
        }

        // Invokes the named method, private too, on each component of the object that has it;
        // false when none has.
        internal static bool SendMessage(GameObject gameObject, string name, object value)
        {
            bool received = false;
            foreach (Component component in gameObject.components.ToArray())
            {
                MethodInfo method = component is MonoBehaviour ? FindMessage(component.GetType(), name, 1) : null;
                if (method != null)
                {
                    received = true;
                    Guard(() => method.Invoke(component, new[] { value }));
                }
            }
            return received;
        }

        // As Unity's player does, an exception in a script is logged and the game goes on.
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Exception inner = exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception;
                Debug.LogError(inner);
            }
        }

        // The nearest object, the given one first and then its parents, with an enabled component
        // that handles T; null when none has.
        internal static GameObject HandlerOf<T>(GameObject gameObject)
        {
            for (Transform transform = gameObject.transform; transform != null; transform = transform.parent)
            {
                foreach (Component component in transform.gameObject.components)
                {
                    if (component is T && (!(component is Behaviour behaviour) || behaviour.enabled))
                    {
                        return transform.gameObject;
                    }
                }
            }
            return null;
        }

        // Delivers an event as Unity's ExecuteEvents.ExecuteHierarchy does: to every handler on
        // the nearest object that handles it; returns that object.
        internal static GameObject Send<T>(GameObject gameObject, Action<T> handle)
        {
            GameObject handler = HandlerOf<T>(gameObject);
            if (handler != null && handler.activeInHierarchy)
            {
                foreach (Component component in handler.components.ToArray())
                {
                    if (component is T target)
                    {
                        Guard(() => handle(target));
                    }
                }
            }
            return handler;
        }
    }
}
