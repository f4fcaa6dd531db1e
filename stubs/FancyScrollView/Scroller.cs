// Stand-in for FancyScrollView's Scroller (drag, snap and animated scrolling on the stand-in engine; not the library's code).
using System;
using EasingCore;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FancyScrollView
{
    public class Scroller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class Snap { public bool Enable = true; public float Duration = 0.3f; public Ease Easing = Ease.InOutCubic; }

        [SerializeField] RectTransform viewport;
        [SerializeField] float scrollSensitivity = 1f;
        [SerializeField] Snap snap = new Snap();

        Action<float> onValueChanged;
        Action<int> onSelectionChanged;
        Action onComplete;
        EasingFunction easing;
        int totalCount;
        float currentPosition, dragStartPosition, from, to, elapsed, length;
        Vector2 dragStartPointer;
        bool autoScrolling, dragging;

        public void OnValueChanged(Action<float> callback) => onValueChanged = callback;
        public void OnSelectionChanged(Action<int> callback) => onSelectionChanged = callback;
        public void SetTotalCount(int totalCount) => this.totalCount = totalCount;

        public void ScrollTo(float position, float duration, Ease easing, Action onComplete = null)
        {
            if (duration <= 0)
            {
                autoScrolling = false;
                onSelectionChanged?.Invoke(Mathf.RoundToInt(position));
                UpdatePosition(Mathf.RoundToInt(position));
                onComplete?.Invoke();
                return;
            }
            from = currentPosition; to = position; length = duration; elapsed = 0;
            this.easing = Easing.Get(easing); this.onComplete = onComplete; autoScrolling = true;
            onSelectionChanged?.Invoke(Mathf.RoundToInt(position));
        }

        void Update()
        {
            if (!autoScrolling) return;
            elapsed += Time.unscaledDeltaTime;
            float progress = Mathf.Clamp01(elapsed / length);
            UpdatePosition(from + (to - from) * easing(progress));
            if (progress < 1) return;
            autoScrolling = false;
            var cb = onComplete; onComplete = null; cb?.Invoke();
        }

        void UpdatePosition(float p) { currentPosition = p; onValueChanged?.Invoke(p); }

        float ViewportSize
        {
            get
            {
                var r = viewport != null ? viewport : transform as RectTransform;
                float s = r == null ? 0 : r.rect.height;
                return s > 0 ? s : Screen.height;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true; autoScrolling = false;
            dragStartPointer = eventData.position; dragStartPosition = currentPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!dragging) return;
            var d = eventData.position - dragStartPointer;
            // Only vertical pointer movement counts here: one viewport height of drag moves one
            // item at sensitivity 1, and the position is clamped to the first and last item. There
            // is no mouse-wheel handling, elastic overscroll or inertia, all of which
            // FancyScrollView's Scroller provides, and snapping starts as soon as the drag ends.
            float p = d.y / ViewportSize * scrollSensitivity + dragStartPosition;
            UpdatePosition(Mathf.Clamp(p, 0, Math.Max(totalCount - 1, 0)));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!dragging) return;
            dragging = false;
            if (snap.Enable) ScrollTo(Mathf.RoundToInt(currentPosition), snap.Duration, snap.Easing);
        }
    }
}
