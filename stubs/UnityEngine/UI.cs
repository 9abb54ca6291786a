// Stand-in for Unity's UI components (UnityEngine.UI): Graphic, Image, Text, Button and
// VerticalLayoutGroup. Nothing is drawn; they hold what the game sets.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1);

        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
        }

        /// <summary>
        /// Art is not shipped, so there is no size to take.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
    }
}
