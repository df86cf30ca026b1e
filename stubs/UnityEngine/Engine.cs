// Stand-in for what the Unity engine does for the scripts: the scene's lifecycle (Awake, Start,
// activation), the frame loop with Time, coroutines and Invoke, animator clips with their events,
// and the pointer input that reaches OnMouseDown/Drag/Up, EventTrigger entries and buttons. No
// rendering. The host program builds a scene, calls Load, then Step, Tap and Swipe.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeTime;
        internal Func<bool> waitWhile;
        internal bool done;
    }

    public static class Engine
    {
        private const int DRAG_FRAMES = 5;

        private static readonly List<GameObject> m_objects = new List<GameObject>();
        private static readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<float, Action>> m_invokes = new List<KeyValuePair<float, Action>>();
        private static bool m_loaded;

        /// <summary>
        /// Root objects in the order the scene made them.
        /// </summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return m_objects.Where(_go => _go.transform.parent == null).ToList(); }
        }

        /// <summary>
        /// Destroys the scene, so another can be built.
        /// </summary>
        public static void Unload()
        {
            // Every object goes, including those passed to DontDestroyOnLoad, and no OnDisable or
            // OnDestroy is sent.
            foreach (GameObject _go in m_objects.ToList())
            {
                _go.destroyed = true;
            }
            m_objects.Clear();
            m_coroutines.Clear();
            m_invokes.Clear();
            m_loaded = false;
            // Unity's Time.time keeps running across scene loads, but here it starts again at
            // zero.
            Time.time = 0;
        }

        /// <summary>
        /// Wakes the scene's active objects in the order they were made, then starts them.
        /// </summary>
        public static void Load()
        {
            m_loaded = true;
            foreach (GameObject _go in m_objects.ToList())
            {
                if (_go.activeInHierarchy)
                {
                    Awake(_go);
                }
            }
            StartPending();
        }

        /// <summary>
        /// Runs one frame: pending Starts, then coroutines, Invokes and animators.
        /// </summary>
        public static void Step()
        {
            // deltaTime is a fixed step from the target frame rate, or 1/60, not measured frame
            // time as in Unity. No Update or LateUpdate is sent in a frame.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            StartPending();
            foreach (Coroutine _routine in m_coroutines.ToList())
            {
                if (!_routine.done && Time.time >= _routine.resumeTime && (_routine.waitWhile == null || !_routine.waitWhile()))
                {
                    Resume(_routine);
                }
            }
            m_coroutines.RemoveAll(_routine => _routine.done);
            foreach (KeyValuePair<float, Action> _invoke in m_invokes.Where(_pair => _pair.Key <= Time.time).ToList())
            {
                m_invokes.Remove(_invoke);
                _invoke.Value();
            }
            foreach (Animator _animator in m_objects.ToList().SelectMany(_go => _go.components.OfType<Animator>()).ToList())
            {
                _animator.Advance(Time.deltaTime);
            }
        }

        public static void Wait(float _seconds)
        {
            for (float _end = Time.time + _seconds; Time.time < _end;)
            {
                Step();
            }
        }

        /// <summary>
        /// The active object named _path, or whose path ends with it ("Line0/Box").
        /// </summary>
        public static GameObject Find(string _path)
        {
            return m_objects.FirstOrDefault(_go => _go.activeInHierarchy && (_go.name == _path || PathOf(_go).EndsWith("/" + _path)));
        }

        public static string PathOf(GameObject _go)
        {
            return _go.transform.parent == null ? _go.name : PathOf(_go.transform.parent.gameObject) + "/" + _go.name;
        }

        /// <summary>
        /// A press and release in place: a button's click, or the object's own press handlers.
        /// </summary>
        public static void Tap(GameObject _go)
        {
            Press(_go);
            Release(_go, false);
            Step();
        }

        /// <summary>
        /// A press on the object, a drag of _dx, _dy pixels over a few frames, and a release.
        /// </summary>
        public static void Swipe(GameObject _go, float _dx, float _dy)
        {
            Press(_go);
            Vector2 _step = new Vector2(_dx / DRAG_FRAMES, _dy / DRAG_FRAMES);
            for (int i = 0; i < DRAG_FRAMES; i++)
            {
                Input.mousePosition += (Vector3)_step;
                if (_go.activeInHierarchy)
                {
                    SendMessage(_go, "OnMouseDrag");
                    if (UIEnabled)
                    {
                        Trigger(_go, i == 0 ? EventTriggerType.BeginDrag : EventTriggerType.Drag);
                        ScrollRect _scrollRect = _go.GetComponentInParent<ScrollRect>();
                        if (_scrollRect != null)
                        {
                            _scrollRect.Drag(_step);
                        }
                    }
                }
                Step();
            }
            Release(_go, true);
            Step();
        }

        private static bool UIEnabled
        {
            get { return EventSystem.current != null && EventSystem.current.isActiveAndEnabled; }
        }

        private static void Press(GameObject _go)
        {
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            // OnMouseDown reaches any script on the object, while Unity sends it only to an object
            // whose collider is hit by the pointer.
            SendMessage(_go, "OnMouseDown");
            if (UIEnabled)
            {
                Trigger(_go, EventTriggerType.PointerDown);
            }
        }

        private static void Release(GameObject _go, bool _isDragged)
        {
            if (!_go.activeInHierarchy)
            {
                return;
            }
            SendMessage(_go, "OnMouseUp");
            if (!UIEnabled)
            {
                return;
            }
            Trigger(_go, EventTriggerType.PointerUp);
            if (_isDragged)
            {
                Trigger(_go, EventTriggerType.EndDrag);
                return;
            }
            Trigger(_go, EventTriggerType.PointerClick);
            Button _button = _go.GetComponentInParent<Button>();
            if (_button != null && _button.interactable && _button.isActiveAndEnabled)
            {
                _button.onClick.Invoke();
            }
        }

        private static void Trigger(GameObject _go, EventTriggerType _type)
        {
            EventTrigger _trigger = _go.GetComponent<EventTrigger>();
            if (_trigger != null)
            {
                foreach (EventTrigger.Entry _entry in _trigger.triggers.Where(_entry => _entry.eventID == _type).ToList())
                {
                    // A plain BaseEventData is passed here, where Unity passes a PointerEventData
                    // carrying position and delta for pointer events.
                    _entry.callback.Invoke(new BaseEventData());
                }
            }
        }

        /// <summary>
        /// Calls the named method, with _argument if it takes one, on every script of the object.
        /// </summary>
        public static void SendMessage(GameObject _go, string _method, object _argument = null)
        {
            foreach (MonoBehaviour _script in _go.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo _info = _script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(_candidate => _candidate.Name == _method && (_candidate.GetParameters().Length == 0
                        || (_argument != null && _candidate.GetParameters().Length == 1 && _candidate.GetParameters()[0].ParameterType == _argument.GetType())));
                if (_info != null)
                {
                    Call(_script, _info, _info.GetParameters().Length == 0 ? null : new[] { _argument });
                }
            }
        }

        private static void Call(MonoBehaviour _script, MethodInfo _info, object[] _arguments)
        {
            try
            {
                _info.Invoke(_script, _arguments);
            }
            catch (TargetInvocationException _exception)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(_exception.InnerException).Throw();
            }
        }

        internal static void Register(GameObject _go)
        {
            m_objects.Add(_go);
        }

        internal static void DestroyObject(GameObject _go)
        {
            _go.SetActive(false);
            for (int i = _go.transform.childCount - 1; i >= 0; i--)
            {
                DestroyObject(_go.transform.GetChild(i).gameObject);
            }
            _go.transform.SetParent(null);
            _go.destroyed = true;
            m_objects.Remove(_go);
        }

        internal static void Forget(Component _component)
        {
            StopCoroutines(_component as MonoBehaviour, null);
        }

        internal static void ComponentAdded(Component _component)
        {
            MonoBehaviour _script = _component as MonoBehaviour;
            if (_script != null && m_loaded && _component.gameObject.activeInHierarchy)
            {
                _script.awoken = true;
                SendMessage(_script, "Awake");
            }
        }

        /// <summary>
        /// Objects that become active are woken; those that go inactive lose their coroutines and
        /// animator state, as in the engine.
        /// </summary>
        internal static void ActivationChanged(GameObject _go, bool _isActive)
        {
            // Only Awake is sent on activation and nothing on deactivation. Unity also sends
            // OnEnable and OnDisable.
            if (!m_loaded)
            {
                return;
            }
            if (_isActive)
            {
                Awake(_go);
                return;
            }
            foreach (GameObject _child in m_objects.Where(_other => _other == _go || IsChildOf(_other, _go)).ToList())
            {
                foreach (Component _component in _child.components)
                {
                    Forget(_component);
                    if (_component is Animator)
                    {
                        ((Animator)_component).Stop();
                    }
                }
            }
        }

        private static bool IsChildOf(GameObject _child, GameObject _parent)
        {
            Transform _transform = _child.transform.parent;
            while (_transform != null && _transform.gameObject != _parent)
            {
                _transform = _transform.parent;
            }
            return _transform != null;
        }

        private static void Awake(GameObject _go)
        {
            foreach (GameObject _other in m_objects.Where(_other => _other == _go || IsChildOf(_other, _go)).ToList())
            {
                foreach (MonoBehaviour _script in _other.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!_script.awoken && _other.activeInHierarchy)
                    {
                        _script.awoken = true;
                        SendMessage(_script, "Awake");
                    }
                }
            }
        }

        private static void SendMessage(MonoBehaviour _script, string _method)
        {
            MethodInfo _info = _script.GetType().GetMethod(_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (_info != null)
            {
                Call(_script, _info, null);
            }
        }

        private static void StartPending()
        {
            foreach (MonoBehaviour _script in m_objects.ToList().SelectMany(_go => _go.components.OfType<MonoBehaviour>()).ToList())
            {
                if (_script.awoken && !_script.started && _script.isActiveAndEnabled)
                {
                    _script.started = true;
                    SendMessage(_script, "Start");
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            if (!_owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because " + _owner.name + " is inactive");
                return null;
            }
            Coroutine _coroutine = new Coroutine { owner = _owner, root = _routine };
            _coroutine.stack.Push(_routine);
            m_coroutines.Add(_coroutine);
            Resume(_coroutine);
            return _coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour _owner, IEnumerator _routine)
        {
            foreach (Coroutine _coroutine in m_coroutines.Where(_other => _other.owner == (object)_owner && (_routine == null || _other.root == _routine)))
            {
                _coroutine.done = true;
            }
        }

        /// <summary>
        /// Runs the coroutine up to its next yield: null waits a frame, WaitForSeconds its time,
        /// WaitWhile its condition, and an IEnumerator runs nested until it ends.
        /// </summary>
        private static void Resume(Coroutine _coroutine)
        {
            _coroutine.waitWhile = null;
            while (!_coroutine.done)
            {
                IEnumerator _top = _coroutine.stack.Peek();
                if (!_top.MoveNext())
                {
                    _coroutine.stack.Pop();
                    _coroutine.done = _coroutine.stack.Count == 0;
                    continue;
                }
                if (_coroutine.done)
                {
                    return;
                }
                object _current = _top.Current;
                if (_current is WaitForSeconds)
                {
                    _coroutine.resumeTime = Time.time + ((WaitForSeconds)_current).seconds;
                    return;
                }
                if (_current is WaitWhile)
                {
                    if (((WaitWhile)_current).predicate())
                    {
                        _coroutine.waitWhile = ((WaitWhile)_current).predicate;
                        return;
                    }
                    continue;
                }
                if (_current is IEnumerator)
                {
                    _coroutine.stack.Push((IEnumerator)_current);
                    continue;
                }
                // Any other yielded value, such as a Coroutine or WaitForEndOfFrame, waits one
                // frame. In Unity, yielding a Coroutine waits until that coroutine ends.
                return;
            }
        }

        internal static void Invoke(MonoBehaviour _owner, string _method, float _time)
        {
            m_invokes.Add(new KeyValuePair<float, Action>(Time.time + _time, () =>
            {
                if (_owner != null)
                {
                    SendMessage(_owner, _method);
                }
            }));
        }
    }

    public static class Time
    {
        public static float deltaTime = 1f / 60;
        public static float time;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }
}
