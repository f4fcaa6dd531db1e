// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (plain headless engine; not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool selfEnabled = true, enabledCalled, started;
        public bool enabled
        {
            get => selfEnabled;
            set
            {
                if (value == selfEnabled) return;
                selfEnabled = value;
                if (go != null && go.IsLive && go.activeInHierarchy) EngineHost.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => selfEnabled && enabledCalled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine, null);
        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.StopRoutines(this, r => r == routine); }

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1);
        /// <summary>
        /// A negative repeatRate here gives a single call, as zero does; Unity throws for any
        /// nonzero rate of 0.00001 or less.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);
    }
}
