// Stand-in for the Unity engine: the part of its player loop that src/ uses, run by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float step = 0.02f;

        // The objects in play; a prefab is taken out by the host, and clones come back in.
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float time;

        public static void Clear()
        {
            scene.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            time = 0f;
            Input.Clear();
        }

        /// <summary>
        /// One frame: Awake and Start for new behaviours, FixedUpdate and the physics step, Update,
        /// due Invokes, then the frame's destroys.
        /// </summary>
        public static void Frame()
        {
            Time.deltaTime = step;
            foreach (GameObject gameObject in scene.Where(o => o.activeSelf).ToList()) gameObject.Awake();
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>()) behaviour.Call("FixedUpdate");
            foreach (Rigidbody body in Live<Rigidbody>()) body.Step(step);
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>()) behaviour.Call("Update");

            foreach (var due in invokes.Where(i => i.time <= time + 1e-4f).ToList())
            {
                invokes.Remove(due);
                if (due.target) due.target.Call(due.method);
            }
            foreach (Object obj in destroyQueue)
            {
                obj.destroyed = true;
                if (obj is GameObject gameObject)
                {
                    scene.Remove(gameObject);
                    gameObject.components.ForEach(c => c.destroyed = true);
                }
            }
            destroyQueue.Clear();
            Input.EndFrame();
            time += step;
        }

        // The components of type T on active objects, enabled where they can be disabled.
        internal static List<T> Live<T>() => scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>())
            .Where(c => !(c is Behaviour b) || b.enabled).ToList();
    }
}
