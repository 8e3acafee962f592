/*
 * Stand-in for Unity's Transform: the hierarchy (parent, children in order, root) and a position
 * that adds up the parents' positions; there is no rotation and no layout.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;

        public Transform parent { get; internal set; }

        public Transform root => parent is null ? this : parent.root;

        public int childCount => children.Count;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent is null ? value : value - parent.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Engine.SetParent(this, newParent, worldPositionStays);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
