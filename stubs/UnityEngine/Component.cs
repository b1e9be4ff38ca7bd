// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): plain, just what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        /// <summary>
        /// Any string is compared here; Unity's CompareTag also reports an error when the tag is
        /// not defined in the project.
        /// </summary>
        public bool CompareTag(string tag) { return go.tag == tag; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get { return on; }
            set
            {
                if (value == on) return;
                on = value;
                if (this is MonoBehaviour mb) { if (value) Engine.Enable(mb); else Engine.Disable(mb); }
            }
        }
        public bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine, null); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, null, routine); }

        public static void print(object message) { Debug.Log(message); }
    }
}
