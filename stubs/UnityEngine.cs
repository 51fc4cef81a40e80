// Stand-in for the parts of the Unity engine (UnityEngine) that src/ calls. Unity is not on this
// machine and is not rebuilt here: this keeps the scene's objects and runs their frames on a game
// clock (EngineLoop); it renders, animates and plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object
        {
            // Finds components on inactive objects too, unlike Unity, which returns only ones on
            // active objects.
            return GameObject.All.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every transform here is a RectTransform, so UI and scene objects are built alike.
            transform = AddComponent<RectTransform>();
            All.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An inactive object with the tag is found too; Unity finds only active ones.
            return All.FirstOrDefault(g => g.tag == tag);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next EngineLoop.Frame here, unlike Unity, which calls it during
            // AddComponent on an active object.
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            T component = GetComponent<T>();
            // Inactive children are searched too; Unity's default skips them.
            for (int i = 0; component == null && i < transform.children.Count; i++)
                component = transform.children[i].gameObject.GetComponentInChildren<T>();
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            // The coroutine is not tied to its behaviour and keeps running when the object is made
            // inactive, which stops it in Unity.
            EngineLoop.StartCoroutine(routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.InvokeRepeating(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvoke(this);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 position;
        public Quaternion rotation;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>A rotation kept as its Euler angles in degrees; nothing here needs more.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    /// <summary>Plays no sound: there is no audio output here.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>Runs no animation: there is no renderer here.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }

        public void SetTrigger(string name) { }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to standard output, where the tests capture it, unlike Unity, which writes to
            // its own log.
            Console.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute { }

    /// <summary>
    /// The engine's part that the example and the tests drive: a game clock and its frames. Each
    /// frame is one fixed step of FrameTime seconds. Awake and then Start reach each new behaviour
    /// at the start of a frame; then come FixedUpdate, Update, due repeating invokes, due
    /// coroutines and LateUpdate. Messages are found by name, private ones too, as the engine does.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;
        const double Step = 0.02, Epsilon = 1e-4;

        class Routine { public IEnumerator body; public double wakeAt; }
        class Invocation { public MonoBehaviour owner; public MethodInfo method; public double next, rate; }

        static long frames;
        static double now;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        /// <summary>Clears the scene and the clock, before a new scene is built.</summary>
        public static void NewScene()
        {
            GameObject.All.Clear();
            routines.Clear();
            invocations.Clear();
            awoken.Clear();
            started.Clear();
            frames = 0;
            now = 0;
            Time.time = 0;
        }

        /// <summary>Lets this many seconds of game time run, a frame at a time.</summary>
        public static void Run(float seconds)
        {
            for (long n = (long)Math.Round(seconds / Step); n > 0; n--)
                Frame();
        }

        public static void Frame()
        {
            List<MonoBehaviour> behaviours = GameObject.All.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
                if (awoken.Add(b))
                    Send(b, "Awake");
            foreach (MonoBehaviour b in behaviours)
                if (b.enabled && started.Add(b))
                    Send(b, "Start");

            frames++;
            now = frames * Step;
            Time.time = (float)now;
            Time.deltaTime = FrameTime;
            SendAll(behaviours, "FixedUpdate");
            SendAll(behaviours, "Update");
            foreach (Invocation i in invocations.ToList())
            {
                if (invocations.Contains(i) && now + Epsilon >= i.next)
                {
                    i.next += i.rate;
                    i.method.Invoke(i.owner, null);
                }
            }
            foreach (Routine r in routines.ToList())
                if (now + Epsilon >= r.wakeAt)
                    Resume(r);
            SendAll(behaviours, "LateUpdate");
        }

        internal static void StartCoroutine(IEnumerator body)
        {
            Resume(new Routine { body = body });
        }

        static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext())
                return;
            r.wakeAt = now + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            routines.Add(r);
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo method = owner.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            invocations.Add(new Invocation { owner = owner, method = method, next = now + time, rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invocations.RemoveAll(i => i.owner == owner);
        }

        static void SendAll(List<MonoBehaviour> behaviours, string message)
        {
            // Only enabled is checked, so behaviours on inactive objects still get Update here;
            // Unity skips them.
            foreach (MonoBehaviour b in behaviours)
                if (b.enabled)
                    Send(b, message);
        }

        static void Send(MonoBehaviour b, string message)
        {
            // A Start that returns IEnumerator is called but its enumerator dropped, unlike Unity,
            // which runs it as a coroutine.
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;
        public Sprite sprite;

        public float fillAmount
        {
            get => fill;
            set => fill = Math.Clamp(value, 0f, 1f);
        }
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        float current;

        public float value
        {
            get => current;
            // Setting value raises no event here, unlike Unity's Slider, which fires
            // onValueChanged; callers run the handler themselves.
            set => current = Math.Clamp(value, 0f, 1f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only here so that the namespace exists; scenes are built by example/.</summary>
    public static class SceneManager { }
}
