// Stand-in for Unity's Component, Behaviour and MonoBehaviour (messages are sent by PlayerLoop),
// the plain engine components the game uses (Canvas, Collider2D, AudioSource) and the two
// component attributes.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Awoken;
        internal bool m_Started;
        bool m_Enabled = true;

        /// <summary>
        /// Turning a woken behaviour on in an active object sends OnEnable.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (value && m_Awoken && gameObject.m_Live && gameObject.ActiveInHierarchy)
                {
                    PlayerLoop.Send(this, "OnEnable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// No sound device: playing does nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
