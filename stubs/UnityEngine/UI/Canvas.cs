// Stand-in for UnityEngine's CanvasGroup and RectOffset (plain headless engine, not Unity's code).
using System;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        // Whether the groups over go let it take input (flag picks interactable or blocksRaycasts).
        internal static bool Allows(GameObject go, bool raycasts)
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled) continue;
                    if (!(raycasts ? g.blocksRaycasts : g.interactable)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}
