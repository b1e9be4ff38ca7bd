// Stand-in for Unity's JsonUtility (UnityEngine): public and [SerializeField] fields, nested [Serializable] classes,
// arrays and lists, engine structs (Vector3, Color, ...) as objects of their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint })) WriteObject(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var o = Ser.New(type);
            using (var doc = JsonDocument.Parse(json)) Read(doc.RootElement, o);
            return o;
        }

        // Serialized fields, base class first (engine base classes have none); engine structs: their public fields.
        static List<FieldInfo> Fields(Type type)
        {
            var l = new List<FieldInfo>();
            bool engineStruct = type.IsValueType && type.Assembly == typeof(Object).Assembly;
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                l.InsertRange(0, Array.FindAll(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    f => engineStruct ? f.IsPublic : Ser.IsSerialized(f)));
            return l;
        }

        static void WriteObject(Utf8JsonWriter w, object o)
        {
            w.WriteStartObject();
            foreach (var f in Fields(o.GetType())) { w.WritePropertyName(f.Name); Write(w, f.GetValue(o), f.FieldType); }
            w.WriteEndObject();
        }
        static void Write(Utf8JsonWriter w, object v, Type type)
        {
            if (type == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (type.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (type == typeof(float)) w.WriteNumberValue((float)v);
            else if (type == typeof(double)) w.WriteNumberValue((double)v);
            else if (type.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v));
            else if (typeof(Object).IsAssignableFrom(type)) { w.WriteStartObject(); w.WriteNumber("instanceID", v == null ? 0 : v.GetHashCode()); w.WriteEndObject(); }
            else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (var e in (IList)v) Write(w, e, et);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Ser.New(type));
        }

        static void Read(JsonElement json, object target)
        {
            foreach (var f in Fields(target.GetType()))
                if (json.TryGetProperty(f.Name, out var v)) f.SetValue(target, Value(v, f.FieldType));
        }
        static object Value(JsonElement v, Type type)
        {
            if (v.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(type)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, v.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var e in v.EnumerateArray()) items.Add(Value(e, et));
                IList l = type.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++) { if (type.IsArray) l[i] = items[i]; else l.Add(items[i]); }
                return l;
            }
            var o = Ser.New(type);
            Read(v, o);
            return o;
        }
    }
}
