// Stand-in for the Unity engine, which is not rebuilt: the members the scripts and example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // equality is Unity's: a destroyed object equals null

    /// <summary>
    /// Base of everything in a scene; once destroyed it compares equal to null.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// The copy joins the scene active, with copies of the components and their field values,
        /// and each component wakes.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component component in original.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.components.ForEach(component => Engine.Call(component, "Awake"));
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    }

    /// <summary>
    /// An object of the scene; only active ones update and can be found.
    /// </summary>
    public class GameObject : Object
    {
        public string tag;
        public Transform transform { get; } = new Transform();
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.scene.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(gameObject => gameObject.activeSelf && gameObject.tag == tag).ToArray();
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>
    /// A script: the engine calls its Awake, Start, Update and Invokes by name.
    /// </summary>
    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.now + time));

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(call => call.target == this && call.method == methodName);
    }

    /// <summary>
    /// Where an object stands.
    /// </summary>
    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = Vector3.one;
    }

    /// <summary>
    /// The main camera is the first on an active object.
    /// </summary>
    public class Camera : Component
    {
        public Color backgroundColor;

        public static Camera main => Engine.scene.Where(gameObject => gameObject.activeSelf).Select(gameObject => gameObject.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
    }

    /// <summary>
    /// Plays no sound; remembers that it was played.
    /// </summary>
    public class AudioSource : Component
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    /// <summary>
    /// Draws nothing; keeps its colour.
    /// </summary>
    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// A private field that the scene fills.
    /// </summary>
    public class SerializeField : System.Attribute { }

    /// <summary>
    /// A public field that the scene leaves alone.
    /// </summary>
    public class HideInInspector : System.Attribute { }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => ints[key] = value;
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A line of text on the screen.
    /// </summary>
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// There are no scene files: loading unloads every object and keeps the name; the host builds
    /// the next scene.
    /// </summary>
    public static class SceneManager
    {
        public static string loadedScene { get; private set; }

        public static void LoadScene(string sceneName)
        {
            Engine.Unload();
            loadedScene = sceneName;
        }
    }
}
