// Stand-in for UnityEngine Debug, Application, Screen, PlayerPrefs, Gizmos, LayerMask, AnimationCurve and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Stand-in's own: every logged line (with its prefix) is raised here.</summary>
        public static event Action<LogType, string> Logged;
        /// <summary>Stand-in's own: the last logged lines (at most 5000).</summary>
        public static readonly List<string> History = new List<string>();
        /// <summary>Stand-in's own: print logged lines to the console (default true).</summary>
        public static bool WriteToConsole = true;

        static void Write(LogType type, string msg)
        {
            string line = (type == LogType.Warning ? "[Warning] " : type == LogType.Error || type == LogType.Assert ? "[Error] "
                : type == LogType.Exception ? "[Exception] " : "") + msg;
            lock (History)
            {
                History.Add(line);
                if (History.Count > 5000) History.RemoveRange(0, 1000);
            }
            if (WriteToConsole) Console.WriteLine(line);
            Logged?.Invoke(type, line);
        }

        public static void Log(object message) => Write(LogType.Log, Str(message));
        /// <summary>
        /// The context object is ignored here. Unity uses it to highlight that object when the
        /// console entry is selected.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, Str(message));
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Str(message));
        public static void LogError(object message) => Write(LogType.Error, Str(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, Str(message));
        /// <summary>
        /// Unity logs the exception with its full stack trace. This stub keeps only the type name,
        /// the message and the first stack frame.
        /// </summary>
        public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message + " " + Where(e));
        public static void LogException(Exception e, Object context) => LogException(e);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        /// <summary>
        /// Draws nothing in this stub. Unity shows the line in the Scene view, and in the Game view
        /// when gizmos are on.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }

        static string Str(object o) => o == null ? "Null" : o.ToString();
        static string Where(Exception e)
        {
            var st = e.StackTrace;
            if (string.IsNullOrEmpty(st)) return "";
            var first = st.Split('\n')[0].Trim();
            return "(" + first + ")";
        }
    }

    public static class Application
    {
        static string _dataPath;
        /// <summary>Stand-in's own: true after Application.Quit was called; the host stops its loop.</summary>
        public static bool QuitRequested { get; private set; }
        /// <summary>
        /// Unity picks a per-platform folder named after the company and product. This stub uses
        /// the GAME_DATA_DIR environment variable if it is set, else a folder under the system temp
        /// path.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    SetPersistentDataPath(string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "unity-standin-data") : env);
                }
                return _dataPath;
            }
        }
        /// <summary>Stand-in's own: where PlayerPrefs and saves go (folder is created).</summary>
        public static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            _dataPath = path;
            PlayerPrefs.Reload();
        }
        /// <summary>
        /// Fixed to false in this stub.
        /// </summary>
        public static bool isEditor => false;
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            EngineLoop.Quit();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and Screen.height are read-only and follow the actual window. Here
        /// they are settable and start at 1920 by 1080.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> _values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload() => _values = null;
        static Dictionary<string, JToken> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, JToken>();
                var f = FilePath;
                if (File.Exists(f))
                    foreach (var p in JObject.Parse(File.ReadAllText(f)).Properties()) _values[p.Name] = p.Value;
                return _values;
            }
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>
        /// Each setter here rewrites the whole JSON file immediately. Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && (v.Type == JTokenType.Integer || v.Type == JTokenType.Float) ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && (v.Type == JTokenType.Integer || v.Type == JTokenType.Float) ? (float)v : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Values) o[kv.Key] = kv.Value;
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Gizmos draw nothing in this stub. Unity draws them in the Scene view during
        /// OnDrawGizmos.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public struct LayerMask
    {
        [SerializeField] int _mask;
        static string[] _names;
        static HashSet<(int, int)> _ignored;

        public int value { get => _mask; set => _mask = value; }
        public static implicit operator int(LayerMask m) => m._mask;
        public static implicit operator LayerMask(int v) => new LayerMask { _mask = v };

        static void Load()
        {
            if (_names != null) return;
            _names = new string[32];
            _ignored = new HashSet<(int, int)>();
            // Unity takes layer names from the project's tag manager settings. This stub reads
            // them from Layers.json, and without that file only layer 0 is named. Unity also has
            // built-in layers such as Ignore Raycast, Water and UI.
            var f = Path.Combine(Resources.Root, "Layers.json");
            if (!File.Exists(f))
            {
                _names[0] = "Default";
                return;
            }
            var j = JObject.Parse(File.ReadAllText(f));
            foreach (var p in ((JObject)j["layers"]).Properties()) _names[int.Parse(p.Name)] = (string)p.Value;
            if (j["ignoreCollisions"] is JArray pairs)
                foreach (JArray pr in pairs)
                {
                    int a = NameToLayer((string)pr[0]), b = NameToLayer(pr.Count > 1 ? (string)pr[1] : (string)pr[0]);
                    if (a >= 0 && b >= 0) { _ignored.Add((a, b)); _ignored.Add((b, a)); }
                }
        }
        public static int NameToLayer(string layerName)
        {
            Load();
            return Array.IndexOf(_names, layerName);
        }
        public static string LayerToName(int layer)
        {
            Load();
            return layer >= 0 && layer < 32 ? _names[layer] ?? "" : "";
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
        /// <summary>Stand-in's own: whether 2D physics lets layers a and b touch (the project's collision matrix).</summary>
        public static bool CollidesWith(int a, int b)
        {
            Load();
            return !_ignored.Contains((a, b));
        }
        /// <summary>Stand-in's own: change the collision matrix at run time.</summary>
        public static void SetIgnore(int a, int b, bool ignore)
        {
            Load();
            if (ignore) { _ignored.Add((a, b)); _ignored.Add((b, a)); }
            else { _ignored.Remove((a, b)); _ignored.Remove((b, a)); }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length => keys.Length;
        public Keyframe this[int i] => keys[i];
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float s = t1 != t0 ? (v1 - v0) / (t1 - t0) : 0f;
            return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
        }
        /// <summary>Cubic Hermite between the two keys around t; clamped outside the key range.</summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            var last = keys[keys.Length - 1];
            if (t >= last.time) return last.value;
            int i = 0;
            while (keys[i + 1].time < t) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
            return (2 * u3 - 3 * u2 + 1) * a.value + (u3 - 2 * u2 + u) * dt * a.outTangent
                + (-2 * u3 + 3 * u2) * b.value + (u3 - u2) * dt * b.inTangent;
        }
    }

    // ---- attributes (inspector only) ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } public ContextMenu(string itemName, bool isValidateFunction) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public string oldName { get; }
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
    }
}
