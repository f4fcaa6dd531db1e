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
        /// <summary>
        /// Any string is taken as a tag here, and CompareTag with a tag that was never defined
        /// simply gives false. Unity throws when an undefined tag is assigned and reports an error
        /// when one is compared.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) => tag == t;
        internal bool IsLive => !destroyed && !tr.root.gameObject.template;

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores SetActive in this stub, unlike Unity, which
            // throws MissingReferenceException when a destroyed GameObject is used.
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
            // Only the attribute's first required type (m_Type0) is added here. Unity also adds
            // the second and third types a RequireComponent names.
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (t.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(t) != null) { Debug.LogWarning($"Can't add component {t.Name} to {name}: only one allowed"); return null; }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (IsLive && activeInHierarchy) EngineHost.Wake(c);
            return c;
        }

        public Component GetComponent(Type t) { foreach (var c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component[] GetComponents(Type t) => comps.Where(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in tr.children.ToArray())
                foreach (var g in ch.gameObject.Subtree(includeInactive)) yield return g;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        internal IEnumerable<GameObject> Ancestry(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parent) if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public Component GetComponentInParent(Type t, bool includeInactive = false) => Ancestry(includeInactive).Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null);
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed) any |= EngineHost.CallMessage(c, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

    }
}
