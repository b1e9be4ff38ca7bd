// Stand-in for Unity's Resources (UnityEngine): assets come from Resources/NAME.json beside the program,
// or from Host.AddAsset; missing art loads as a blank placeholder of the asked type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> added = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Resources() { Host.Resetting += () => { added.Clear(); cache.Clear(); }; }
        internal static IEnumerable<Object> All() { var l = new List<Object>(added.Values); l.AddRange(cache.Values); return l; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = Asset(path);
            if (asset == null) return Placeholder(path, systemTypeInstance);
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
            return null;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>
        /// Loads at once and is already done when returned; in Unity the request finishes on a
        /// later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { loaded = Load(path, type), isDone = true }; }
        /// <summary>
        /// Frees nothing and is done at once; assets stay in the cache until Host.Reset clears it,
        /// whereas Unity unloads assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        // The asset at path: added by the host, or read from its JSON (cached: the same object each time).
        static Object Asset(string path)
        {
            if (added.TryGetValue(path, out var a)) return a;
            if (cache.TryGetValue(path, out a)) return a;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                return cache[path] = AssetReader.Read(path, doc.RootElement);
        }

        static Object Placeholder(string path, Type type)
        {
            // Unity's Load gives null for any path with no asset; here only a request for Object
            // or an abstract type does.
            if (type == typeof(Object) || type.IsAbstract) return null;
            var key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out var p)) return p;
            Object o;
            Engine.makingAsset++;
            try
            {
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    var g = new GameObject(Path.GetFileName(path));
                    g.AddComponent<MeshFilter>().sharedMesh = new Mesh();
                    g.AddComponent<MeshRenderer>();
                    o = type == typeof(GameObject) ? g : (g.GetComponent(type) ?? g.AddComponent(type));
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
                else o = (Object)Activator.CreateInstance(type, true);
            }
            finally { Engine.makingAsset--; }
            o.name = Path.GetFileName(path);
            return cache[key] = o;
        }
    }

    // Builds an asset from its JSON: a prefab (name, active, tag, layer, position, rotation, scale, components, children)
    // or a ScriptableObject ({"type": ..., fields}). Field values: see Value().
    internal static class AssetReader
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Read(string path, JsonElement json)
        {
            string file = Path.GetFileName(path);
            if (!json.TryGetProperty("components", out _) && !json.TryGetProperty("children", out _) && json.TryGetProperty("type", out var tn))
            {
                var type = FindType(tn.GetString());
                var o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                o.name = file;
                Fill(o, json, null);
                return o;
            }
            var fields = new List<KeyValuePair<object, JsonElement>>();
            GameObject root;
            Engine.makingAsset++;
            try { root = Node(json, null, file, fields); }
            finally { Engine.makingAsset--; }
            foreach (var f in fields) Fill(f.Key, f.Value, root);
            return root;
        }

        static GameObject Node(JsonElement n, Transform parent, string defaultName, List<KeyValuePair<object, JsonElement>> fields)
        {
            var g = new GameObject(n.TryGetProperty("name", out var v) ? v.GetString() : defaultName);
            if (n.TryGetProperty("active", out v)) g.active = v.GetBoolean();
            if (n.TryGetProperty("tag", out v)) g.tag = v.GetString();
            if (n.TryGetProperty("layer", out v)) g.layer = v.GetInt32();
            var t = g.transform;
            t.SetParent(parent, false);
            if (n.TryGetProperty("position", out v)) t.localPosition = (Vector3)Value(v, typeof(Vector3), null);
            if (n.TryGetProperty("rotation", out v)) t.localRotation = (Quaternion)Value(v, typeof(Quaternion), null);
            if (n.TryGetProperty("scale", out v)) t.localScale = (Vector3)Value(v, typeof(Vector3), null);
            if (n.TryGetProperty("components", out v))
                foreach (var c in v.EnumerateArray())
                {
                    var type = FindType(c.GetProperty("type").GetString());
                    if (type == typeof(RectTransform) && !(g.transform is RectTransform)) Transform.MakeRect(g);
                    var comp = typeof(Transform).IsAssignableFrom(type) ? g.transform : g.GetComponent(type) ?? g.AddComponent(type);
                    fields.Add(new KeyValuePair<object, JsonElement>(comp, c));
                }
            if (n.TryGetProperty("children", out v))
                foreach (var c in v.EnumerateArray()) Node(c, g.transform, "GameObject", fields);
            return g;
        }

        // Sets the target's fields (or settable properties) named in the JSON object, but an asset's or component's "type".
        static void Fill(object target, JsonElement json, GameObject root, bool skipType = true)
        {
            foreach (var p in json.EnumerateObject())
            {
                if (skipType && p.Name == "type") continue;
                FieldInfo f = null; PropertyInfo pi = null;
                for (var t = target.GetType(); f == null && pi == null && t != null; t = t.BaseType)
                {
                    f = t.GetField(p.Name, All | BindingFlags.DeclaredOnly);
                    if (f == null) { pi = t.GetProperty(p.Name, All | BindingFlags.DeclaredOnly); if (pi != null && !pi.CanWrite) pi = null; }
                }
                if (f != null) f.SetValue(target, Value(p.Value, f.FieldType, root));
                else if (pi != null) pi.SetValue(target, Value(p.Value, pi.PropertyType, root));
                else Debug.LogError("Resources: " + target.GetType().Name + " has no field " + p.Name);
            }
        }

        // A number, bool, string, enum name, array or list, [x, y, z] for a vector ([x, y, z] euler for a Quaternion),
        // [r, g, b, a] for a Color, an object for a [Serializable] class; for an Object type a node path ("" root,
        // "Arm/Hand") giving the GameObject, its Transform or its component of that type, or "res:NAME".
        internal static object Value(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                var s = v.GetString();
                if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), type);
                var t = root == null ? null : s == "" ? root.transform : root.transform.Find(s);
                if (t == null) { Debug.LogError("Resources: no node \"" + s + "\""); return null; }
                return type.IsAssignableFrom(typeof(GameObject)) ? t.gameObject : (object)t.gameObject.GetComponent(type);
            }
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsPrimitive) return Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (v.ValueKind == JsonValueKind.Array)
            {
                if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    var items = new List<object>();
                    foreach (var e in v.EnumerateArray()) items.Add(Value(e, et, root));
                    if (type.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
                    var l = (IList)Activator.CreateInstance(type);
                    foreach (var x in items) l.Add(x);
                    return l;
                }
                var nums = new List<float>();
                foreach (var e in v.EnumerateArray()) nums.Add(e.GetSingle());
                if (type == typeof(Quaternion)) return Quaternion.Euler(nums[0], nums[1], nums[2]);
                foreach (var c in type.GetConstructors())
                {
                    var ps = c.GetParameters();
                    if (ps.Length != nums.Count) continue;
                    var args = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++) args[i] = Convert.ChangeType(nums[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
                    return c.Invoke(args);
                }
                throw new FormatException("Resources: cannot read " + v.GetRawText() + " as " + type.Name);
            }
            var o = Ser.New(type);
            Fill(o, v, root, false);
            return o;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType(name) ?? a.GetType("UnityEngine." + name)) != null) break;
            if (t == null) throw new TypeLoadException("Resources: no type " + name);
            return types[name] = t;
        }
    }
}
