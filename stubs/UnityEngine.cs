// Plain stand-in for the Unity engine: the members the game's scripts call and the frame loop that runs them.
// Nothing is drawn: the host prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// The rotation argument is ignored, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static Transform Instantiate(Transform original, Vector3 position, Quaternion rotation)
        {
            Transform copy = Copy(original.gameObject).transform;
            copy.position = position;
            return copy;
        }

        // The copy keeps the original's components and children, at the scene's root.
        static GameObject Copy(GameObject original)
        {
            GameObject copy = new GameObject(original.name);
            copy.active = original.active;
            foreach (Component component in original.components.Skip(1))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject).transform.SetParent(copy.transform);
            return copy;
        }

        /// <summary>
        /// The object leaves the scene at once, while Unity destroys it only after the current
        /// update loop.
        /// </summary>
        public static void Destroy(GameObject obj) => SceneManager.objects.Remove(obj);

        public static void DontDestroyOnLoad(GameObject obj) => obj.kept = true;
    }

    public class GameObject : Object
    {
        public string name;
        internal bool active = true, kept;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position, localScale;
        internal Transform parent;
        internal readonly List<Transform> children = new();

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal int stage; // 0: new, 1: awoken, 2: started

        public void StartCoroutine(IEnumerator routine) => SceneManager.Run(this, routine);

        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; Console.WriteLine("Music plays"); }

        public void Stop() { isPlaying = false; Console.WriteLine("Music stops"); }
    }

    public struct Vector3
    {
        /// <summary>
        /// The coordinates are dropped, unlike Unity's Vector3, which keeps x, y and z.
        /// </summary>
        public Vector3(float x, float y, float z) { }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : Attribute { }

    public class DefaultExecutionOrder : Attribute
    {
        internal readonly int order;

        public DefaultExecutionOrder(int order) => this.order = order;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // The key the host holds down for the coming frame.
        public static KeyCode? heldKey;

        public static bool GetKey(KeyCode key) => heldKey == key;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step, unlike Unity, where deltaTime is the measured length of the last frame.
        /// </summary>
        public const float deltaTime = 1f / 32;

        public static float time;
    }

    public static class Application
    {
        // Set by the host: the folder where the game keeps its files.
        public static string persistentDataPath;

        /// <summary>
        /// Only prints the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open " + url);
    }

    public static class Social
    {
        public static ISocialPlatform Active;

        // The active platform signs its local user in.
        public static ISocialPlatform localUser => Active;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        // Called with the pressed button itself, so that a copied row's listener gets the copy, as in Unity.
        public Action<Button> onClick;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void Authenticate(Action<bool> callback);

        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly List<GameObject> objects = new();
        public static string activeScene;
        static string nextScene;
        static Action<string> build;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> waiting = new();

        public static void LoadScene(string name) => nextScene = name;

        // A new run of the game: no objects, no coroutines, time 0, and the host's builder for each scene.
        public static void Boot(Action<string> builder)
        {
            objects.Clear();
            waiting.Clear();
            Time.time = 0;
            build = builder;
        }

        /// <summary>
        /// Awake waits for the next frame here, whereas Unity calls it as soon as an active object
        /// is created or loaded.
        /// </summary>
        public static void Frame()
        {
            if (nextScene != null)
            {
                objects.RemoveAll(o => !o.kept);
                activeScene = nextScene;
                nextScene = null;
                build(activeScene);
            }
            // Awake on the new behaviours, then Start on those not started, then Update on all.
            string[] steps = { "Awake", "Start", "Update" };
            for (int step = 0; step < steps.Length; step++)
                foreach (MonoBehaviour behaviour in objects.Where(o => o.activeInHierarchy)
                    .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.stage == step)
                    .OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToList())
                {
                    behaviour.stage = Math.Min(step + 1, 2);
                    behaviour.Call(steps[step]);
                }
            waiting.RemoveAll(c => !objects.Contains(c.owner.gameObject));
            foreach (var coroutine in waiting.Where(c => c.at <= Time.time).ToList())
            {
                waiting.Remove(coroutine);
                Run(coroutine.owner, coroutine.routine);
            }
            Time.time += Time.deltaTime;
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }
}
