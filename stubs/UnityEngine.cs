// Stand-in for the Unity engine, which cannot run here: only the members that this project's
// code calls, and the frame loop that the engine runs. There is no sound device: an AudioSource
// prints a line when a clip starts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        private bool destroyed;

        internal virtual bool Alive => !destroyed;

        public static implicit operator bool(Object obj) => obj != null && obj.Alive;

        public static void Destroy(Object obj) => obj.destroyed = true;

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        /// <summary>
        /// Copies the GameObject with its components; their fields that point at the original's
        /// own components point at the copy's.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.parent = parent;
            var copies = original.components.ToDictionary(c => c, c => (Component)c.MemberwiseClone());
            foreach (var component in original.components.Select(c => copies[c]))
            {
                component.gameObject = copy;
                copy.components.Add(component);
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(Component.Members | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Component own && copies.TryGetValue(own, out var mine))
                        {
                            field.SetValue(component, mine);
                        }
                    }
                }
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal override bool Alive => base.Alive && gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Call(string method) =>
            GetType().GetMethod(method, Members)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component, IEnumerable<Transform>
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator<Transform> GetEnumerator() => children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type)
        {
            foreach (RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Calls the method, private or public, on each component that has it.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in components.ToList())
            {
                component.Call(methodName);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponentAttribute : Attribute
    {
        public readonly Type type;

        public RequireComponentAttribute(Type type) => this.type = type;
    }

    /// <summary>The host's side of the engine: the scene's objects and the frame loop.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();

        /// <summary>Replaces the objects of the previous scene but those kept, as a scene load does.</summary>
        public static void NewScene() => objects = objects.Where(g => g.kept).ToList();

        /// <summary>Takes the object out of the scene: a prefab is an asset, not a scene object.</summary>
        public static GameObject Asset(GameObject gameObject)
        {
            objects.Remove(gameObject);
            return gameObject;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var component in Live().Where(c => !c.awoken))
            {
                component.awoken = true;
                component.Call("Awake");
            }
            foreach (var component in Live().Where(c => !c.started))
            {
                component.started = true;
                component.Call("Start");
            }
            foreach (var component in Live())
            {
                component.Call("Update");
            }
        }

        // Checked again for each component, since one may destroy or hide another.
        private static IEnumerable<Component> Live() =>
            objects.SelectMany(g => g.components).ToList().Where(c => c && c.gameObject.activeSelf);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        private bool playing;
        private float endTime;

        public bool isPlaying => playing && (loop || Time.time < endTime);

        public void Play() => Begin(clip);

        public void PlayOneShot(AudioClip oneShot) => Begin(oneShot);

        public void Stop() => playing = false;

        private void Begin(AudioClip clip)
        {
            this.playing = true;
            endTime = Time.time + clip.length;
            Console.WriteLine($"~ {gameObject.name} plays {clip.name}{(mute ? ", muted" : "")}");
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Resources
    {
        /// <summary>
        /// Every file under Resources/path beside the program: a .wav file is an AudioClip,
        /// any other file a plain Object.
        /// </summary>
        public static Object[] LoadAll(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(file =>
                Path.GetExtension(file).ToLowerInvariant() == ".wav"
                    ? new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = WavSeconds(file) }
                    : new Object { name = Path.GetFileNameWithoutExtension(file) }).ToArray();
        }

        // A plain 44-byte WAV header: the data's size over the bytes a second.
        private static float WavSeconds(string file)
        {
            byte[] header = File.ReadAllBytes(file);
            return BitConverter.ToInt32(header, 40) / (float)BitConverter.ToInt32(header, 28);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>An int from min to max, max excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

    public static class Application
    {
        /// <summary>The machine this runs on; a test may set another.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        /// <summary>There is no browser here: prints the address that it would open.</summary>
        public static void OpenURL(string url) => Console.WriteLine("Would open " + url);
    }
}
