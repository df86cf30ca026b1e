// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform and the inspector attributes). Unity is the host and
// can't be had here; this plain replacement lets the game's scripts run. See Engine.cs for the
// frame loop that calls their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string m_name;

        internal virtual bool IsDestroyed { get; set; }

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Destruction is immediate here and sends no OnDisable or OnDestroy. Unity defers it to
        /// the end of the frame and sends both.
        /// </summary>
        public static void Destroy(Object _object)
        {
            GameObject _go = _object as GameObject;
            if (_go != null)
            {
                Engine.DestroyObject(_go);
            }
            else if (_object is Component)
            {
                Component _component = (Component)_object;
                _component.gameObject.components.Remove(_component);
                _component.IsDestroyed = true;
                Engine.Forget(_component);
            }
        }

        /// <summary>
        /// This body is empty, and Engine.Unload destroys the object anyway. In Unity this keeps
        /// the object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object _object)
        {
        }

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object _first, Object _second)
        {
            bool _firstNull = ReferenceEquals(_first, null) || _first.IsDestroyed;
            bool _secondNull = ReferenceEquals(_second, null) || _second.IsDestroyed;
            if (_firstNull || _secondNull)
            {
                return _firstNull && _secondNull;
            }
            return ReferenceEquals(_first, _second);
        }

        public static bool operator !=(Object _first, Object _second)
        {
            return !(_first == _second);
        }

        public override bool Equals(object _other)
        {
            return this == (_other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        private bool m_activeSelf = true;

        public Transform transform { get; private set; }

        /// <summary>
        /// A RectTransform among the types makes it a UI object.
        /// </summary>
        public GameObject(string _name, params Type[] _components)
        {
            name = _name;
            transform = _components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Register(this);
            foreach (Type _type in _components)
            {
                if (!typeof(Transform).IsAssignableFrom(_type))
                {
                    AddComponent(_type);
                }
            }
        }

        internal override bool IsDestroyed
        {
            get { return destroyed; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool _value)
        {
            if (m_activeSelf == _value)
            {
                return;
            }
            bool _wasActive = activeInHierarchy;
            m_activeSelf = _value;
            if (_wasActive != activeInHierarchy)
            {
                Engine.ActivationChanged(this, !_wasActive);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            foreach (RequireComponent _required in _type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!typeof(Transform).IsAssignableFrom(_required.type) && GetComponent(_required.type) == null)
                {
                    AddComponent(_required.type);
                }
            }
            Component _component = (Component)Activator.CreateInstance(_type);
            _component.gameObject = this;
            components.Add(_component);
            // Unity also sends OnEnable to a new script on an active object. Engine.ComponentAdded
            // sends only Awake.
            Engine.ComponentAdded(_component);
            return _component;
        }

        public Component GetComponent(Type _type)
        {
            return components.FirstOrDefault(_component => _type.IsInstanceOfType(_component));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Inactive children are searched too. Unity's GetComponentInChildren skips inactive
        /// objects by default.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T _found = GetComponent<T>();
            for (int i = 0; _found == null && i < transform.childCount; i++)
            {
                _found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return _found;
        }

        public T GetComponentInParent<T>()
        {
            T _found = GetComponent<T>();
            return _found != null || transform.parent == null ? _found : transform.parent.gameObject.GetComponentInParent<T>();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal override bool IsDestroyed
        {
            get { return base.IsDestroyed || gameObject.destroyed; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so switching it sends no OnDisable or OnEnable. Unity's enabled
        /// property sends them.
        /// </summary>
        public bool enabled = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            return Engine.StartCoroutine(this, _routine);
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            Engine.StopCoroutines(this, _routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }

        public void Invoke(string _methodName, float _time)
        {
            Engine.Invoke(this, _methodName, _time);
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> m_children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public int childCount
        {
            get { return m_children.Count; }
        }

        /// <summary>
        /// No rotation or scale is composed: a position is its parent's plus its own.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int _index)
        {
            return m_children[_index];
        }

        public int GetSiblingIndex()
        {
            return parent == null ? 0 : parent.m_children.IndexOf(this);
        }

        /// <summary>
        /// localPosition is kept, so the world position shifts with the new parent. Unity's
        /// SetParent keeps the world position by default, and here no OnEnable or OnDisable follows
        /// a change of activation.
        /// </summary>
        public void SetParent(Transform _parent)
        {
            bool _wasActive = gameObject.activeInHierarchy;
            if (parent != null)
            {
                parent.m_children.Remove(this);
            }
            parent = _parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
            if (_wasActive != gameObject.activeInHierarchy)
            {
                Engine.ActivationChanged(gameObject, !_wasActive);
            }
        }

        public void Translate(Vector3 _translation)
        {
            localPosition += _translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // Anchors and pivot are ignored, so this is just localPosition. In Unity it is
            // measured from the anchor reference point.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float _min, float _max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string _header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float _height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type _type)
        {
            type = _type;
        }
    }
}
