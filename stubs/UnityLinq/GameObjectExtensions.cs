// Stand-in for LINQ to GameObject (Unity.Linq traversal and Add/Destroy; not the library's code).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        public struct GameObjectEnumerable : IEnumerable<GameObject>
        {
            readonly List<GameObject> items;
            internal GameObjectEnumerable(List<GameObject> items) { this.items = items; }
            public void ForEach(Action<GameObject> action) { foreach (var g in items) action(g); }
            IEnumerator<GameObject> IEnumerable<GameObject>.GetEnumerator() => items.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        }

        public static GameObjectEnumerable Children(this GameObject origin)
        {
            // The list is filled at call time, so later hierarchy changes are not seen. The
            // library's enumerables walk the transforms when enumerated.
            var list = new List<GameObject>();
            if (origin != null) foreach (Transform c in origin.transform) list.Add(c.gameObject);
            return new GameObjectEnumerable(list);
        }

        public static GameObjectEnumerable Descendants(this GameObject origin)
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { foreach (Transform c in t) { list.Add(c.gameObject); Walk(c); } }
            if (origin != null) Walk(origin.transform);
            return new GameObjectEnumerable(list);
        }

        public static GameObject Add(this GameObject parent, GameObject childOriginal)
        {
            var child = UnityEngine.Object.Instantiate(childOriginal, parent.transform);
            var t = child.transform; var o = childOriginal.transform;
            t.localPosition = o.localPosition; t.localRotation = o.localRotation; t.localScale = o.localScale;
            return child;
        }

        public static void Destroy(this GameObject self) { if (self != null) UnityEngine.Object.Destroy(self); }
    }
}
