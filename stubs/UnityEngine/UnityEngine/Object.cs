/*
 * Stand-in for Unity's UnityEngine.Object: a name, a unique instance id, and Unity's null rule:
 * a destroyed object compares equal to null.
 */
namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;

        private readonly int instanceId = ++lastInstanceId;

        internal bool destroyed;

        public string name { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.FindObjectOfType<T>();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Only one scene is ever loaded here, so every object already outlives the loads.
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        private static bool IsNull(Object obj)
        {
            return obj is null || obj.destroyed;
        }
    }
}
