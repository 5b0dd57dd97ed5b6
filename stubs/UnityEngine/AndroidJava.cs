// Stand-in for the Unity engine's Java bridge (AndroidJavaClass/AndroidJavaObject): the device's
// native classes. A test or the host registers what a class's static calls answer
// (AndroidJavaClass.Register); an unregistered call answers the type's default value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args)
        {
            // Any call whose only argument is an AndroidJavaRunnable runs it at once on the
            // calling thread, whatever the method name. On a device the Java method decides when
            // it runs; runOnUiThread, for example, queues it for the UI thread.
            if (args.Length == 1 && args[0] is AndroidJavaRunnable run) { run(); return; }
            AndroidJavaClass.Dispatch(className + "#" + methodName, args);
        }
        public T Call<T>(string methodName, params object[] args) { return AndroidJavaClass.Convert<T>(AndroidJavaClass.Dispatch(className + "#" + methodName, args)); }
        /// <summary>
        /// Releases nothing; Unity frees the Java reference here.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Func<object[], object>> s_Natives = new Dictionary<string, Func<object[], object>>();
        /// <summary>Every call made, "class.method(arg,arg)", in order.</summary>
        public static readonly List<string> calls = new List<string>();

        /// <summary>What the native method (static "class.method", or instance "class#method") answers.</summary>
        public static void Register(string method, Func<object[], object> answer) { s_Natives[method] = answer; }
        public static void ClearNatives() { s_Natives.Clear(); calls.Clear(); }

        public AndroidJavaClass(string className) : base(className) { }
        public void CallStatic(string methodName, params object[] args) { Dispatch(className + "." + methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Dispatch(className + "." + methodName, args)); }
        public T GetStatic<T>(string fieldName) { return Convert<T>(Dispatch(className + "." + fieldName, new object[0])); }

        internal static object Dispatch(string method, object[] args)
        {
            calls.Add(method + "(" + string.Join(",", args) + ")");
            return s_Natives.TryGetValue(method, out var answer) ? answer(args) : null;
        }
        internal static T Convert<T>(object value)
        {
            if (value == null) return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("object") : default(T);
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
