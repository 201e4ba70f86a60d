// Stand-in for the Unity engine, which is not rebuilt: its frame loop and serialized fields.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the scene and runs its frames; the host drives the game through Step alone.
    /// </summary>
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        internal static double now;

        /// <summary>
        /// One frame: due Starts, every Update of the active scene, due Invokes, then removal of
        /// what was destroyed.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<Component> live = scene.Where(gameObject => gameObject.activeSelf && !doomed.Contains(gameObject))
                .SelectMany(gameObject => gameObject.components).ToList();
            foreach (Component component in live)
            {
                if (started.Add(component))
                {
                    Call(component, "Start");
                }
            }
            live.ForEach(component => Call(component, "Update"));
            now += deltaTime;
            // Calls scheduled while these run wait for a later frame, as in Unity.
            foreach (var call in invokes.Where(call => call.time <= now).OrderBy(call => call.time).ToList())
            {
                if (invokes.Remove(call))
                {
                    Call(call.target, call.method);
                }
            }
            doomed.ToList().ForEach(Remove);
        }

        // As Unity's serializer fills a scene's [SerializeField] fields.
        public static void Serialize(object target, string field, object value) => target.GetType().GetField(field, Members).SetValue(target, value);

        internal static void Call(Component target, string method) => target.GetType().GetMethod(method, Members)?.Invoke(target, null);

        internal static void Unload() => scene.ToList().ForEach(Remove);

        static void Remove(GameObject gameObject)
        {
            scene.Remove(gameObject);
            doomed.Remove(gameObject);
            gameObject.destroyed = true;
            gameObject.components.ForEach(component => component.destroyed = true);
            invokes.RemoveAll(call => ReferenceEquals(call.target.gameObject, gameObject));
        }
    }
}
