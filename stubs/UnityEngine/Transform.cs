// Stand-in for UnityEngine's Transform and RectTransform (plain headless engine; not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lpos, lscale = Vector3.one;
        Quaternion lrot = Quaternion.identity;
        internal Transform() { }

        internal void CopyFrom(Transform o)
        {
            lpos = o.lpos; lscale = o.lscale; lrot = o.lrot;
            par = o.par; children.AddRange(o.children);
            foreach (var c in children) c.par = this;
            if (par != null) par.children[par.children.IndexOf(o)] = this;
        }

        public Transform parent { get => par; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == par) return;
            for (var t = p; t != null; t = t.par) if (t == this) { Debug.LogError("Cannot make an object a child of itself"); return; }
            var g = gameObject;
            bool wasLive = g.IsLive, wasActive = g.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            if (par != null) par.children.Remove(this); else EngineHost.roots.Remove(g);
            par = p;
            if (p != null) { p.children.Add(this); g.template = p.root.gameObject.template; }
            else { g.template = !wasLive; if (wasLive) EngineHost.roots.Add(g); }
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p != null ? p.lossyScale : Vector3.one;
                lscale = new Vector3(Divide(ws.x, ps.x), Divide(ws.y, ps.y), Divide(ws.z, ps.z));
            }
            if (!g.IsLive) return;
            bool nowActive = g.activeInHierarchy;
            if (!wasLive) { if (nowActive) EngineHost.ActivationChanged(g, true); }
            else if (wasActive != nowActive) EngineHost.ActivationChanged(g, nowActive);
        }
        static float Divide(float a, float b) => b == 0 ? a : a / b;

        public int GetSiblingIndex() => par != null ? par.children.IndexOf(this) : Math.Max(0, EngineHost.roots.IndexOf(gameObject));
        public void SetSiblingIndex(int index)
        {
            var list = par != null ? par.children : null;
            if (list == null) { var r = EngineHost.roots; if (!r.Remove(gameObject)) return; r.Insert(Mathf.Clamp(index, 0, r.Count), gameObject); return; }
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public Vector3 localPosition { get => lpos; set { lpos = value; } }
        public Quaternion localRotation { get => lrot; set { lrot = value.normalized; } }
        public Vector3 localScale { get => lscale; set { lscale = value; } }
        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Quaternion rotation
        {
            get => par != null ? par.rotation * lrot : lrot;
            set => localRotation = par != null ? Quaternion.Inverse(par.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => par != null ? par.TransformPoint(lpos) : lpos;
            set => localPosition = par != null ? par.InverseTransformPoint(value) : value;
        }
        /// <summary>
        /// Multiplies the local scales down the parent chain and ignores rotation. Unity derives
        /// lossyScale from the world matrix, so the two differ under a rotated parent with
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale { get { var p = par != null ? par.lossyScale : Vector3.one; return Vector3.Scale(p, lscale); } }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p) { var w = lrot * Vector3.Scale(lscale, p) + lpos; return par != null ? par.TransformPoint(w) : w; }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (par != null) p = par.InverseTransformPoint(p);
            var l = Quaternion.Inverse(lrot) * (p - lpos);
            return new Vector3(Divide(l.x, lscale.x), Divide(l.y, lscale.y), Divide(l.z, lscale.z));
        }
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Only Horizontal exists here. Unity's Axis also has Vertical.
        /// </summary>
        public enum Axis { Horizontal = 0 }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Equals localPosition here, whatever the anchors and pivot. In Unity it is the pivot's
        /// offset from the anchor reference point, so it matches localPosition only in some
        /// layouts.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        Vector2 ParentSize => par is RectTransform p ? p.rect.size : Vector2.zero;
        public Rect rect
        {
            get
            {
                var s = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize);
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var s = sizeDelta; var ps = ParentSize;
            int i = (int)axis;
            s[i] = size - (anchorMax[i] - anchorMin[i]) * ps[i];
            sizeDelta = s;
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}
