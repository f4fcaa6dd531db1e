// Stand-in for UnityEngine's GameObject (plain headless engine; not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, template, keep;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, false, false) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool asTemplate, bool rect)
        {
            this.name = name;
            template = asTemplate;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            if (!template) EngineHost.roots.Add(this);
        }

        internal void SwapToRect()
        {
            if (tr is RectTransform) return;
            var r = new RectTransform { go = this };
            r.CopyFrom(tr);
            comps[comps.IndexOf(tr)] = r;
            tr = r;
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) => tag == t;
        internal bool IsLive => !destroyed && !tr.root.gameObject.template;

        public void SetActive(bool value)
        {
            if (value == selfActive || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (IsLive && was != activeInHierarchy) EngineHost.ActivationChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return tr;
            if (t == typeof(RectTransform)) { SwapToRect(); return tr; }
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
            if (t.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(t) != null) { Debug.LogWarning($"Can't add component {t.Name} to {name}: only one allowed"); return null; }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (IsLive && activeInHierarchy) EngineHost.Wake(c);
            return c;
        }

        public Component GetComponent(Type t) { foreach (var c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) => comps.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type t, out Component component) { component = GetComponent(t); return component != null; }
        public Component[] GetComponents(Type t) => comps.Where(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> result) { result.Clear(); result.AddRange(GetComponents<T>()); }

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in tr.children.ToArray())
                foreach (var g in ch.gameObject.Subtree(includeInactive)) yield return g;
        }
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => Subtree(includeInactive).Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null);
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) => GetComponentsInChildren(false, result);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => Subtree(includeInactive).SelectMany(g => g.GetComponents(t)).ToArray();
        internal IEnumerable<GameObject> Ancestry(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parent) if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public Component GetComponentInParent(Type t, bool includeInactive = false) => Ancestry(includeInactive).Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null);
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestry(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed) any |= EngineHost.CallMessage(c, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (var g in Subtree(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name) => EngineHost.Find(name);
    }
}
