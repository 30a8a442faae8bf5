// Stand-in for Unity's player loop (stand-in only): scene registry, frame order, messages, coroutines, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double due;
        }

        private const int FixedStep = 0, FrameStep = 1, EndOfFrameStep = 2;
        private const double TimeTolerance = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        private static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> methodCache =
            new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();
        private static int phase;   // counts coroutine resume steps, so a routine never resumes in the step it yielded in

        // Set by Application.Unload().
        public static bool Ended { get; internal set; }

        public static void RunFrame()
        {
            if (Ended)
            {
                return;
            }
            Time.frameCount++;
            // Every frame here lasts exactly 0.02 seconds and runs FixedUpdate exactly once.
            // Unity's frame time varies, and it runs FixedUpdate zero or more times per frame to
            // keep pace with its fixed timestep.
            Time.now = Time.frameCount * 0.02;
            RunStarts();
            Broadcast("FixedUpdate");
            ResumeCoroutines(FixedStep);
            Broadcast("Update");
            RunInvokes();
            ResumeCoroutines(FrameStep);
            Animator.UpdateAll(Time.deltaTime);
            Broadcast("LateUpdate");
            ResumeCoroutines(EndOfFrameStep);
            // Deferred destructions from DestroyLater happen only here, after LateUpdate and after
            // the WaitForEndOfFrame coroutines, so those coroutines still see the objects. Unity
            // destroys them after the Update loop and before rendering, which already comes ahead
            // of WaitForEndOfFrame.
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            Input.EndFrame();
        }

        // Destroys everything at once and clears all state, for a fresh scene.
        public static void Reset()
        {
            DestroyAll();
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.frameCount = 0;
            Time.now = 0;
            Ended = false;
            Debug.Errors.Clear();
            Debug.Warnings.Clear();
            Input.Reset();
        }

        internal static void Unload()
        {
            DestroyAll();
            Ended = true;
        }

        private static void DestroyAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            pendingDestroy.Clear();
        }

        // Every live object in the scene, inactive ones included (for the host).
        public static IEnumerable<GameObject> AllObjects()
        {
            return objects.ToArray();
        }

        // Live components on objects active in the hierarchy, enabled if they are Behaviours.
        internal static IEnumerable<T> Active<T>() where T : Component
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (c is T t && !c.destroyed && (b == null || b.enabledFlag))
                    {
                        yield return t;
                    }
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var all = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        all.Add(mb);
                    }
                }
            }
            return all;
        }

        // Start for every enabled behaviour that has not had it, again for those that came alive meanwhile.
        private static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (!mb.destroyed && mb.enabledLive && !mb.started)
                    {
                        mb.started = true;
                        CallMessage(mb, "Start");
                        again = true;
                    }
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.destroyed && mb.enabledLive && mb.started)
                {
                    CallMessage(mb, message);
                }
            }
        }

        // --- Activation -------------------------------------------------------------------------------------

        // Applies a change of activeInHierarchy below go: Awake and OnEnable, or OnDisable and the end of
        // the coroutines.
        internal static void Refresh(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now == go.live || go.destroyed)
            {
                return;
            }
            go.live = now;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    if (!now)
                    {
                        StopCoroutines(b, null);
                    }
                    UpdateBehaviour(b);
                }
            }
            Transform t = go.transform;
            var children = new List<GameObject>();
            for (int i = 0; i < t.childCount; i++)
            {
                children.Add(t.GetChild(i).gameObject);
            }
            foreach (GameObject child in children)
            {
                Refresh(child);
            }
        }

        // Awake once the object is active; OnEnable/OnDisable when "enabled and active" changes.
        internal static void UpdateBehaviour(Behaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            bool goLive = b.gameObject.live;
            if (goLive && !b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake");
            }
            bool now = goLive && b.enabledFlag && !b.destroyed;
            if (now != b.enabledLive)
            {
                b.enabledLive = now;
                CallMessage(b, now ? "OnEnable" : "OnDisable");
            }
        }

        // --- Destruction ------------------------------------------------------------------------------------

        internal static void DestroyLater(Object obj)
        {
            if (Object.Alive(obj) && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        // OnDisable, then OnDestroy (for awoken ones), on every behaviour of obj and its children.
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            GameObject root = obj as GameObject;
            Component component = obj as Component;
            if (root == null && component == null)
            {
                obj.destroyed = true;
                return;
            }
            var all = new List<GameObject>();
            var parts = new List<Component>();
            if (root != null)
            {
                CollectTree(root, all);
                foreach (GameObject go in all)
                {
                    go.live = false;
                    parts.AddRange(go.components);
                }
            }
            else
            {
                parts.Add(component);
            }
            foreach (Component c in parts)
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    StopCoroutines(b, null);
                    if (b.enabledLive)
                    {
                        b.enabledLive = false;
                        CallMessage(b, "OnDisable");
                    }
                }
            }
            foreach (Component c in parts)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken)
                {
                    CallMessage(b, "OnDestroy");
                }
                c.destroyed = true;
            }
            if (root != null)
            {
                root.transform.Attach(null);
                foreach (GameObject go in all)
                {
                    go.destroyed = true;
                    objects.Remove(go);
                }
            }
            else
            {
                component.gameObject.components.Remove(component);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            for (int i = 0; i < go.transform.childCount; i++)
            {
                CollectTree(go.transform.GetChild(i).gameObject, all);
            }
        }

        // --- Messages ---------------------------------------------------------------------------------------

        // Methods of that name declared along the class chain, most derived first, of any access.
        private static List<MethodInfo> Methods(Type type, string name)
        {
            Dictionary<string, List<MethodInfo>> byName;
            if (!methodCache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, List<MethodInfo>>();
                methodCache[type] = byName;
            }
            List<MethodInfo> found;
            if (!byName.TryGetValue(name, out found))
            {
                found = new List<MethodInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(flags))
                    {
                        if (m.Name == name)
                        {
                            found.Add(m);
                        }
                    }
                }
                byName[name] = found;
            }
            return found;
        }

        private static MethodInfo Parameterless(Type type, string name)
        {
            foreach (MethodInfo m in Methods(type, name))
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        // The arguments for calling m with value (null: none); null if m cannot take it. Left-out
        // optional parameters take their defaults.
        private static object[] Arguments(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type type = ps[i].ParameterType;
                if (i == 0 && value != null && type.IsInstanceOfType(value))
                {
                    args[i] = value;
                }
                else if (ps[i].IsOptional)
                {
                    args[i] = Type.Missing;
                }
                else if (i == 0 && value == null && !type.IsValueType)
                {
                    args[i] = null;
                }
                else
                {
                    return null;
                }
            }
            return args;
        }

        // Calls a method on a script as Unity does: an exception is logged, not thrown; a returned
        // enumerator runs as a coroutine.
        private static void Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                // Any message called this way that returns an enumerator starts a coroutine here,
                // Awake and Update included. Unity runs only some messages, such as Start, as
                // coroutines.
                IEnumerator routine = m.Invoke(target, args) as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(target, routine, m.Name);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }

        private static void CallMessage(Behaviour b, string message)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            MethodInfo m = mb == null ? null : Parameterless(mb.GetType(), message);
            if (m != null)
            {
                Call(mb, m, null);
            }
        }

        // On each script of an active object, the first method of that name whose parameter takes the value
        // (or one without parameters); disabled scripts get it too.
        internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                {
                    continue;
                }
                MethodInfo best = null;
                object[] bestArgs = null;
                foreach (MethodInfo m in Methods(mb.GetType(), methodName))
                {
                    object[] args = Arguments(m, value);
                    // A method that takes the value wins over one that leaves it out.
                    if (args != null && (best == null || (TakesValue(args, value) && !TakesValue(bestArgs, value))))
                    {
                        best = m;
                        bestArgs = args;
                    }
                }
                if (best != null)
                {
                    received = true;
                    Call(mb, best, bestArgs);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private static bool TakesValue(object[] args, object value)
        {
            return value != null && args.Length > 0 && ReferenceEquals(args[0], value);
        }

        // --- Invoke -----------------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
        {
            MethodInfo m = Parameterless(owner.GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeTimer { owner = owner, method = m, due = Time.now + time });
        }

        private static void RunInvokes()
        {
            foreach (InvokeTimer timer in invokes.ToArray())
            {
                if (Time.now >= timer.due - TimeTolerance)
                {
                    invokes.Remove(timer);
                    if (!timer.owner.destroyed)
                    {
                        Call(timer.owner, timer.method, null);
                    }
                }
            }
        }

        // --- Coroutines -------------------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value)
        {
            foreach (MethodInfo m in Methods(owner.GetType(), methodName))
            {
                object[] args = Arguments(m, value);
                if (args != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                {
                    try
                    {
                        return StartCoroutine(owner, (IEnumerator)m.Invoke(owner, args), methodName);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException.ToString());
                        return null;
                    }
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        // Stops the coroutines of owner; only those started by that name if one is given.
        internal static void StopCoroutines(Behaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (ReferenceEquals(co.owner, owner) && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        // Runs the routine to its next yield and notes what it waits for.
        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            object wait = co.routine.Current;
            IEnumerator nested = wait as IEnumerator;
            if (nested != null)
            {
                wait = StartCoroutine(co.owner, nested, null);
            }
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null)
            {
                co.due = Time.now + seconds.seconds;
            }
            co.waitFor = wait;
            co.waitFrame = Time.frameCount;
            co.waitPhase = phase;
        }

        private static void ResumeCoroutines(int step)
        {
            phase++;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.waitPhase < phase && Ready(co, step))
                {
                    Step(co);
                }
            }
        }

        private static bool Ready(Coroutine co, int step)
        {
            object wait = co.waitFor;
            if (wait is WaitForFixedUpdate)
            {
                return step == FixedStep;
            }
            if (wait is WaitForEndOfFrame)
            {
                return step == EndOfFrameStep;
            }
            if (step != FrameStep || co.waitFrame >= Time.frameCount)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.now >= co.due - TimeTolerance;
            }
            CustomYieldInstruction custom = wait as CustomYieldInstruction;
            if (custom != null)
            {
                return !custom.keepWaiting;
            }
            Coroutine child = wait as Coroutine;
            return child == null || child.done;
        }
    }
}
