// Stand-in for Unity's Object: name, hideFlags, Instantiate of prefab assets, deferred Destroy,
// and the ==, != and bool that treat a destroyed object as null.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; }

        public HideFlags hideFlags { get; set; }

        public static Object Instantiate(Object original)
        {
            // The copy goes to the origin here, whereas Unity's one-argument Instantiate keeps the
            // original's position and rotation.
            return Instantiate(original, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Unlike Unity, which clones any object, live ones and components included, everything
            // but a prefab asset throws here.
            if (!(original is GameObject prefab) || prefab.m_Prefab == null)
            {
                throw new NotSupportedException("The stand-in instantiates prefab assets only: " + original.name);
            }
            return PrefabLoader.Instantiate(prefab, position);
        }

        /// <summary>
        /// Queued: the object goes when the frame's Destroys run (see PlayerLoop).
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                PlayerLoop.QueueDestroy(obj);
            }
        }

        static bool IsNull(Object obj)
        {
            return obj is null || obj.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other is null && m_Destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        DontSave = 52
    }
}
