// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent) and the pointer handler
// interfaces of UnityEngine.EventSystems. The host calls the handlers; there is no event system.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        /// <summary>
        /// Calls the listeners in the order added; an exception goes to the caller.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_Listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
