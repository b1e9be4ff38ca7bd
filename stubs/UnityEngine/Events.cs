// Stand-in for Unity's events (UnityEngine.Events, UnityEngine.EventSystems): UnityEvent with runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners;
        List<UnityAction> Listeners => listeners ??= new List<UnityAction>();
        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in Listeners.ToArray()) a(); }
    }
}

// The scripts only import UnityEngine.EventSystems; its scene component is enough for that.
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
