// Stand-in for Unity's Android Java bridge (UnityEngine): no Java runtime; the current activity logs and records each call it gets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal static readonly List<string> Calls = new List<string>();
        static AndroidJavaObject() => Host.Resetting += Calls.Clear;

        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args)
        {
            string call = args.Length == 0 ? methodName : methodName + " " + string.Join(" ", args);
            Console.WriteLine("Android activity: " + call);
            Calls.Add(call);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        public T GetStatic<T>(string fieldName) => fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default;
    }
}
