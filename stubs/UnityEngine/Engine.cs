// Stand-in for the Unity player loop (Unity isn't available here). The host (tests, example)
// builds its scene in code and calls Engine.Step to advance the game by one frame:
// Start, Update, due Invokes, coroutines, animations, tweens, LateUpdate, then destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class YieldInstruction
    {
        /// <summary>True while a coroutine that yielded this must wait.</summary>
        internal virtual bool KeepWaiting
        {
            get { return false; }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int lastFrame = -1;
        internal bool done;

        internal override bool KeepWaiting
        {
            get { return !done; }
        }
    }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Per-frame work of the plug-in stand-ins (tweens, paths), after coroutines.</summary>
        internal static event Action<float> Frame;
        /// <summary>Clears the plug-in stand-ins' state when the scene is unloaded.</summary>
        internal static event Action Unloaded;

        /// <summary>Advances the game by one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.stepped += deltaTime;
            Time.frameCount++;

            // Step itself sends no FixedUpdate message. Unity's loop sends FixedUpdate at its
            // fixed timestep before Update.
            List<Behaviour> behaviours = Behaviours();
            List<MonoBehaviour> monos = behaviours.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in monos)
            {
                if (!mb.isActiveAndEnabled || mb.started) continue;
                mb.started = true;
                if (CallMessage(mb, "Start", null) is IEnumerator routine) StartCoroutine(mb, routine, "Start");
            }
            foreach (MonoBehaviour mb in monos)
                if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, "Update", null);

            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-5f).ToList())
            {
                if (!invokes.Remove(inv) || !inv.owner) continue;
                CallMessage(inv.owner, inv.method, null);
            }

            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.lastFrame != Time.frameCount && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);

            foreach (Behaviour b in behaviours)
                if (b.isActiveAndEnabled) b.EngineUpdate(deltaTime);
            Frame?.Invoke(deltaTime);

            foreach (MonoBehaviour mb in monos)
                if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, "LateUpdate", null);

            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
        }

        /// <summary>Runs frames of step seconds until the given game time has passed.</summary>
        public static void Run(float seconds, float step = 0.05f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += step) Step(step);
        }

        /// <summary>Unloads the scene: every object but those kept with DontDestroyOnLoad, and resets the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                if (!go.dontDestroyOnLoad && go.transform.parent == null) DestroyNow(go);
            coroutines.RemoveAll(c => !c.owner);
            invokes.RemoveAll(i => !i.owner);
            toDestroy.Clear();
            // In this stub, the clock and frame count restart at zero on unload. In Unity,
            // Time.time and Time.frameCount keep counting from the start of the game across scene
            // loads.
            Time.time = 0;
            Time.frameCount = 0;
            Unloaded?.Invoke();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return objects.Where(g => !g.destroyed);
        }

        /// <summary>The awake behaviours at the start of a frame; each phase checks them again as it reaches them.</summary>
        static List<Behaviour> Behaviours()
        {
            return objects.SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.awoken && !b.destroyed).ToList();
        }

        internal static void QueueDestroy(Object o)
        {
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        /// <summary>
        /// No OnDestroy message is sent to the destroyed object's behaviours in this stub. Unity
        /// calls OnDestroy on them.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                StopCoroutinesUnder(go);
                go.transform.DetachFromParent();
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                // In this stub, destroying a Transform destroys its whole game object. Unity
                // refuses to destroy a Transform component, logs an error and leaves the object in
                // place.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        /// <summary>Calls a method by name on the behaviour's class or its bases, public or not; returns its result.</summary>
        internal static object CallMessage(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) return false;
            if (c.waitingFor is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
            if (c.waitingFor is YieldInstruction y) return !y.KeepWaiting;
            return true;
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                if (c.done) return;
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = top.Current;
                if (top.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (methodName == null || c.methodName == methodName)) c.done = true;
        }

        internal static void StopCoroutinesUnder(GameObject go)
        {
            foreach (Coroutine c in coroutines)
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.time + time));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == owner && i.method == method);
        }
    }
}
