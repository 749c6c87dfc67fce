// Stand-in for the Unity player loop: object registry, messages, activation, Instantiate/Destroy, coroutines, frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, MethodInfo[]> _sets = new Dictionary<Type, MethodInfo[]>();
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Component> _updaters = new List<Component>();
        static readonly List<Component> _startQueue = new List<Component>();
        static readonly List<(Object obj, float time)> _destroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static bool _compact;

        // ---- reflection ----
        internal static MethodInfo FindMethod(Type t, string name, int preferredArgs)
        {
            var key = (t, name, preferredArgs);
            if (_methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null;
            for (var cur = t; cur != null && cur != typeof(Object); cur = cur.BaseType)
            {
                foreach (var m in cur.GetMethods(Inst))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1) continue;
                    if (best == null || (n == preferredArgs && best.GetParameters().Length != preferredArgs)) best = m;
                }
                if (best != null) break;
            }
            _methods[key] = best;
            return best;
        }

        /// <summary>FixedUpdate, Update and LateUpdate of a type (null when absent).</summary>
        static MethodInfo[] Messages(Type t)
        {
            if (!_sets.TryGetValue(t, out var s))
            {
                s = new MethodInfo[3];
                // These three are the only per-frame messages the stub's loop runs; Unity also
                // sends others, such as OnGUI, and physics and rendering callbacks, none of which
                // are called here.
                string[] names = { "FixedUpdate", "Update", "LateUpdate" };
                for (int i = 0; i < 3; i++)
                {
                    var m = FindMethod(t, names[i], 0);
                    s[i] = m?.GetParameters().Length == 0 ? m : null;
                }
                _sets[t] = s;
            }
            return s;
        }

        /// <summary>Calls a message by name; exceptions are logged. Returns whether a receiver existed.</summary>
        internal static bool Send(object target, string name, object arg, bool withArg)
        {
            var m = FindMethod(target.GetType(), name, withArg && arg != null ? 1 : 0);
            if (m == null || (!withArg && m.GetParameters().Length > 0)) return false;
            Call(target, m, arg);
            return true;
        }

        internal static void Call(object target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { arg };
                var r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex, target as Object);
            }
        }

        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (name == null) return null;
            if (!_types.TryGetValue(name, out var t)) _types[name] = t = SearchType(name);
            return t;
        }

        static bool _loadedAll;
        static Type SearchType(string name)
        {
            if (!_loadedAll)
            {
                // game assemblies load lazily: load the ones beside us so their types can be found by name
                _loadedAll = true;
                foreach (var f in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    var n = System.IO.Path.GetFileNameWithoutExtension(f);
                    if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n.StartsWith("Newtonsoft")) continue;
                    try { Assembly.Load(new AssemblyName(n)); } catch (Exception) { }
                }
            }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name, false);
                if (t != null) return t;
            }
            Type byName = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null || t.Name != name) continue;
                    if (byName == null || (typeof(Object).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(byName))) byName = t;
                }
            }
            return byName;
        }

        /// <summary>Runs the parameterless constructor (field initialisers); without one, an uninitialised object as Unity makes.</summary>
        internal static object NewInstance(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        // ---- registry ----
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var go in _objects.ToArray()) if (!go._destroyed) yield return go;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (var go in LiveObjects()) if (includeInactive || go.activeInHierarchy) yield return go;
                yield break;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || !typeof(Component).IsAssignableFrom(type) && !type.IsInterface)
            {
                foreach (var o in Resources.Loaded()) if (type.IsInstanceOfType(o) && Object.IsAlive(o)) yield return o;
                if (!type.IsAssignableFrom(typeof(Component))) yield break;
            }
            foreach (var go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go._components.ToArray())
                    if (type.IsInstanceOfType(c) && !c._destroyed) yield return c;
            }
        }

        internal static List<T> Collect<T>(GameObject go, bool children, bool parents, bool includeInactive, bool first = false)
        {
            var r = new List<T>();
            void Scan(GameObject g)
            {
                if (!includeInactive && !g.ActiveChain) return;
                foreach (var c in g._components)
                    if (c is T t) { r.Add(t); if (first) return; }
            }
            if (children)
            {
                var stack = new Stack<Transform>();
                stack.Push(go._transform);
                while (stack.Count > 0 && !(first && r.Count > 0))
                {
                    var t = stack.Pop();
                    if (!includeInactive && !t.gameObject._activeSelf) continue;
                    Scan(t.gameObject);
                    for (int i = t._children.Count - 1; i >= 0; i--) stack.Push(t._children[i]);
                }
            }
            else if (parents)
            {
                for (var t = go._transform; t != null && !(first && r.Count > 0); t = t._parent) Scan(t.gameObject);
            }
            else
            {
                foreach (var c in go._components) if (c is T t) r.Add(t);
            }
            return r;
        }

        internal static bool IsEnabled(Component c) => !(c is Behaviour b) || b._enabled;

        internal static Component AttachComponent(GameObject go, Type type)
        {
            var prev = Component._constructingFor;
            Component._constructingFor = go;
            Component c;
            try { c = (Component)NewInstance(type); }
            finally { Component._constructingFor = prev; }
            c._gameObject = go;
            c._native = true;
            if (c is Transform t)
            {
                var old = go._transform;
                if (old != null)
                {
                    t.CopyFrom(old);
                    t._parent = old._parent;
                    if (t._parent != null) t._parent._children[IndexOfRef(t._parent._children, old)] = t;
                    t._children.AddRange(old._children);
                    foreach (var ch in t._children) ch._parent = t;
                    go._components[0] = t;
                    old._destroyed = true;
                }
                else go._components.Add(t);
                go._transform = t;
            }
            else go._components.Add(c);
            SerialRules.FillDefaults(c);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: invalid type " + type);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);
            if (typeof(Transform).IsAssignableFrom(type) && go._transform != null && go._transform.GetType() == type) return go._transform;
            var c = AttachComponent(go, type);
            if (go._inScene) RegisterComponent(c);
            if (go.activeInHierarchy) Wake(c);
            return c;
        }

        internal static void RegisterTree(GameObject go)
        {
            go._inScene = true;
            _objects.Add(go);
            foreach (var c in go._components) RegisterComponent(c);
            foreach (var ch in go._transform._children.ToArray()) RegisterTree(ch.gameObject);
        }

        static void RegisterComponent(Component c)
        {
            c._messages = Messages(c.GetType());
            if (Array.Exists(c._messages, m => m != null)) _updaters.Add(c);
        }

        // ---- activation ----
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go._components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c._destroyed) Wake(c);
            }
            foreach (var ch in go._transform._children.ToArray())
                if (ch.gameObject._activeSelf) Activate(ch.gameObject);
        }

        static void Wake(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake", null, false);
            }
            if (!c._destroyed && IsEnabled(c) && !c._enabledState && c._gameObject.activeInHierarchy) Enable(c);
        }

        static void Enable(Component c)
        {
            c._enabledState = true;
            if (!c._started && !c._startQueued) { c._startQueued = true; _startQueue.Add(c); }
            Send(c, "OnEnable", null, false);
        }

        static void Disable(Component c)
        {
            c._enabledState = false;
            Send(c, "OnDisable", null, false);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c._enabledState) Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }
            foreach (var ch in go._transform._children.ToArray())
                if (ch.gameObject._activeSelf) Deactivate(ch.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b._gameObject == null || !b._gameObject.activeInHierarchy || !b._awoken || b._destroyed) return;
            if (b._enabled && !b._enabledState) Enable(b);
            else if (!b._enabled && b._enabledState) Disable(b);
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)NewInstance(so.GetType());
                copy._native = true;
                copy.name = so.name + "(Clone)";
                SerialRules.CopyFields(so, copy, new Dictionary<Object, Object>());
                Send(copy, "Awake", null, false);
                Send(copy, "OnEnable", null, false);
                return copy;
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Instantiate: unsupported object " + original);
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(src, map);
            SerialRules.CopyAll(map);
            clone.name = src.name + "(Clone)";
            var t = clone._transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            }
            else if (pos.HasValue)
            {
                t._localPosition = pos.Value;
                t._localRotation = rot.Value;
            }
            if (parent == null || parent.gameObject._inScene) RegisterTree(clone);
            if (clone.activeInHierarchy) Activate(clone);
            return map[original];
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            map[src] = go;
            go._activeSelf = src._activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isStatic = src.isStatic;
            foreach (var c in src._components)
            {
                Component nc;
                if (c is Transform st)
                {
                    nc = st.GetType() == typeof(Transform) ? go._transform : AttachComponent(go, st.GetType());
                    ((Transform)nc).CopyFrom(st);
                }
                else
                {
                    nc = AttachComponent(go, c.GetType());
                    if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
                }
                map[c] = nc;
            }
            foreach (var ch in src._transform._children)
            {
                var cc = CloneTree(ch.gameObject, map);
                cc._transform._parent = go._transform;
                go._transform._children.Add(cc._transform);
            }
            return go;
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            _destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var all = new List<GameObject>();
                void Gather(GameObject g) { all.Add(g); foreach (var ch in g._transform._children) Gather(ch.gameObject); }
                Gather(go);
                foreach (var g in all)
                    foreach (var c in g._components.ToArray())
                        if (c._awoken && !c._destroyed) Send(c, "OnDestroy", null, false);
                foreach (var g in all)
                {
                    foreach (var c in g._components)
                    {
                        c._destroyed = true;
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
                    g._destroyed = true;
                }
                var siblings = go._transform._parent?._children;
                if (siblings != null) siblings.RemoveAt(IndexOfRef(siblings, go._transform));
                _compact = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                if (c._enabledState) Disable(c);
                if (c._awoken) Send(c, "OnDestroy", null, false);
                c._destroyed = true;
                var list = c._gameObject?._components;
                if (list != null && IndexOfRef(list, c) >= 0) list.RemoveAt(IndexOfRef(list, c));
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                _compact = true;
            }
            else
            {
                if (obj is ScriptableObject) { Send(obj, "OnDisable", null, false); Send(obj, "OnDestroy", null, false); }
                obj._destroyed = true;
            }
        }

        static void ProcessDestroys()
        {
            for (int i = 0; i < _destroyQueue.Count; i++)
            {
                var (obj, time) = _destroyQueue[i];
                if (time > Time.time) continue;
                _destroyQueue.RemoveAt(i--);
                DestroyNow(obj);
            }
            Compact();
        }

        static void Compact()
        {
            if (!_compact) return;
            _compact = false;
            _objects.RemoveAll(g => g._destroyed);
            _updaters.RemoveAll(c => c._destroyed);
            _startQueue.RemoveAll(c => c._destroyed);
        }

        /// <summary>Destroys every scene object that is not marked DontDestroyOnLoad, at once.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in _objects.ToArray())
                if (!go._destroyed && go._transform._parent == null && !go._dontDestroy) DestroyNow(go);
            _destroyQueue.RemoveAll(e => e.obj._destroyed);
            Compact();
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner._gameObject == null || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in _coroutines)
                if (c._owner == owner && !c._done && match(c)) c._done = true;
        }

        /// <summary>Resumes coroutines whose wait is over. phase: 0 = after Update, 1 = after a fixed step, 2 = end of frame.</summary>
        static void RunCoroutines(int phase)
        {
            foreach (var c in _coroutines.ToArray())
                if (!c._done && c.Ready(phase)) c.Step();
            _coroutines.RemoveAll(c => c._done);
        }

        // ---- frame ----
        static void RunStarts()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var ready = _startQueue.FindAll(c => !c._destroyed && c._enabledState);
                if (ready.Count == 0) return;
                foreach (var c in ready)
                {
                    _startQueue.Remove(c);
                    c._startQueued = false;
                    if (c._destroyed || !c._enabledState || c._started) continue;
                    c._started = true;
                    Send(c, "Start", null, false);
                }
            }
        }

        static void RunUpdates(int kind)
        {
            foreach (var c in _updaters.ToArray())
            {
                if (c._destroyed || !c._started || !c._enabledState) continue;
                if (c._messages[kind] != null) Call(c, c._messages[kind], null);
            }
        }

        internal static void RunFrame(float dt)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            RunStarts();
            int steps = Time.FixedSteps();
            for (int i = 0; i < steps; i++)
            {
                Time.BeginFixed();
                RunUpdates(0);
                Hook(() => Physics2D.Simulate(Time.fixedDeltaTime));
                Time.EndFixed();
                RunCoroutines(1);
            }
            RunStarts();
            RunUpdates(1);
            RunCoroutines(0);
            Hook(() => DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime));
            Hook(() => Unity.Entities.World.UpdateSystems());
            RunUpdates(2);
            RunCoroutines(2);
            ProcessDestroys();
        }

        static void Hook(Action a)
        {
            try { a(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go._components.ToArray())
                        if (!c._destroyed && c._awoken && IsEnabled(c)) Send(c, message, arg, arg != null);
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit is sent; Unity follows quitting with OnDisable and OnDestroy
            // as objects are torn down, which this stub does not send.
            foreach (var go in LiveObjects())
                foreach (var c in go._components.ToArray())
                    if (!c._destroyed && c._awoken) Send(c, "OnApplicationQuit", null, false);
        }

        /// <summary>Drops every object and queue (a fresh world), for tests.</summary>
        internal static void Reset()
        {
            foreach (var go in _objects) { go._destroyed = true; foreach (var c in go._components) c._destroyed = true; }
            _objects.Clear(); _updaters.Clear(); _startQueue.Clear(); _destroyQueue.Clear(); _coroutines.Clear();
        }
    }

    /// <summary>The frame loop that the host calls (stand-in's own entry point).</summary>
    public static class EngineLoop
    {
        /// <summary>Runs one frame: Time, FixedUpdate + physics, Start, Update, coroutines, tweens, ECS systems, LateUpdate, destroys.</summary>
        public static void RunFrame(float deltaTime) => Engine.RunFrame(deltaTime);
        /// <summary>Runs frames of deltaTime until the given seconds of unscaled time have passed.</summary>
        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += deltaTime) Engine.RunFrame(deltaTime);
        }
        /// <summary>Calls a message (e.g. "OnApplicationPause", true) on every enabled component of active objects.</summary>
        public static void Broadcast(string message, object arg = null) => Engine.Broadcast(message, arg);
        /// <summary>Sends OnApplicationQuit to all live behaviours.</summary>
        public static void Quit() => Engine.Quit();
        /// <summary>Forgets all scene objects, queues, time and input (for tests that want a clean world).</summary>
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.ResetAll();
        }
    }

    public static class Time
    {
        static float _fixedTimeAcc;
        static bool _inFixed;
        static float _deltaTime;
        static double _time, _fixedTime; // double as in Unity, so waits don't drift as the run gets long
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => _inFixed ? fixedDeltaTime : _deltaTime;
        public static double timeAsDouble => _inFixed ? _fixedTime : _time;
        public static float time => (float)timeAsDouble;
        public static float fixedTime => (float)_fixedTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// In this stub this is the sum of the frame times passed to RunFrame, not wall-clock
        /// seconds as in Unity, so anything timed by it advances only as frames are run.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            _deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
            _time += _deltaTime;
            _fixedTimeAcc += _deltaTime;
        }
        internal static int FixedSteps()
        {
            int n = 0;
            // The cap of 50 fixed steps a frame is this stub's own; Unity limits catch-up only
            // through maximumDeltaTime, which already clamps the accumulated time here (0.333 s at
            // 0.02 s a step gives about 16 steps).
            while (_fixedTimeAcc >= fixedDeltaTime - 1e-6f && n < 50)
            {
                _fixedTimeAcc -= fixedDeltaTime;
                n++;
            }
            return n;
        }
        internal static void BeginFixed() { _inFixed = true; _fixedTime += fixedDeltaTime; }
        internal static void EndFixed() { _inFixed = false; }
        internal static void Reset()
        {
            _fixedTimeAcc = 0; _deltaTime = 0; _time = 0; _fixedTime = 0; unscaledDeltaTime = 0; unscaledTime = 0; frameCount = 0;
            timeScale = 1f;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal double _waitUntil;
        internal bool _done;
        internal int _yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            _owner = owner; _root = root;
            _stack.Push(root);
        }

        internal bool Ready(int phase)
        {
            if (_wait is WaitForFixedUpdate) return phase == 1;
            if (_wait is WaitForEndOfFrame) return phase == 2;
            if (phase != 0 || Time.frameCount <= _yieldFrame) return false;
            switch (_wait)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= _waitUntil;
                case Coroutine c: return c._done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!_done)
            {
                if (_owner._destroyed) { _done = true; return; }
                var e = _stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex, _owner);
                    _done = true;
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count > 0) continue;
                    _done = true;
                    foreach (var w in Engine._coroutines.ToArray())
                        if (w._wait == this && !w._done) w.Step();
                    return;
                }
                var y = e.Current;
                if (y is IEnumerator nested) { _stack.Push(nested); continue; }
                _wait = y;
                _yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws) _waitUntil = Time.timeAsDouble + ws._seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float _until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // The deadline is measured in the summed frame times given to RunFrame, not in
                // real elapsed time as in Unity.
                if (_until < 0f) _until = Time.unscaledTime + waitTime;
                if (Time.unscaledTime < _until) return true;
                _until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Fixed at done unless set internally, while Unity's value tracks the progress of a real
        /// operation.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }
}
