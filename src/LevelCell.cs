/*
 * Plain data for level-select cells, groups of cells and a selected index.
 */
using System.Collections.Generic;

public class LevelCellGroup {
	public List<LevelCell> Cells;
}

public class LevelCell {
	public int Level;
	public bool IsUnlock;
	public bool IsClear;
	public bool HasElement;
}

public class LevelContext {
	public int SelectedIndex;
}
