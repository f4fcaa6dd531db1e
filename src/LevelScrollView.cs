/*
 * Builds the level list for a FancyScrollView and keeps the selection in step with the scroller.
 * Start wires the scroller callbacks, groups levels into rows and selects the current level's row.
 * UpdateSelection stores the index in the shared context and refreshes the cells, and SelectCell
 * also scrolls there over 0.35 seconds.
 */
using System.Collections.Generic;
using FancyScrollView;
using EasingCore;
using UnityEngine;

public class LevelScrollView : FancyScrollView<LevelCellGroup, LevelContext>
{
    public Scroller scroller;

    public GameObject cellPrefab;

    protected override GameObject CellPrefab => cellPrefab;

    void Start()
    {
        scroller.OnValueChanged(UpdatePosition);
        scroller.OnSelectionChanged(UpdateSelection);
        // Rows of ten levels from the saved states (0 locked, 1 open, 2 cleared); the current
        // level's row is selected.
        var states = GameManager.CurrentLevelClearState;
        var rows = new List<LevelCellGroup>();
        for (int i = 0; i < states.Count; i++)
        {
            // A new row starts at every multiple of ten, so 25 levels give rows of 10, 10 and 5.
            if (i % 10 == 0) rows.Add(new LevelCellGroup { Cells = new List<LevelCell>() });
            rows[rows.Count - 1].Cells.Add(new LevelCell { Level = i + 1, IsUnlock = states[i] > (int)ModeStatus.Locked, IsClear = states[i] > (int)ModeStatus.InProcess, HasElement = GameManager.GetLevelInfo(i).HasElement });
        }
        UpdateData(rows);
        // A negative CurrentLevel is clamped to row 0; level index 23 selects row 2.
        SelectCell(Mathf.Max(GameManager.CurrentLevel, 0) / 10);

    }

    void UpdateSelection(int index)
    {
        // An unchanged index returns early, so no refresh happens.
        if (Context.SelectedIndex == index)
        {
            return;
        }

        Context.SelectedIndex = index;
        Refresh();
    }

    public void UpdateData(IList<LevelCellGroup> items)
    {
        UpdateContents(items);
        scroller.SetTotalCount(items.Count);
    }

    public void SelectCell(int index)
    {
        // Out-of-range or already selected indices are ignored, and no scroll starts.
        if (index < 0 || index >= ItemsSource.Count || index == Context.SelectedIndex)
        {
            return;
        }

        UpdateSelection(index);
        scroller.ScrollTo(index, 0.35f, Ease.OutCubic);
    }
}
