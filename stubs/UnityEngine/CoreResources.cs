// Stand-in for UnityEngine.Resources and JsonUtility: assets and prefabs read from JSON files, Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string key = path.Replace('\\', '/').Trim('/');
            if (!_cache.TryGetValue(key, out var obj) || !Object.IsAlive(obj))
            {
                // In this stub, assets are read from a JSON file under a Resources folder beside
                // the running program; Unity loads them from assets packed into the build.
                string file = Path.Combine(Root, key + ".json");
                if (File.Exists(file)) obj = ResourceLoader.LoadAsset(key, File.ReadAllText(file), type);
                else if (IsPlaceholderType(type))
                {
                    obj = (Object)Engine.NewInstance(type);
                    obj.name = key.Substring(key.LastIndexOf('/') + 1);
                    obj._resourcePath = key;
                    _cache[key] = obj;
                }
                else return null;
            }
            if (obj == null) return null;
            if (type.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
            return null;
        }

        internal static bool IsPlaceholderType(Type t) =>
            typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Object) && !typeof(GameObject).IsAssignableFrom(t)
            && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);

        internal static void Register(string key, Object o) { o._resourcePath = key; _cache[key] = o; }
        internal static IEnumerable<Object> Loaded() => new List<Object>(_cache.Values);

        /// <summary>Stand-in's own: forget every loaded asset (tests).</summary>
        public static void ClearCache() => _cache.Clear();
    }

    /// <summary>Stand-in's own: builds prefabs, assets and scene objects from the JSON format in Resources/.</summary>
    public static class ResourceLoader
    {
        static readonly Dictionary<string, Object> _sceneIds = new Dictionary<string, Object>();
        static List<(GameObject go, Ctx ctx)> _deferred;
        static readonly HashSet<string> _missing = new HashSet<string>();

        sealed class Ctx
        {
            public readonly Dictionary<string, Object> Ids = new Dictionary<string, Object>();
            public readonly List<(object target, JObject fields)> Fills = new List<(object, JObject)>();
            public readonly List<Component> Built = new List<Component>();
        }

        /// <summary>Builds a node as a live, active scene object (ids stay visible to later builds of this scene).</summary>
        public static GameObject Build(string json) => Build(json, null);
        public static GameObject Build(string json, Transform parent)
        {
            var ctx = new Ctx();
            var go = BuildNode(JObject.Parse(json), parent, ctx, null);
            foreach (var kv in ctx.Ids) _sceneIds[kv.Key] = kv.Value;
            if (parent == null || parent.gameObject._inScene) Engine.RegisterTree(go);
            if (_deferred != null) _deferred.Add((go, ctx));
            else
            {
                Finish(ctx);
                Engine.ActivationChanged(go, false);
            }
            return go;
        }

        /// <summary>While a scene builder runs, fields of built objects are filled (ids of any build resolve) and
        /// the objects wake together when it ends, as a loaded scene does.</summary>
        internal static void BeginScene() => _deferred = new List<(GameObject, Ctx)>();
        internal static void EndScene()
        {
            var list = _deferred;
            _deferred = null;
            foreach (var (_, ctx) in list) Finish(ctx);
            foreach (var (go, _) in list) if (!go._destroyed) Engine.Activate(go);
        }

        /// <summary>Fills fields of an existing object from a JSON object of fields ({"ref": id} sees scene build ids).</summary>
        public static void Populate(object target, string fieldsJson)
        {
            var ctx = new Ctx();
            Fill(target, JObject.Parse(fieldsJson), ctx);
        }

        /// <summary>An object or component given an "id" by an earlier Build of the current scene.</summary>
        public static Object SceneObject(string id) => _sceneIds.TryGetValue(id, out var o) && o ? o : null;
        internal static void ClearSceneIds() => _sceneIds.Clear();

        internal static Object LoadAsset(string key, string json, Type type)
        {
            var j = JObject.Parse(json);
            var ctx = new Ctx();
            if (j["components"] != null || j["children"] != null || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(j.Value<string>("name") ?? key.Substring(key.LastIndexOf('/') + 1), false);
                Resources.Register(key, go);
                BuildNode(j, null, ctx, go);
                Finish(ctx);
                return go;
            }
            Type t = j["$type"] != null ? Engine.FindType((string)j["$type"]) : type;
            if (t == null || t.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(t))
            {
                Debug.LogError("Resources.Load: cannot tell the asset type of '" + key + "' (add \"$type\").");
                return null;
            }
            var so = (ScriptableObject)Engine.NewInstance(t);
            so._native = true;
            so.name = key.Substring(key.LastIndexOf('/') + 1);
            Resources.Register(key, so);
            SerialRules.FillDefaults(so);
            Fill(so, j, ctx);
            Engine.Send(so, "Awake", null, false);
            Engine.Send(so, "OnEnable", null, false);
            return so;
        }

        static void Finish(Ctx ctx)
        {
            foreach (var (target, fields) in ctx.Fills) Fill(target, fields, ctx);
            // This stub sends OnValidate to each built component while loading; Unity calls
            // OnValidate only in the Editor, never in a player build.
            foreach (var c in ctx.Built) if (!c._destroyed) Engine.Send(c, "OnValidate", null, false);
        }

        static GameObject BuildNode(JObject n, Transform parent, Ctx ctx, GameObject go)
        {
            if (go == null && n["prefab"] != null)
            {
                var template = Resources.Load<GameObject>((string)n["prefab"]);
                if (template == null) Debug.LogError("Loader: no prefab at '" + (string)n["prefab"] + "'");
                else
                {
                    var map = new Dictionary<Object, Object>();
                    go = Engine.CloneTree(template, map);
                    SerialRules.CopyAll(map);
                }
            }
            go = go ?? new GameObject(n.Value<string>("name") ?? "GameObject", false);
            if (n["name"] != null) go.name = (string)n["name"];
            if (parent != null) { go._transform._parent = parent; parent._children.Add(go._transform); }
            if (n["active"] != null) go._activeSelf = (bool)n["active"];
            if (n["layer"] is JToken lt) go.layer = lt.Type == JTokenType.String ? Math.Max(0, LayerMask.NameToLayer((string)lt)) : (int)lt;
            if (n["tag"] != null) go.tag = (string)n["tag"];
            if (n["static"] != null) go.isStatic = (bool)n["static"];
            if (n["id"] != null) ctx.Ids[(string)n["id"]] = go;
            foreach (JObject c in n["components"] as JArray ?? new JArray())
            {
                string tn = (string)c["type"];
                Type t = tn == "Transform" || tn == "RectTransform" ? null : Engine.FindType(tn);
                Component comp;
                if (tn == "RectTransform" && !(go._transform is RectTransform)) comp = Engine.AttachComponent(go, typeof(RectTransform));
                else if (tn == "Transform" || tn == "RectTransform") comp = go._transform;
                else if (n["prefab"] != null && t != null && go.GetComponent(t) != null) comp = go.GetComponent(t);
                else if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
                {
                    Debug.LogError("Loader: unknown component type '" + tn + "' on " + go.name);
                    continue;
                }
                else comp = Engine.AttachComponent(go, t);
                if (c["enabled"] != null && comp is Behaviour b) b._enabled = (bool)c["enabled"];
                if (c["id"] != null) ctx.Ids[(string)c["id"]] = comp;
                if (c["fields"] is JObject f) ctx.Fills.Add((comp, f));
                ctx.Built.Add(comp);
            }
            foreach (var comp in go._components.ToArray())
                foreach (RequireComponent rc in comp.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (req != null && !req.IsAbstract && go.GetComponent(req) == null) Engine.AttachComponent(go, req);
            ApplyTransform(go._transform, n);
            if (n["children"] is JArray kids)
                foreach (JObject k in kids) BuildNode(k, go._transform, ctx, null);
            return go;
        }

        static void ApplyTransform(Transform t, JObject n)
        {
            if (n["position"] != null) t._localPosition = (Vector3)Convert(n["position"], typeof(Vector3), null, null);
            if (n["rotation"] is JToken r)
                t._localRotation = r.Type == JTokenType.Array ? Quaternion.Euler((Vector3)Convert(r, typeof(Vector3), null, null)) : Quaternion.Euler(0, 0, (float)r);
            if (n["scale"] != null) t._localScale = (Vector3)Convert(n["scale"], typeof(Vector3), null, null);
        }

        static void Fill(object target, JObject fields, Ctx ctx)
        {
            var type = target.GetType();
            foreach (var p in fields.Properties())
            {
                if (p.Name.StartsWith("$")) continue;
                var m = SerialRules.FindMember(type, p.Name);
                if (m == null)
                {
                    Debug.LogWarning("Loader: no field '" + p.Name + "' on " + type.Name);
                    continue;
                }
                try
                {
                    if (m is FieldInfo fi) fi.SetValue(target, Convert(p.Value, fi.FieldType, ctx, fi.GetValue(target)));
                    else if (m is PropertyInfo pi) pi.SetValue(target, Convert(p.Value, pi.PropertyType, ctx, pi.CanRead ? pi.GetValue(target) : null));
                }
                catch (Exception e)
                {
                    Debug.LogError("Loader: field '" + p.Name + "' on " + type.Name + ": " + e.Message);
                }
            }
        }

        static Object Resolve(string id, Type t, Ctx ctx)
        {
            if (!(ctx != null && ctx.Ids.TryGetValue(id, out var o)) && !_sceneIds.TryGetValue(id, out o))
            {
                Debug.LogError("Loader: no object with id '" + id + "'");
                return null;
            }
            if (t.IsInstanceOfType(o)) return o;
            if (o is GameObject go && (typeof(Component).IsAssignableFrom(t) || t.IsInterface)) return go.GetComponent(t);
            if (o is Component c && t == typeof(GameObject)) return c.gameObject;
            return null;
        }

        static float F(JToken t) => (float)t;

        static object Convert(JToken tok, Type t, Ctx ctx, object existing)
        {
            if (tok == null || tok.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var u = Nullable.GetUnderlyingType(t);
            if (u != null) t = u;
            if (t == typeof(object)) return ((JValue)tok).Value;
            if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
            if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal)) return tok.ToObject(t);
            if (t == typeof(Quaternion) && tok is JArray e && e.Count == 3) return Quaternion.Euler(F(e[0]), F(e[1]), F(e[2]));
            if (t.IsValueType && t.Namespace == "UnityEngine" && t != typeof(LayerMask) && tok is JArray pos)
            {
                // [x, y, z], [r, g, b(, a)], [time, value(, in, out)]: fields in declaration order
                object box = t == typeof(Color) ? Color.white : Activator.CreateInstance(t);
                var fs = SerialRules.Fields(t);
                for (int i = 0; i < pos.Count && i < fs.Count; i++) fs[i].SetValue(box, pos[i].ToObject(fs[i].FieldType));
                return box;
            }
            if (t == typeof(LayerMask))
            {
                if (tok.Type == JTokenType.Integer) return (LayerMask)(int)tok;
                var names = new List<string>();
                if (tok is JArray a) foreach (var x in a) names.Add((string)x); else names.Add((string)tok);
                return (LayerMask)LayerMask.GetMask(names.ToArray());
            }
            if (t == typeof(AnimationCurve) && tok is JArray ks)
            {
                // [[time, value], ...]: straight lines between keys
                var keys = (Keyframe[])Convert(ks, typeof(Keyframe[]), ctx, null);
                for (int i = 0; i < keys.Length; i++)
                    if (ks[i] is JArray k && k.Count == 2)
                    {
                        int a = Math.Max(0, i - 1), b = Math.Min(keys.Length - 1, i + 1);
                        float dt = keys[b].time - keys[a].time;
                        keys[i].inTangent = keys[i].outTangent = dt > 0f ? (keys[b].value - keys[a].value) / dt : 0f;
                    }
                return new AnimationCurve(keys);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (tok.Type == JTokenType.String)
                {
                    var o = Resources.Load((string)tok, t);
                    if (o == null && _missing.Add((string)tok)) Debug.LogWarning("Loader: no " + t.Name + " resource at '" + (string)tok + "'");
                    return o;
                }
                if (tok["ref"] != null) return Resolve((string)tok["ref"], t, ctx);
                return null;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var ev = existing as UnityEventBase ?? (UnityEventBase)Engine.NewInstance(t);
                foreach (JObject call in (JArray)tok)
                {
                    string method = (string)call["method"];
                    Object target = call["target"] != null ? Resolve((string)call["target"], typeof(Object), ctx) : null;
                    if (target is GameObject go)
                        foreach (var c in go._components)
                            if (Engine.FindMethod(c.GetType(), method, 1) != null) { target = c; break; }
                    if (call["arg"] is JToken arg)
                    {
                        object a = arg is JObject ao && ao["ref"] != null ? Resolve((string)ao["ref"], typeof(Object), ctx) : (arg as JValue)?.Value;
                        ev.AddPersistentCall(target, method, a);
                    }
                    else ev.AddPersistentCall(target, method);
                }
                return ev;
            }
            if (t.IsArray)
            {
                var a = (JArray)tok;
                var arr = Array.CreateInstance(t.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(Convert(a[i], t.GetElementType(), ctx, null), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in (JArray)tok) list.Add(Convert(x, t.GetGenericArguments()[0], ctx, null));
                return list;
            }
            if (tok is JObject jo && !typeof(IDictionary).IsAssignableFrom(t))
            {
                object inst = existing != null && t.IsInstanceOfType(existing) ? existing : Engine.NewInstance(t);
                if (existing == null) SerialRules.FillDefaults(inst);
                Fill(inst, jo, ctx);
                return inst;
            }
            return tok.ToObject(t);
        }
    }

    /// <summary>Unity's serialization rules: which fields are saved, defaults for null ones, deep copy with remapping.</summary>
    internal static class SerialRules
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Assembly StandIns = typeof(Object).Assembly;

        static bool IsBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ValueType);

        internal static List<FieldInfo> Fields(Type type)
        {
            if (_fields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            var chain = new List<Type>();
            for (var t = type; t != null && !IsBase(t); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(Inst))
                {
                    if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType, 0))
                        list.Add(f);
                }
            _fields[type] = list;
            return list;
        }

        internal static bool IsSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && depth == 0 && IsSerializable(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializable(t.GetGenericArguments()[0], 1);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (t.Assembly == StandIns) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static MemberInfo FindMember(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Inst);
                if (f != null && !f.IsInitOnly) return f;
            }
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, Inst);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        /// <summary>Unity never leaves serialized strings, lists, arrays or [Serializable] class fields null.</summary>
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (depth > 6 || o == null) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else
                {
                    var v = Engine.NewInstance(t);
                    FillDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        internal static void CopyAll(Dictionary<Object, Object> map)
        {
            foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Clone(f.GetValue(src), map, 0));
        }

        static object Clone(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 10) return v;
            if (v is UnityEventBase ev)
            {
                var n = (UnityEventBase)Engine.NewInstance(t);
                n.CopyPersistentFrom(ev, x => !ReferenceEquals(x, null) && map.TryGetValue(x, out var y) ? y : x);
                return n;
            }
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Clone(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) r.Add(Clone(x, map, depth + 1));
                return r;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.IsValueType && t.Namespace == "UnityEngine"))
            {
                var n = t.IsValueType ? Activator.CreateInstance(t) : Engine.NewInstance(t);
                foreach (var f in Fields(t)) f.SetValue(n, Clone(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }

    public static class JsonUtility
    {
        sealed class Resolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (c.DefaultCreator == null && !t.IsAbstract && !t.IsInterface)
                {
                    c.DefaultCreator = () => Engine.NewInstance(t);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization ms)
            {
                var r = new List<JsonProperty>();
                foreach (var f in SerialRules.Fields(type))
                {
                    var p = CreateProperty(f, ms);
                    p.Readable = p.Writable = true;
                    r.Add(p);
                }
                return r;
            }
        }

        sealed class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
            {
                var o = value as Object;
                // In this stub, an object reference is written as the resource path of the object
                // or its GameObject, or as null when it has none; Unity's JsonUtility writes an
                // object holding the instance ID instead.
                string path = !Object.IsAlive(o) ? null : o._resourcePath ?? (o as Component)?.gameObject?._resourcePath;
                w.WriteValue(path);
            }
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                var tok = JToken.Load(r);
                // In this stub, a reference is read back by loading the resource at the string
                // path, and any other token gives null; Unity reads back the instance ID.
                return tok.Type == JTokenType.String ? Resources.Load((string)tok, t) : null;
            }
        }

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            Converters = { new ObjectRefConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = System.Globalization.CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var s = JsonSerializer.Create(Settings);
            var root = new JObject();
            foreach (var f in SerialRules.Fields(obj.GetType()))
            {
                var v = f.GetValue(obj);
                root[f.Name] = v == null ? JValue.CreateNull() : JToken.FromObject(v, s);
            }
            return root.ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // This stub builds a ScriptableObject type through CreateInstance; Unity's FromJson
            // throws for ScriptableObject and MonoBehaviour types, which must use
            // FromJsonOverwrite on an existing instance.
            object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Engine.NewInstance(type);
            SerialRules.FillDefaults(o);
            FromJsonOverwrite(json, o);
            return o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var s = JsonSerializer.Create(Settings);
            using (var r = new StringReader(json)) s.Populate(r, objectToOverwrite);
        }
    }
}
