// Stand-in for Unity's Transform, RectTransform and RectTransformUtility: a parent/children tree
// with local and world positions (world = parent's world + local; no rotation or scaling).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
        }

        public Vector3 position
        {
            get { return m_Parent is null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent is null ? value : value - m_Parent.position; }
        }

        /// <summary>
        /// Moving under an active parent activates the object (Awake, OnEnable) if it was not.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.ActiveInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            if (!wasActive)
            {
                PlayerLoop.Activate(gameObject);
            }
        }

        /// <summary>
        /// A child by name, inactive ones included; "a/b" goes down one level per part.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.m_Children.Find(child => child.name == part);
                if (current is null)
                {
                    return null;
                }
            }
            return current;
        }
    }

    public class RectTransform : Transform
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Screen and canvas units are the same here: the point relative to the rect's position.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
