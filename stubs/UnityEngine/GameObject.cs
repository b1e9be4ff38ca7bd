// Stand-in for Unity's GameObject (UnityEngine): plain, just what the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool asset;          // part of an asset template (Resources / Host.AddAsset): never live
        internal bool keepOnLoad;     // root kept across scene loads (DontDestroyOnLoad)
        /// <summary>
        /// Any string can be set as the tag in this stub, unlike Unity, which throws when a tag
        /// that is not defined is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = Engine.makingAsset > 0;
            var t = new Transform();
            t.gameObject = this;
            this.components.Add(t);
            if (!asset) Engine.objects.Add(this);
            if (components != null) foreach (var c in components) AddComponent(c);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool live { get { return !asset && activeInHierarchy; } }
        public Scene scene { get { return Engine.SceneOf(this); } }

        public void SetActive(bool value)
        {
            if (value == active || destroyed) return;
            bool was = live;
            if (!value && was) Engine.Deactivated(this);
            active = value;
            if (value && live) Engine.Activated(this);
        }

        /// <summary>
        /// As with Component.CompareTag, a tag that is not defined just gives false here, with no
        /// error as Unity reports.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in r.types) if (GetComponent(rt) == null) AddComponent(rt);
            var c = Engine.NewComponent(type, this);
            if (type.Namespace == "UnityEngine.UI" && !(transform is RectTransform)) Transform.MakeRect(this);
            components.Add(c);
            if (live) Engine.Activated(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, true); return l.ToArray(); }
        public T GetComponentInChildren<T>() { var l = new List<T>(); Collect(l, true, false, true); return l.Count > 0 ? l[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        // Depth-first: this object's components, then its children's (inactive ones skipped unless asked).
        internal void Collect<T>(List<T> list, bool deep, bool includeInactive, bool firstOnly = false)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components)
                if (c is T tc && !c.destroyed) { list.Add(tc); if (firstOnly) return; }
            if (deep) foreach (var ch in transform.children) { ch.gameObject.Collect(list, true, includeInactive, firstOnly); if (firstOnly && list.Count > 0) return; }
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) got |= Engine.Send(mb, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects.ToArray())
                if (go.activeInHierarchy && Engine.PathMatches(go.transform, name)) return go;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
