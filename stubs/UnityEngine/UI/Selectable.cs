// Stand-in for UnityEngine.UI's Selectable, Button, InputField and ScrollRect (plain headless engine, not Unity's code).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        // Interactable itself and not switched off by a CanvasGroup above it.
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(gameObject, false); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    // Scrolls its content inside the viewport (its own rect when none) by drags; positions 0..1.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        RectTransform View => m_Viewport != null ? m_Viewport : (RectTransform)transform;
        float Range(int axis) { return m_Content == null ? 0f : Mathf.Max(0f, m_Content.rect.size[axis] - View.rect.size[axis]); }

        // 0 = content at its bottom (left) end, 1 = at its top (left = 0 for horizontal).
        float Get(int axis)
        {
            float r = Range(axis);
            if (r <= 0f) return 0f;
            float p = m_Content.anchoredPosition[axis];
            return axis == 1 ? 1f - p / r : -p / r;
        }

        void Set(int axis, float v)
        {
            if (m_Content == null) return;
            var p = m_Content.anchoredPosition;
            p[axis] = axis == 1 ? (1f - v) * Range(1) : -v * Range(0);
            m_Content.anchoredPosition = p;
        }

        public float verticalNormalizedPosition { get { return Get(1); } set { Set(1, value); } }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null) return;
            var cam = Camera.main;
            Vector3 w = cam.ScreenToWorldPoint(eventData.position) - cam.ScreenToWorldPoint(eventData.position - eventData.delta);
            Vector3 d = m_Content.parent != null ? m_Content.parent.InverseTransformVector(w) : w;
            var p = m_Content.anchoredPosition;
            // Each drag clamps straight to the ends, with no elasticity or inertia. Unity's
            // ScrollRect defaults to Elastic movement, which lets content overshoot and spring
            // back.
            if (m_Horizontal) p.x = Mathf.Clamp(p.x + d.x, -Range(0), 0f);
            if (m_Vertical) p.y = Mathf.Clamp(p.y + d.y, 0f, Range(1));
            m_Content.anchoredPosition = p;
        }
    }
}
