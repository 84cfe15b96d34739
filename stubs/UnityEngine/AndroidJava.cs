// Stand-in for UnityEngine.AndroidJavaClass and AndroidJavaObject: there is no Java here, so calls do nothing and return defaults, a Java object being another one that does nothing (no store ever confirms a purchase through them); the void calls are noted in `calls`.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        /// <summary>Every void Call and CallStatic received, as "method arg…", in order; nothing is run.</summary>
        public static readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string method, params object[] args) { calls.Add(method + " " + string.Join(" ", args)); }
        public T Call<T>(string method, params object[] args) { return Default<T>(); }
        public void CallStatic(string method, params object[] args) { calls.Add(method + " " + string.Join(" ", args)); }
        public T CallStatic<T>(string method, params object[] args) { return Default<T>(); }
        public T GetStatic<T>(string field) { return Default<T>(); }
        public void Dispose() { }

        static T Default<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
