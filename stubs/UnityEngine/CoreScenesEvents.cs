// Stand-in for UnityEngine.SceneManagement and UnityEngine.Events: scenes made by registered builders, UnityEvent with persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static readonly List<string> _order = new List<string>();
        static Scene _active = new Scene { name = "", buildIndex = -1 };

        /// <summary>Stand-in's own: the code that builds the named scene's objects (the scene file's part).</summary>
        public static void RegisterSceneBuilder(string name, Action builder)
        {
            if (!_builders.ContainsKey(name)) _order.Add(name);
            _builders[name] = builder;
        }

        public static Scene GetActiveScene() => _active;

        /// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones) at once, then runs the scene's builder.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!_builders.TryGetValue(sceneName, out var builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // Unity tears down the old scene and builds the new one when the current frame ends.
            // Here both happen inside this call, so code after LoadScene already runs against the
            // new scene.
            Engine.UnloadScene();
            ResourceLoader.ClearSceneIds();
            _active = new Scene { name = sceneName, buildIndex = _order.IndexOf(sceneName) };
            ResourceLoader.BeginScene();
            try { builder(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { ResourceLoader.EndScene(); }
        }
        /// <summary>
        /// Unity loads the scene in the background over later frames and returns an operation that
        /// reports its progress. Here the scene is fully loaded before this returns, and the
        /// returned operation is created with no link to that load.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>An inspector-wired call: target object, method name, optional fixed argument.</summary>
    internal sealed class PersistentCall
    {
        public Object Target;
        public string Method;
        public bool HasArg;
        public object Arg;

        public void Invoke(object[] dynamicArgs)
        {
            if (!Object.IsAlive(Target)) return;
            int want = HasArg ? 1 : dynamicArgs.Length;
            MethodInfo m = Find(Target.GetType(), Method, want, HasArg ? Arg?.GetType() : null) ?? (HasArg ? null : Find(Target.GetType(), Method, 0, null));
            if (m == null)
            {
                Debug.LogError("UnityEvent: method " + Method + " not found on " + Target);
                return;
            }
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : HasArg ? new[] { Convert(Arg, ps[0].ParameterType) } : dynamicArgs;
            try { m.Invoke(Target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e, Target); }
        }

        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return Enum.ToObject(t, System.Convert.ToInt32(v));
            return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        static MethodInfo Find(Type t, string name, int argCount, Type argType)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo any = null;
            for (var cur = t; cur != null; cur = cur.BaseType)
                foreach (var m in cur.GetMethods(F | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.GetParameters().Length != argCount) continue;
                    if (argType == null || argCount == 0 || m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)) return m;
                    any = any ?? m;
                }
            return any;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<PersistentCall> _persistent = new List<PersistentCall>();
        /// <summary>Stand-in's own: adds an inspector-style (persistent) call; RemoveAllListeners keeps it.</summary>
        public void AddPersistentCall(Object target, string method) =>
            _persistent.Add(new PersistentCall { Target = target, Method = method });
        public void AddPersistentCall(Object target, string method, object argument) =>
            _persistent.Add(new PersistentCall { Target = target, Method = method, HasArg = true, Arg = argument });

        /// <summary>As in Unity, a call whose target is a destroyed Object is skipped.</summary>
        internal static bool AllowInvoke(Delegate call) => !(call.Target is Object o) || Object.IsAlive(o);

        internal void InvokePersistent(object[] args)
        {
            foreach (var p in _persistent.ToArray()) p.Invoke(args);
        }

        internal void CopyPersistentFrom(UnityEventBase src, Func<Object, Object> remap)
        {
            _persistent = new List<PersistentCall>();
            foreach (var p in src._persistent)
                _persistent.Add(new PersistentCall { Target = remap(p.Target), Method = p.Method, HasArg = p.HasArg, Arg = p.Arg });
        }
        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => _calls.Add(call);
        public void RemoveListener(UnityAction call) => _calls.Remove(call);
        public override void RemoveAllListeners() => _calls.Clear();
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var c in _calls.ToArray()) if (AllowInvoke(c)) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _calls.Remove(call);
        public override void RemoveAllListeners() => _calls.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var c in _calls.ToArray()) if (AllowInvoke(c)) c(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> _calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => _calls.Remove(call);
        public override void RemoveAllListeners() => _calls.Clear();
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (var c in _calls.ToArray()) if (AllowInvoke(c)) c(arg0, arg1);
        }
    }
}
