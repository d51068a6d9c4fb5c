// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI): the members the game calls, and
// Engine.RunFrame, the frame loop that Unity's player runs. Nothing is drawn; example/ prints the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            return GameObject.all.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Acts at once in this stub: it flags the object, calls each behaviour's OnDestroy on the
        /// spot, and leaves child objects alone. Unity defers destruction to the end of the frame
        /// and destroys the children too.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                GameObject.all.Remove(go);
                foreach (var component in go.components)
                {
                    component.destroyed = true;
                    (component as MonoBehaviour)?.Send("OnDestroy");
                }
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only this object's own behaviours get OnEnable, and nothing ever gets OnDisable. Unity
        /// also enables behaviours on children that become active, and sends OnDisable when a
        /// behaviour is deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
            {
                foreach (var behaviour in GetComponents<MonoBehaviour>())
                {
                    behaviour.Send("OnEnable");
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
    }

    public class Coroutine
    {
        internal string methodName;
        internal IEnumerator routine;
        internal double resumeAt;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        private readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Calls this behaviour's method of that name with no parameters, any visibility, if it has one.</summary>
        internal object Send(string methodName)
        {
            return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Start(new Coroutine { methodName = methodName, routine = (IEnumerator)Send(methodName) });
        }

        public void StopCoroutine(string methodName) => coroutines.RemoveAll(c => c.methodName == methodName);
        public void StopAllCoroutines() => coroutines.Clear();

        private Coroutine Start(Coroutine coroutine)
        {
            if (Step(coroutine))
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        private static bool Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                return false;
            }
            var wait = coroutine.routine.Current as WaitForSeconds;
            // A yield of null, or of anything but WaitForSeconds, is due at once. So a coroutine
            // started in Start or Update resumes in that same frame's coroutine pass, where Unity
            // waits for the next frame.
            coroutine.resumeAt = Engine.now + (wait == null ? 0 : wait.seconds);
            return true;
        }

        internal void RunCoroutines()
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && Engine.now + 1e-4 >= coroutine.resumeAt && !Step(coroutine))
                {
                    coroutines.Remove(coroutine);
                }
            }
        }
    }

    /// <summary>The player loop: one call runs one frame, as Unity does between two renders.</summary>
    public static class Engine
    {
        internal static double now;
        internal static KeyCode keyUp;

        public static void RunFrame(float deltaTime, KeyCode keyReleased = KeyCode.None)
        {
            now += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)now;
            keyUp = keyReleased;
            var behaviours = GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
            // Unlike Unity, no behaviour is ever sent Awake, nor OnEnable when its object starts
            // out active, so Start is the first message a behaviour gets.
            foreach (var behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy && !b.destroyed))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy && !b.destroyed))
            {
                behaviour.Send("Update");
            }
            foreach (var behaviour in behaviours.Where(b => !b.destroyed))
            {
                behaviour.RunCoroutines();
            }
            keyUp = KeyCode.None;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        Escape,
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Engine.keyUp == key;
    }

    /// <summary>Kept in memory for the life of the program.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) ? (float)v : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/PATH.txt beside the program; null when it is absent.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type argument is ignored and only a .txt file can load, always as a TextAsset.
            // Unity returns an asset of the asked type.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
        public static void InitState(int seed) => generator = new System.Random(seed);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open link: " + url);
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json writes public properties and skips private [SerializeField] fields, the
        /// reverse of Unity's JsonUtility in both cases.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>The speaker: each sound is printed by its clip's name.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}
