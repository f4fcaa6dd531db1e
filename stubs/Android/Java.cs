// Stand-in for the Java runtime behind Unity's Android bridge: class registry attribute, Java enums, the UI thread and listener callbacks on other threads.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Android
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public abstract class JavaEnum
    {
        readonly string name;
        readonly int position;
        protected JavaEnum(string name, int ordinal) { this.name = name; position = ordinal; }
        public int ordinal() { return position; }
        public bool equals(object other) { return ReferenceEquals(this, other); }
        public override string ToString() { return name; }
    }

    public static class Java
    {
        static int pending;
        static readonly BlockingCollection<Action> ui = new BlockingCollection<Action>();
        static Thread uiThread;

        // True when no UI-thread task or listener callback is queued or running (hosts and tests wait on it).
        public static bool Idle { get { return Volatile.Read(ref pending) == 0; } }

        public static void Log(string line) { Debug.Log("[Android] " + line); }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Interlocked.Decrement(ref pending); }
        }

        // Runs on a new thread, as Java SDKs answer from their own threads.
        public static void Later(Action a)
        {
            Interlocked.Increment(ref pending);
            new Thread(() => Run(a)) { IsBackground = true, Name = "java-callback" }.Start();
        }

        public static void Callback(AndroidJavaProxy listener, string method, params object[] args)
        {
            if (listener != null) Later(() => listener.Invoke(method, args));
        }

        // Android's UI thread: one thread running posted work in order.
        public static void RunOnUiThread(Action a)
        {
            Interlocked.Increment(ref pending);
            if (Thread.CurrentThread == uiThread) { Run(a); return; }
            lock (ui)
                if (uiThread == null)
                {
                    uiThread = new Thread(() => { foreach (Action x in ui.GetConsumingEnumerable()) Run(x); }) { IsBackground = true, Name = "android-ui" };
                    uiThread.Start();
                }
            ui.Add(a);
        }
    }
}
