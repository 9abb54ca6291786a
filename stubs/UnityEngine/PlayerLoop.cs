// Stand-in for Unity's player loop. This is the host's part, stand-in only: the world of live
// objects, the messages sent to scripts by reflection (Awake, OnEnable, Start, Update,
// OnRenderImage, OnDestroy, SendMessage), the deferred Destroys, and Frame/Reset for the host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> m_Objects = new List<GameObject>();
        internal static readonly List<Behaviour> m_Behaviours = new List<Behaviour>();
        static readonly List<Object> m_DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> m_Messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// One frame: the Destroys queued between frames, deltaTime, Start, Update, OnRenderImage
        /// of the behaviours on enabled cameras, the Destroys queued in the frame, key-ups cleared.
        /// </summary>
        public static void Frame(float seconds)
        {
            RunDestroys();
            Time.deltaTime = seconds * Time.timeScale;
            bool started = true;
            while (started)
            {
                // Again while any Start made new scripts, so those start in this frame too.
                started = false;
                foreach (Behaviour behaviour in m_Behaviours.ToArray())
                {
                    if (!behaviour.m_Started && behaviour.m_Awoken && IsRunning(behaviour))
                    {
                        behaviour.m_Started = true;
                        started = true;
                        Send(behaviour, "Start");
                    }
                }
            }
            foreach (Behaviour behaviour in m_Behaviours.ToArray())
            {
                if (behaviour.m_Started && IsRunning(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Behaviour camera in m_Behaviours.ToArray())
            {
                if (camera is Camera && IsRunning(camera))
                {
                    foreach (Component component in camera.gameObject.m_Components.ToArray())
                    {
                        if (component is MonoBehaviour script && IsRunning(script) && FindMessage(script.GetType(), "OnRenderImage", 2) != null)
                        {
                            Send(script, "OnRenderImage", new RenderTexture(1920, 1080), new RenderTexture(1920, 1080));
                        }
                    }
                }
            }
            RunDestroys();
            Input.ClearKeys();
        }

        /// <summary>
        /// A new empty world: every live object goes at once (no messages), tweens are dropped and
        /// the host-settable state is back to its start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in m_Objects)
            {
                MarkDestroyed(go);
            }
            m_Objects.Clear();
            m_Behaviours.Clear();
            m_DestroyQueue.Clear();
            DG.Tweening.DOTween.Clear();
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            Input.ClearKeys();
            Input.mousePosition = Vector3.zero;
            Application.QuitCalled = false;
            AndroidJavaObject.Fail = false;
            AndroidJavaObject.Calls.Clear();
            Graphics.Blits.Clear();
            Handheld.VibrateCount = 0;
        }

        internal static bool IsRunning(Behaviour behaviour)
        {
            return !behaviour.m_Destroyed && behaviour.enabled && behaviour.gameObject.ActiveInHierarchy;
        }

        /// <summary>
        /// The object has just become active in the world: Awake (the first time) and OnEnable
        /// for the behaviours of it and its active children.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            if (!go.m_Live || PrefabLoader.Building || !go.ActiveInHierarchy)
            {
                return;
            }
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    Wake(behaviour);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Wake(Behaviour behaviour)
        {
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake");
            }
            if (IsRunning(behaviour))
            {
                Send(behaviour, "OnEnable");
            }
        }

        /// <summary>
        /// The method of that name and parameter count, found on the script's type or a base
        /// type, private ones included.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            if (m_Messages.TryGetValue((type, name, parameters), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == parameters && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
            }
            m_Messages[(type, name, parameters)] = found;
            return found;
        }

        /// <summary>
        /// Sends a message if the component has it; as in Unity, an exception is logged and the
        /// frame goes on.
        /// </summary>
        internal static bool Send(Component component, string name, params object[] args)
        {
            MethodInfo method = FindMessage(component.GetType(), name, args.Length);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal static void QueueDestroy(Object obj)
        {
            m_DestroyQueue.Add(obj);
        }

        static void RunDestroys()
        {
            while (m_DestroyQueue.Count > 0)
            {
                Object[] batch = m_DestroyQueue.ToArray();
                m_DestroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    if (obj.m_Destroyed)
                    {
                        continue;
                    }
                    if (obj is GameObject go)
                    {
                        DestroyTree(go);
                        go.transform.m_Parent?.m_Children.Remove(go.transform);
                    }
                    else if (obj is Component component)
                    {
                        // As in Unity, a Transform goes only with its GameObject.
                        if (!(component is Transform))
                        {
                            SendOnDestroy(component);
                            component.gameObject.m_Components.Remove(component);
                            component.m_Destroyed = true;
                        }
                    }
                    else
                    {
                        obj.m_Destroyed = true;
                    }
                }
                m_Objects.RemoveAll(go => go.m_Destroyed);
                m_Behaviours.RemoveAll(behaviour => behaviour.m_Destroyed);
            }
        }

        /// <summary>
        /// OnDestroy to the object's scripts, then its children go too.
        /// </summary>
        static void DestroyTree(GameObject go)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                SendOnDestroy(component);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            MarkDestroyed(go);
        }

        static void SendOnDestroy(Component component)
        {
            if (component is Behaviour behaviour && behaviour.m_Awoken)
            {
                Send(behaviour, "OnDestroy");
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component component in go.m_Components)
            {
                component.m_Destroyed = true;
            }
        }
    }
}
