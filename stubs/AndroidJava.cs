// Stand-in for the Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable): a
// device stand-in that logs each call with its class, method and arguments, runs a runnable at
// once and hands back a new AndroidJavaObject where an object comes back.
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Log("new", args);
        }

        void Log(string method, object[] args)
        {
            Debug.Log(string.Format("AndroidJava: {0}.{1}({2})", className, method, string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.className : a is AndroidJavaRunnable ? "runnable" : a))));
        }

        T Answer<T>(string method, object[] args)
        {
            Log(method, args);
            foreach (var runnable in (args ?? new object[0]).OfType<AndroidJavaRunnable>()) runnable();
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + method);
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + method);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
