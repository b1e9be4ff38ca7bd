// Stand-in for Unity's Object (UnityEngine): plain, just what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;
        public virtual string name { get { return _name; } set { _name = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // Memberwise copy used by Instantiate for non-GameObject assets (ScriptableObject, Material...).
        internal virtual Object CloneObject()
        {
            var c = (Object)MemberwiseClone();
            c.destroyed = false;
            Cloner.CopyFields(this, c, new Dictionary<Object, Object>());
            return c;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Cloner.Clone(original, parent, worldPositionStays, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation, null); }
        internal static GameObject InstantiateWith(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
        { return (GameObject)Cloner.Clone(original, null, true, position, rotation, beforeAwake); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T), false).ConvertAll(o => (T)o).ToArray(); }
        public static Object FindObjectOfType(Type type) { var l = Engine.FindAll(type, false); return l.Count > 0 ? l[0] : null; }
    }

    // Instantiate: copies a GameObject tree (serialized fields of game scripts, all fields of engine components,
    // references into the tree remapped to the copies) or clones a plain asset.
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, Action<GameObject> beforeAwake)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var o = original.CloneObject(); o.name = original.name + "(Clone)"; return o; }
            int making = Engine.makingAsset; Engine.makingAsset = 0;
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(src, map);
            root.active = false;   // no messages until the whole copy exists
            foreach (var p in map) if (p.Key is Component c && !(c is Transform)) CopyFields(c, p.Value, map);
            Engine.makingAsset = making;
            root.name = src.name + "(Clone)";
            var t = root.transform;
            t.SetParent(parent, false);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null || worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            beforeAwake?.Invoke(root);
            root.active = src.active;
            if (root.live) Engine.Activated(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            Transform st = src.transform, t;
            if (st is RectTransform sr) { Transform.MakeRect(g); ((RectTransform)g.transform).sizeDelta = sr.sizeDelta; }
            t = g.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[src] = g; map[st] = t;
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed) { var n = Engine.NewComponent(c.GetType(), g); g.components.Add(n); map[c] = n; }
            foreach (var ch in st.children) CopyTree(ch.gameObject, map).transform.SetParent(t, false);
            return g;
        }

        // Fields of the object's classes above the engine bases: every field of an engine (Stubs) class,
        // the serialized ones of a game class.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).on = b.on;
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (t.Assembly == engine) f.SetValue(to, EngineCopy(f.GetValue(from), map));
                    else if (Ser.IsSerialized(f)) f.SetValue(to, DeepCopy(f.GetValue(from), map));
                }
        }

        static object EngineCopy(object v, Dictionary<Object, Object> map)
        {
            if (v is Object || v is Array || (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))) return DeepCopy(v, map);
            if (v is IDictionary d)
            {
                var n = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in d) n[e.Key] = DeepCopy(e.Value, map);
                return n;
            }
            if (v != null && !v.GetType().IsValueType && Ser.IsSerializableClass(v.GetType())) return DeepCopy(v, map);
            return v;
        }

        internal static object DeepCopy(object v, Dictionary<Object, Object> map)
        {
            // A null value comes back null, so a null field of a [Serializable] class type stays
            // null in the copy; Unity's own Instantiate gives such a field a new default instance
            // instead.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(DeepCopy(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in l) n.Add(DeepCopy(e, map));
                return n;
            }
            if (!Ser.IsSerializableClass(t)) return v;
            var c = Ser.New(t);
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(All)) if (Ser.IsSerialized(f)) f.SetValue(c, DeepCopy(f.GetValue(v), map));
            return c;
        }
    }

    // Unity's serialization rules, shared by Instantiate, JsonUtility and the Resources loader.
    internal static class Ser
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);
        }
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // The element type is checked again, so a jagged array or a list of arrays or lists
            // also counts as serializable here, though Unity does not serialize such nested
            // containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }
        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }
        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
