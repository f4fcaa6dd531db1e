// Stand-in for FancyScrollView's view and cell base classes (plain cell pool laid out along the scroll axis; not the library's code).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FancyScrollView
{
    public abstract class FancyScrollView<TItemData, TContext> : MonoBehaviour where TContext : class, new()
    {
        [SerializeField] protected float cellInterval = 0.2f;
        [SerializeField] protected float scrollOffset = 0.5f;
        [SerializeField] protected Transform cellContainer;
        readonly List<FancyScrollViewCell<TItemData, TContext>> pool = new List<FancyScrollViewCell<TItemData, TContext>>();
        float currentPosition;

        protected abstract GameObject CellPrefab { get; }
        protected IList<TItemData> ItemsSource { get; set; } = new List<TItemData>();
        protected TContext Context { get; } = new TContext();

        protected virtual void UpdateContents(IList<TItemData> itemsSource) { ItemsSource = itemsSource; Refresh(); }
        protected virtual void Refresh() => Place(currentPosition, true);
        protected virtual void UpdatePosition(float position) => Place(position, false);

        void Place(float position, bool force)
        {
            currentPosition = position;
            float p = position - scrollOffset / cellInterval;
            int first = Mathf.CeilToInt(p);
            float firstPos = (first - p) * cellInterval;
            int need = Mathf.CeilToInt((1f - firstPos) / cellInterval);
            while (pool.Count < need)
            {
                var cell = Instantiate(CellPrefab, cellContainer).GetComponent<FancyScrollViewCell<TItemData, TContext>>();
                if (cell == null) throw new InvalidOperationException("FancyScrollView: CellPrefab has no FancyScrollViewCell<" + typeof(TItemData).Name + ", " + typeof(TContext).Name + ">");
                cell.SetVisible(false);
                pool.Add(cell);
            }
            var rt = cellContainer as RectTransform;
            float size = rt != null && rt.rect.height > 0 ? rt.rect.height : Screen.height;
            for (int i = 0; i < pool.Count; i++)
            {
                int index = first + i;
                float pos = firstPos + i * cellInterval;
                var cell = pool[(index % pool.Count + pool.Count) % pool.Count];
                if (index < 0 || index >= ItemsSource.Count || pos > 1f) { cell.SetVisible(false); continue; }
                if (force || cell.Index != index || !cell.IsVisible)
                {
                    cell.Index = index;
                    cell.SetVisible(true);
                    cell.UpdateContent(ItemsSource[index]);
                }
                var lp = cell.transform.localPosition;
                // Besides calling cell.UpdatePosition, this stub moves each cell itself along
                // local Y, to (0.5 - pos) times the container height. FancyScrollView leaves that
                // placement to the cell's own UpdatePosition.
                cell.transform.localPosition = new Vector3(lp.x, (0.5f - pos) * size, lp.z);
                cell.UpdatePosition(pos);
            }
        }
    }

    public abstract class FancyScrollViewCell<TItemData, TContext> : MonoBehaviour where TContext : class, new()
    {
        public int Index { get; set; } = -1;
        public virtual bool IsVisible => gameObject.activeSelf;
        public virtual void SetVisible(bool visible) => gameObject.SetActive(visible);
        public abstract void UpdateContent(TItemData itemData);
        public abstract void UpdatePosition(float position);
    }
}
