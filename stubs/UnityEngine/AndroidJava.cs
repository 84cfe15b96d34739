// Stand-in for UnityEngine.AndroidJavaClass and AndroidJavaObject: there is no Java here, so calls do nothing and return defaults, a Java object being another one that does nothing (no store ever confirms a purchase through them).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string method, params object[] args) { }
        public T Call<T>(string method, params object[] args) { return Default<T>(); }
        public void CallStatic(string method, params object[] args) { }
        public T CallStatic<T>(string method, params object[] args) { return Default<T>(); }
        public T GetStatic<T>(string field) { return Default<T>(); }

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
