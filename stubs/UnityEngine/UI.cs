// Stand-in for Unity's UI parts: UnityEngine.UI (Image, Text, Button, ScrollRect),
// UnityEngine.EventSystems (EventSystem, EventTrigger) and UnityEngine.Events. Input reaches
// them through Engine.Tap and Engine.Swipe.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T>(T _argument);

    public class UnityEvent
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction _call) { m_listeners.Add(_call); }

        public void Invoke()
        {
            foreach (UnityAction _call in m_listeners.ToArray())
            {
                _call();
            }
        }
    }

    public class UnityEvent<T>
    {
        private readonly List<UnityAction<T>> m_listeners = new List<UnityAction<T>>();

        public void AddListener(UnityAction<T> _call) { m_listeners.Add(_call); }

        public void Invoke(T _argument)
        {
            foreach (UnityAction<T> _call in m_listeners.ToArray())
            {
                _call(_argument);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    /// <summary>
    /// UI input reaches buttons and triggers only while the current one is enabled.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        private void Awake()
        {
            current = this;
        }
    }

    public enum EventTriggerType
    {
        PointerDown,
        PointerUp,
        PointerClick,
        BeginDrag,
        Drag,
        EndDrag
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
        public Font font;
        public int fontSize = 40;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Always the Image on the same object here; Unity's Button.image is the target graphic
        /// cast to Image and can be set.
        /// </summary>
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    /// <summary>
    /// A drag moves the normalized position by the dragged part of the content's overflow.
    /// </summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        /// <summary>
        /// Off by default here, while Unity's ScrollRect starts with both horizontal and vertical
        /// scrolling on.
        /// </summary>
        public bool vertical;
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;

        internal void Drag(Vector2 _delta)
        {
            Vector2 _overflow = new Vector2(content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x, content.sizeDelta.y - ((RectTransform)transform).sizeDelta.y);
            if (horizontal && _overflow.x > 0)
            {
                horizontalNormalizedPosition = Mathf.Clamp01(horizontalNormalizedPosition - _delta.x / _overflow.x);
            }
            if (vertical && _overflow.y > 0)
            {
                verticalNormalizedPosition = Mathf.Clamp01(verticalNormalizedPosition - _delta.y / _overflow.y);
            }
        }
    }
}
