// Stand-in for Unity's Android bridge (AndroidJavaObject/Class/Proxy/Runnable): calls the C# stand-ins of the Java classes (stubs/Android) by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class AndroidJavaObject
    {
        internal readonly Type type;
        internal readonly object obj;

        internal AndroidJavaObject(Type type, object obj) { this.type = type; this.obj = obj; }

        public AndroidJavaObject(string className, params object[] args)
        {
            type = JavaBridge.Find(className);
            obj = JavaBridge.Invoke(type.GetConstructors(), null, args, className + ".<init>");
        }

        public void Call(string methodName, params object[] args) { JavaBridge.Call(type, obj, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return JavaBridge.Ret<T>(JavaBridge.Call(type, obj, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { JavaBridge.Call(type, null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return JavaBridge.Ret<T>(JavaBridge.Call(type, null, methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags S = BindingFlags.Public | BindingFlags.Static;
            FieldInfo f = type.GetField(fieldName, S);
            PropertyInfo p = f == null ? type.GetProperty(fieldName, S) : null;
            if (f == null && p == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.Name + "." + fieldName);
            return JavaBridge.Ret<T>(f != null ? f.GetValue(null) : p.GetValue(null));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaBridge.Find(className), null) { }
    }

    public class AndroidJavaProxy
    {
        internal readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var ms = GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(m => m.Name == methodName);
            return JavaBridge.Ret<AndroidJavaObject>(JavaBridge.Invoke(ms, this, args, javaInterfaceName + "." + methodName));
        }
    }

    internal static class JavaBridge
    {
        static readonly Dictionary<string, Type> classes = typeof(JavaClassAttribute).Assembly.GetTypes()
            .Where(t => t.IsDefined(typeof(JavaClassAttribute), false))
            .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().Name);

        internal static Type Find(string className)
        {
            if (className != null && classes.TryGetValue(className, out Type t)) return t;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        internal static object Call(Type type, object target, string name, object[] args)
        {
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            return Invoke(type.GetMethods(flags).Where(m => m.Name == name), target, args, type.Name + "." + name);
        }

        internal static object Invoke(IEnumerable<MethodBase> candidates, object target, object[] args, string what)
        {
            args = args ?? new object[0];
            foreach (MethodBase m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                object[] conv = new object[args.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++) ok = Fit(args[i], ps[i].ParameterType, out conv[i]);
                if (!ok) continue;
                try { return m is ConstructorInfo c ? c.Invoke(conv) : m.Invoke(target, conv); }
                catch (TargetInvocationException e)
                {
                    // The message names the C# exception type, where Unity's names the Java
                    // exception class.
                    throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException);
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + what + " with " + args.Length + " argument(s)");
        }

        static bool Fit(object a, Type p, out object r)
        {
            if (p == typeof(AndroidJavaObject)) { r = a == null ? null : a as AndroidJavaObject ?? new AndroidJavaObject(a.GetType(), a); return true; }
            r = a = a is AndroidJavaObject j ? j.obj : a;
            if (a == null) return !p.IsValueType;
            if (p.IsInstanceOfType(a)) return true;
            if (!p.IsPrimitive || !a.GetType().IsPrimitive || p == typeof(bool) || a is bool) return false;
            r = Convert.ChangeType(a, p, CultureInfo.InvariantCulture);
            return true;
        }

        internal static T Ret<T>(object r)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) { Fit(r, typeof(T), out object o); return (T)o; }
            if (r is AndroidJavaObject j) r = j.obj;
            if (r == null) return default(T);
            return r is T t ? t : (T)Convert.ChangeType(r, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
