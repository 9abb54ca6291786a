// Stand-in for Unity's GameObject: components, activation, lookup by name and SendMessage.
// Only live objects (made with new or by Instantiate) are in the world; prefab assets are not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal readonly bool m_Live;
        internal bool m_ActiveSelf = true;
        internal PrefabNode m_Prefab;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            m_Live = live;
            transform = new RectTransform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            if (live)
            {
                PlayerLoop.m_Objects.Add(this);
            }
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        internal bool ActiveInHierarchy
        {
            get
            {
                Transform parent = transform.m_Parent;
                return m_ActiveSelf && (parent is null || parent.gameObject.ActiveInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasActive = ActiveInHierarchy;
            m_ActiveSelf = value;
            if (!wasActive)
            {
                PlayerLoop.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Awake and OnEnable come at once on an object active in the world, except while the
        /// prefab loader builds a tree (it wakes the whole tree when done).
        /// </summary>
        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (m_Live && component is Behaviour behaviour)
            {
                PlayerLoop.m_Behaviours.Add(behaviour);
                if (!PrefabLoader.Building && ActiveInHierarchy)
                {
                    PlayerLoop.Wake(behaviour);
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        internal Component GetComponent(Type type)
        {
            return m_Components.Find(type.IsInstanceOfType);
        }

        /// <summary>
        /// The components of active objects, this one included, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!ActiveInHierarchy)
            {
                return;
            }
            foreach (Component component in m_Components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in transform.m_Children)
            {
                child.gameObject.Collect(found);
            }
        }

        /// <summary>
        /// The first live object with that name that is active in the world.
        /// </summary>
        public static GameObject Find(string name)
        {
            return PlayerLoop.m_Objects.Find(go => !go.m_Destroyed && go.name == name && go.ActiveInHierarchy);
        }

        /// <summary>
        /// Calls the method on every script of this object that has it, with the value when the
        /// method takes one parameter.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component component in m_Components.ToArray())
            {
                received |= PlayerLoop.FindMessage(component.GetType(), methodName, 1) != null
                    ? PlayerLoop.Send(component, methodName, value)
                    : PlayerLoop.Send(component, methodName);
            }
            if (!received)
            {
                Debug.LogWarning("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
