using System.Collections.Generic;
using FancyScrollView;
using EasingCore;
using UnityEngine;

/// <summary>
/// Level map scroller that shows one LevelCellGroup for each item.
/// </summary>
public class LevelScrollView : FancyScrollView<LevelCellGroup, LevelContext>
{
    public Scroller scroller;

    public GameObject cellPrefab;

    protected override GameObject CellPrefab => cellPrefab;

    void Start()
    {
        scroller.OnValueChanged(UpdatePosition);
        scroller.OnSelectionChanged(UpdateSelection);

    }

    void UpdateSelection(int index)
    {
        // Skipping an unchanged index avoids a redundant Refresh on every scroll callback.
        if (Context.SelectedIndex == index)
        {
            return;
        }

        Context.SelectedIndex = index;
        Refresh();
    }

    public void UpdateData(IList<LevelCellGroup> items)
    {
        // Contents are set before the total count, so the scroller never reports an index beyond
        // the items.
        UpdateContents(items);
        scroller.SetTotalCount(items.Count);
    }

    public void SelectCell(int index)
    {
        // Out-of-range and already-selected indexes are ignored.
        if (index < 0 || index >= ItemsSource.Count || index == Context.SelectedIndex)
        {
            return;
        }

        UpdateSelection(index);
        scroller.ScrollTo(index, 0.35f, Ease.OutCubic);
    }
}
