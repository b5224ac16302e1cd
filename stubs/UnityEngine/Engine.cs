// Stand-in for Unity's player loop: the live objects, the lifecycle calls (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnGUI), coroutines and input events. The player host
// (stubs/Host) drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Only these messages are ever sent here; Unity also sends FixedUpdate,
        /// OnApplicationPause, OnApplicationQuit, collision messages and others, which never run
        /// here.
        /// </summary>
        enum Magic { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnGUI }

        static readonly string[] magicNames = Enum.GetNames(typeof(Magic));
        static readonly Dictionary<Type, MethodInfo[]> magicMethods = new Dictionary<Type, MethodInfo[]>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Action> posted = new List<Action>();

        // Every exception a callback threw: logged as an error and counted, the loop goes on.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Raised by Reset so the stand-ins can clear their static state.
        public static event Action Resetting;

        public static int frameCount { get; private set; }

        public static IEnumerable<GameObject> Roots
        {
            get { return new List<GameObject>(roots); }
        }

        // Runs the action at the start of the next frame, on the main thread.
        public static void Post(Action action)
        {
            lock (posted)
                posted.Add(action);
        }

        // A clean engine for the next test: no objects, no time, no input.
        public static void Reset()
        {
            foreach (GameObject root in roots)
                MarkDestroyed(root);
            roots.Clear();
            coroutines.Clear();
            lock (posted)
                posted.Clear();
            Exceptions.Clear();
            frameCount = 0;
            Time.Reset();
            Input.mousePosition = Vector3.zero;
            if (Resetting != null)
                Resetting();
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
                roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        public static void Frame()
        {
            frameCount++;
            Time.Advance();
            List<Action> actions;
            lock (posted)
            {
                actions = new List<Action>(posted);
                posted.Clear();
            }
            foreach (Action action in actions)
                Call(action);

            List<MonoBehaviour> behaviours = ActiveBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Call(b, Magic.Start);
                }
            }
            foreach (MonoBehaviour b in behaviours)
                if (b.started && IsLive(b))
                    Call(b, Magic.Update);
            RunCoroutines(false);
            foreach (MonoBehaviour b in behaviours)
                if (b.started && IsLive(b))
                    Call(b, Magic.LateUpdate);
            RunCoroutines(true);
        }

        // One IMGUI event: OnGUI runs once on every active, enabled behaviour.
        public static void SendGUIEvent(Event e)
        {
            // Frame never calls OnGUI, so OnGUI runs only for events sent through this method,
            // once each and with no Layout pass first, while Unity calls OnGUI with a Layout event
            // ahead of each other event, every frame.
            Event.current = e;
            try
            {
                foreach (MonoBehaviour b in ActiveBehaviours())
                    if (IsLive(b))
                        Call(b, Magic.OnGUI);
            }
            finally
            {
                Event.current = null;
            }
        }

        static bool IsLive(MonoBehaviour b)
        {
            return b.m_Enabled && !b.destroyed && b.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in new List<GameObject>(roots))
                CollectActive(root, list);
            return list;
        }

        static void CollectActive(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.activeSelfFlag)
                return;
            foreach (Component c in go.components)
                if (c is MonoBehaviour b && b.m_Enabled && b.awoken)
                    list.Add(b);
            foreach (Transform child in go.transform.children)
                CollectActive(child.gameObject, list);
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (b.awoken)
                return;
            b.awoken = true;
            Call(b, Magic.Awake);
            if (b.m_Enabled && b.gameObject.activeInHierarchy)
                Call(b, Magic.OnEnable);
        }

        // Activation changed for go and the part of its subtree that is active in itself.
        internal static void HierarchyActivated(GameObject go, bool active)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectSelfActive(go, objects);
            foreach (GameObject o in objects)
            {
                foreach (Component c in new List<Component>(o.components))
                {
                    if (!(c is MonoBehaviour b) || b.destroyed)
                        continue;
                    if (active)
                    {
                        if (!o.activeInHierarchy)
                            break;
                        if (!b.awoken)
                            Awaken(b);
                        else if (b.m_Enabled)
                            Call(b, Magic.OnEnable);
                    }
                    else
                    {
                        StopCoroutines(b, null);
                        if (b.awoken && b.m_Enabled)
                            Call(b, Magic.OnDisable);
                    }
                }
            }
        }

        static void CollectSelfActive(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
                if (child.gameObject.activeSelfFlag)
                    CollectSelfActive(child.gameObject, list);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour b && b.awoken && b.gameObject.activeInHierarchy)
                Call(b, b.m_Enabled ? Magic.OnEnable : Magic.OnDisable);
        }

        // Made live: the root of an Instantiate copy, after the whole copy is wired.
        internal static void MakeLive(GameObject root)
        {
            SetAsset(root, false);
            AddRoot(root);
            if (root.activeInHierarchy)
                HierarchyActivated(root, true);
        }

        static void SetAsset(GameObject go, bool asset)
        {
            go.isAsset = asset;
            foreach (Transform child in go.transform.children)
                SetAsset(child.gameObject, asset);
        }

        internal static void Destroy(Object obj)
        {
            // Everything happens during this call (the callbacks, the unlinking and the marking),
            // while Unity's Object.Destroy leaves the object in place until after the current
            // Update loop.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    HierarchyActivated(go, false);
                CallOnDestroy(go);
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.children.Remove(go.transform);
                roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b, null);
                    if (b.awoken && b.m_Enabled && b.gameObject.activeInHierarchy)
                        Call(b, Magic.OnDisable);
                    if (b.awoken)
                        Call(b, Magic.OnDestroy);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour b && b.awoken)
                    Call(b, Magic.OnDestroy);
            foreach (Transform child in go.transform.children)
                CallOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        internal static bool SendMessage(GameObject go, string methodName, object value)
        {
            bool received = false;
            int argCount = value == null ? 0 : 1;
            foreach (Component c in new List<Component>(go.components))
            {
                if (!(c is MonoBehaviour))
                    continue;
                MethodInfo method = FindMethod(c.GetType(), methodName, argCount);
                if (method == null)
                    continue;
                received = true;
                object[] args = argCount == 0 ? null : new object[] { value };
                Call(() => Invoke(method, c, args));
            }
            return received;
        }

        // The most derived method of that name and argument count, whatever its access.
        public static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length == argCount)
                        return m;
            return null;
        }

        // Invokes through reflection but lets the method's own exception through.
        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static void Call(MonoBehaviour b, Magic which)
        {
            if (b.magic == null)
            {
                MethodInfo[] methods;
                if (!magicMethods.TryGetValue(b.GetType(), out methods))
                {
                    methods = new MethodInfo[magicNames.Length];
                    for (int i = 0; i < methods.Length; i++)
                    {
                        MethodInfo m = FindMethod(b.GetType(), magicNames[i], 0);
                        // A method counts only if it returns void, so an IEnumerator Start never
                        // runs here, while Unity starts it as a coroutine.
                        methods[i] = m != null && m.ReturnType == typeof(void) ? m : null;
                    }
                    magicMethods[b.GetType()] = methods;
                }
                b.magic = new Action[methods.Length];
                for (int i = 0; i < methods.Length; i++)
                    if (methods[i] != null)
                        b.magic[i] = (Action)Delegate.CreateDelegate(typeof(Action), b, methods[i]);
            }
            Action action = b.magic[(int)which];
            if (action != null)
                Call(action);
        }

        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield and works out when it resumes.
        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            object yielded = c.routine.Current;
            // Only WaitForEndOfFrame and WaitForSeconds change the wait. Any other yielded value,
            // including a Coroutine or a nested IEnumerator, resumes on the next frame, while
            // Unity waits for a yielded coroutine to finish.
            c.atEndOfFrame = yielded is WaitForEndOfFrame;
            c.resumeFrame = frameCount + 1;
            c.resumeTime = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in new List<Coroutine>(coroutines))
            {
                if (c.done || c.atEndOfFrame != endOfFrame || frameCount < c.resumeFrame || Time.time < c.resumeTime)
                    continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // A null name stops all of them (the object went inactive or was destroyed).
        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName))
                    c.done = true;
        }
    }
}
