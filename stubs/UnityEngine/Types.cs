// Stand-in for the Unity engine's value types, settings and assets that the scripts use: vectors,
// Color, Rect, Bounds, Mathf, Random, Application, Screen, Camera, PlayerPrefs (kept in a file),
// JsonUtility (handed to System.Text.Json), WWW (a local file), sprites, audio (prints what it
// plays), Animator with clips and events, Font, Canvas, CanvasGroup and the image-effect types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 right { get { return new Vector2(1, 0); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }

        public static Vector2 operator *(Vector2 _vector, float _scale) { return new Vector2(_vector.x * _scale, _vector.y * _scale); }
        public static implicit operator Vector3(Vector2 _vector) { return new Vector3(_vector.x, _vector.y, 0); }
        public static implicit operator Vector2(Vector3 _vector) { return new Vector2(_vector.x, _vector.y); }

        public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static Vector3 operator *(Vector3 _vector, float _scale) { return new Vector3(_vector.x * _scale, _vector.y * _scale, _vector.z * _scale); }
        public static Vector3 operator +(Vector3 _first, Vector3 _second) { return new Vector3(_first.x + _second.x, _first.y + _second.y, _first.z + _second.z); }
        public static Vector3 operator -(Vector3 _first, Vector3 _second) { return new Vector3(_first.x - _second.x, _first.y - _second.y, _first.z - _second.z); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float _r, float _g, float _b, float _a = 1)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            x = _x;
            y = _y;
            width = _width;
            height = _height;
        }

        public float yMax { get { return y + height; } }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public static float Abs(float _value) { return Math.Abs(_value); }
        public static float Clamp01(float _value) { return Math.Clamp(_value, 0f, 1f); }
        public static float Lerp(float _from, float _to, float _t) { return _from + (_to - _from) * Clamp01(_t); }
    }

    public static class Random
    {
        private static readonly System.Random m_random = new System.Random();

        /// <summary>
        /// _max is excluded.
        /// </summary>
        public static int Range(int _min, int _max) { return _max > _min ? m_random.Next(_min, _max) : _min; }

        /// <summary>
        /// The result here is always below _max, while Unity's float Range can also return _max
        /// itself.
        /// </summary>
        public static float Range(float _min, float _max) { return _min + (float)m_random.NextDouble() * (_max - _min); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>
        /// Only prints the URL here; Unity opens it in the browser or in the app that handles it.
        /// </summary>
        public static void OpenURL(string _url)
        {
            Console.WriteLine("[app] open URL " + _url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values that scripts can even assign here; in Unity, Screen.width and height are
        /// read-only and report the real display or window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Takes the first active and enabled camera under any root, with no tag check; Unity's
            // Camera.main gives the first enabled camera tagged MainCamera.
            get { return Engine.Roots.Select(_go => _go.GetComponentInChildren<Camera>()).FirstOrDefault(_camera => _camera != null && _camera.isActiveAndEnabled); }
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json under folder (the PLAYERPREFS_DIR variable, or the working
    /// directory), written at each change.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string folder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? ".";

        private static string m_loadedPath;
        private static Dictionary<string, string> m_values;

        private static Dictionary<string, string> Values
        {
            get
            {
                string _path = Path.Combine(folder, "PlayerPrefs.json");
                if (_path != m_loadedPath)
                {
                    m_loadedPath = _path;
                    m_values = File.Exists(_path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)) : new Dictionary<string, string>();
                }
                return m_values;
            }
        }

        public static bool HasKey(string _key) { return Values.ContainsKey(_key); }
        public static int GetInt(string _key) { return HasKey(_key) ? int.Parse(Values[_key]) : 0; }
        public static string GetString(string _key) { return HasKey(_key) ? Values[_key] : string.Empty; }
        public static void SetInt(string _key, int _value) { Set(_key, _value.ToString()); }
        public static void SetString(string _key, string _value) { Set(_key, _value); }

        private static void Set(string _key, string _value)
        {
            Values[_key] = _value;
            Directory.CreateDirectory(folder);
            File.WriteAllText(m_loadedPath, JsonSerializer.Serialize(m_values));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string _json)
        {
            return JsonSerializer.Deserialize<T>(_json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    /// <summary>
    /// Reads a local file at once.
    /// </summary>
    public class WWW : IDisposable
    {
        public readonly bool isDone = true;
        public readonly string text;

        public WWW(string _url)
        {
            text = File.ReadAllText(_url.Replace("file://", ""));
        }

        public void Dispose() { }
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        /// <summary>
        /// A blank placeholder of the given size in world units.
        /// </summary>
        public Sprite(string _name, float _width, float _height)
        {
            name = _name;
            bounds.size = new Vector3(_width, _height, 0);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public AudioClip(string _name)
        {
            name = _name;
        }
    }

    /// <summary>
    /// Prints one line for each sound that it plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake;
        /// <summary>
        /// Stays true after a clip would have ended here, because nothing tracks play time; in
        /// Unity it turns false when a non-looping clip finishes.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() { Say(clip, ""); }
        public void PlayOneShot(AudioClip _clip) { Say(_clip, ""); }
        public void PlayDelayed(float _delay) { Say(clip, " in " + _delay + "s"); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// Does nothing here, so isPlaying stays false after Pause; Unity's UnPause resumes the
        /// paused sound.
        /// </summary>
        public void UnPause() { }

        private void Say(AudioClip _clip, string _when)
        {
            if (isActiveAndEnabled && _clip != null)
            {
                isPlaying = true;
                Console.WriteLine("[sound] " + _clip.name + _when);
            }
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>
    /// A trigger plays the clip that the scene gave it; the clip's events call their methods on
    /// the object's scripts at their times. A trigger set while a clip plays waits for its end.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, AnimationClip> m_clips = new Dictionary<int, AnimationClip>();
        private readonly Queue<AnimationClip> m_queued = new Queue<AnimationClip>();
        private AnimationClip m_playing;
        private float m_playedTime;
        private int m_nextEvent;

        /// <summary>
        /// A plain 17-and-31 hash over the characters that wraps on overflow, unlike Unity's own
        /// hash, so hash values taken from Unity find no clip here: only hashes made by this method
        /// do.
        /// </summary>
        public static int StringToHash(string _name)
        {
            int _hash = 17;
            foreach (char _char in _name)
            {
                _hash = _hash * 31 + _char;
            }
            return _hash;
        }

        public void AddClip(string _trigger, AnimationClip _clip)
        {
            m_clips[StringToHash(_trigger)] = _clip;
        }

        public void SetTrigger(string _name)
        {
            SetTrigger(StringToHash(_name));
        }

        public void SetTrigger(int _hash)
        {
            AnimationClip _clip;
            if (m_clips.TryGetValue(_hash, out _clip) && gameObject.activeInHierarchy)
            {
                m_queued.Enqueue(_clip);
            }
        }

        internal void Stop()
        {
            m_playing = null;
            m_queued.Clear();
        }

        internal void Advance(float _deltaTime)
        {
            if (m_playing == null)
            {
                if (m_queued.Count == 0)
                {
                    return;
                }
                m_playing = m_queued.Dequeue();
                m_playedTime = 0;
                m_nextEvent = 0;
            }
            else
            {
                m_playedTime += _deltaTime;
            }
            AnimationClip _clip = m_playing;
            while (m_playing == _clip && m_nextEvent < _clip.events.Length && _clip.events[m_nextEvent].time <= m_playedTime)
            {
                AnimationEvent _event = _clip.events[m_nextEvent++];
                Engine.SendMessage(gameObject, _event.functionName, _event.stringParameter ?? (object)_event.intParameter);
            }
            if (m_playing == _clip && m_playedTime >= _clip.length)
            {
                m_playing = null;
            }
        }
    }

    public struct CharacterInfo
    {
        public int advance;
    }

    /// <summary>
    /// A blank placeholder font: every character advances half the font size.
    /// </summary>
    public class Font : Object
    {
        public int fontSize = 40;

        public bool GetCharacterInfo(char _char, out CharacterInfo _info)
        {
            _info = new CharacterInfo { advance = fontSize / 2 };
            return true;
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Material(Shader _shader)
        {
        }

        /// <summary>
        /// Keeps nothing, and the constructor ignores its shader, so image effects here change no
        /// picture; in Unity the value reaches the shader.
        /// </summary>
        public void SetFloat(string _name, float _value)
        {
        }
    }

    public class RenderTexture : Object
    {
    }

    /// <summary>
    /// No rendering: a blit copies nothing.
    /// </summary>
    public static class Graphics
    {
        public static void Blit(RenderTexture _source, RenderTexture _destination, Material _material)
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float _seconds)
        {
            seconds = _seconds;
        }
    }

    public class WaitWhile
    {
        internal readonly Func<bool> predicate;

        public WaitWhile(Func<bool> _predicate)
        {
            predicate = _predicate;
        }
    }
}
