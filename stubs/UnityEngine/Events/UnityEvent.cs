// Stand-in for UnityEngine.Events (UnityAction, UnityEvent; plain headless engine, not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Persistent calls run before runtime listeners, so the stub also defines what
    /// UnityEvent.Invoke hands them.
    /// </summary>
    public delegate void UnityAction();

    // One call set in an asset: a method of the target called by name, with a fixed argument
    // (objectArg, or arg as JSON text) or else with the event's own arguments.
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string method;
        [SerializeField] internal Object objectArg;
        [SerializeField] internal string arg;
        [SerializeField] internal bool hasArg;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> runtime;
        List<Delegate> Listeners { get { return runtime ?? (runtime = new List<Delegate>()); } }

        internal void AddPersistentCall(Object target, string method, Object objectArg, string argJson, bool hasArg)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, method = method, objectArg = objectArg, arg = argJson, hasArg = hasArg });
        }

        protected void Add(Delegate d) { if (d != null) Listeners.Add(d); }
        /// <summary>
        /// Only the first matching registration is removed here, so a listener added twice must be
        /// removed twice. Unity's RemoveListener drops every registration of that target and
        /// method.
        /// </summary>
        protected void Remove(Delegate d) { Listeners.Remove(d); }

        // Persistent calls run first, then runtime listeners, as in Unity; a destroyed target is skipped.
        protected void DoInvoke(object[] args)
        {
            foreach (var c in m_PersistentCalls.ToList())
            {
                if (c.target == null || string.IsNullOrEmpty(c.method)) continue;
                var m = FindMethod(c.target.GetType(), c.method, c.hasArg ? 1 : args.Length, c.hasArg ? null : args);
                if (m == null) { Debug.LogWarning("UnityEvent: no method " + c.method + " on " + c.target.GetType().Name); continue; }
                var ps = m.GetParameters();
                object[] a = ps.Length == 0 ? new object[0]
                    : c.hasArg ? new[] { ArgFor(c, ps[0].ParameterType) } : args;
                Call(() => m.Invoke(c.target, a));
            }
            foreach (var d in Listeners.ToArray())
                Call(() => d.DynamicInvoke(args));
        }

        static void Call(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static object ArgFor(PersistentCall c, Type t)
        {
            if (typeof(Object).IsAssignableFrom(t)) return c.objectArg;
            if (c.arg == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            return JToken.Parse(c.arg).ToObject(t);
        }

        internal static MethodInfo FindMethod(Type t, string name, int argCount, object[] args)
        {
            var all = t.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToList();
            return all.FirstOrDefault(m => m.GetParameters().Length == argCount &&
                       (args == null || m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(b => b)))
                   ?? all.FirstOrDefault(m => m.GetParameters().Length == 0);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { DoInvoke(new object[0]); }
    }
}
