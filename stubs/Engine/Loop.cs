// Stand-in for the engine's player loop: messages, coroutines and game time. Engine is stand-in API for the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step advances game time by exactly this amount, unlike Unity, where the frame time
        /// follows the real time the frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static bool loading;

        // Other stand-in parts clear their static state here.
        public static event Action Resetting;

        public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }

        public static IEnumerable<GameObject> RootObjects { get { return objects.Where(o => o.transform.parent is null).ToList(); } }

        // Builds a scene as the engine loads one: fields are set before any Awake, then the active objects wake.
        public static void LoadScene(Action build)
        {
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in Objects.Where(o => o.transform.parent is null))
                HierarchyChanged(go, false);
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            // The engine starts new behaviours before the frame's physics, then updates.
            foreach (Behaviour b in Live().Where(b => !b.started).ToList())
            {
                if (b.destroyed || !b.isActiveAndEnabled)
                    continue;
                b.started = true;
                Messages.Call(b, "Start", null);
            }
            // Physics is stepped once per frame by that frame's deltaTime, unlike Unity, which
            // steps it at a fixed timestep, zero or more times in a frame.
            Physics.Simulate(Time.deltaTime);
            Send("Update");
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done)
                    co.Resume();
            coroutines.RemoveAll(c => c.done);
            foreach (GameObject go in Objects.Where(o => o.activeInHierarchy))
                foreach (Component c in go.components.ToList())
                    if (!c.destroyed && (!(c is Behaviour b) || b.enabled))
                        c.EngineFrame(Time.deltaTime);
            foreach (var entry in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(entry);
                Object.DestroyImmediate(entry.obj);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.RoundToInt(seconds / FrameTime); i < n; i++)
                Step();
        }

        // Steps frames until the condition holds or the time runs out; tells which.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (int i = 0, n = Mathf.RoundToInt(maxSeconds / FrameTime); i < n && !condition(); i++)
                Step();
            return condition();
        }

        public static void Quit()
        {
            foreach (Behaviour b in Live().ToList())
                Messages.Call(b, "OnApplicationQuit", null);
        }

        // Destroys every object and sets the clock back, for a new run in the same process.
        public static void Reset()
        {
            loading = false;
            foreach (GameObject go in RootObjects)
                go.DestroyNow();
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Time.Reset();
            Resetting?.Invoke();
        }

        static IEnumerable<Behaviour> Live()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>()).Where(b => b.awoken && b.enabled);
        }

        static void Send(string message)
        {
            foreach (Behaviour b in Live().Where(b => b.started).ToList())
                if (!b.destroyed && b.isActiveAndEnabled)
                    Messages.Call(b, message, null);
        }

        // Awake (once) and OnEnable for a component that has come into an active hierarchy.
        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake", null);
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                Enable(b);
        }

        internal static void Enable(Behaviour b) { Messages.Call(b, "OnEnable", null); }

        // Sends the activation messages to a subtree whose activeInHierarchy may have changed.
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (loading)
                return;
            bool now = go.activeInHierarchy;
            if (now == wasActive)
                return;
            if (now)
            {
                foreach (Component c in go.components.ToList())
                    Activate(c);
            }
            else
            {
                // Going inactive here only stops coroutines and sends no OnDisable, unlike Unity,
                // which calls OnDisable on each enabled behaviour of an object that leaves the
                // active hierarchy.
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                {
                    if (b is MonoBehaviour m)
                        m.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    HierarchyChanged(child.gameObject, wasActive);
        }
    }

    // Calls a message by name: the most derived declaration, of any access level.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (cache.TryGetValue((type, name, args), out MethodInfo found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod);
            return cache[(type, name, args)] = found;
        }

        internal static bool Call(Component target, string name, object arg)
        {
            MethodInfo method = (arg != null ? Find(target.GetType(), name, 1) : null) ?? Find(target.GetType(), name, 0);
            if (method == null && arg == null)
                method = Find(target.GetType(), name, 1);
            if (method == null)
                return false;
            object[] args = method.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + target.GetType().Name + "." + name + "\n" + e.InnerException.StackTrace);
            }
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// This advances by the fixed frame time in each Step, unlike Unity, where it reads the
        /// real time elapsed since startup.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float waitUntil;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        // Called once a frame: resumes the routine when what it waits for has come, not in the frame it last ran.
        internal void Resume()
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Stop();
                return;
            }
            if (steppedFrame == Time.frameCount)
                return;
            switch (waitingFor)
            {
                case WaitForSeconds _ when Time.time < waitUntil:
                case AsyncOperation op when !op.isDone:
                case Coroutine co when !co.done:
                    return;
            }
            Step();
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + " in a coroutine of " + owner.GetType().Name + "\n" + e.StackTrace);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        Stop();
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is WaitForSeconds wait)
                    waitUntil = Time.time + wait.seconds;
                else if (waitingFor is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                return;
            }
        }
    }
}
