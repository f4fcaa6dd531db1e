/*
 * Shows one level cell: SetCell stores it and switches the locked, open, cleared and element
 * markers. A press plays the cell's tween, and a click after SetCell sends the cell's zero-based
 * index.
 */
using DG.Tweening;

using UniRx;
using UniRx.Triggers;

using UnityEngine;
using UnityEngine.UI;

public class LevelCellController : MonoBehaviour {
	public GameObject Locking;
	public GameObject Unlocked;
	public GameObject Cleared;
	public GameObject HasElement;

	public Text LevelText;

	private LevelCell cell;

	void Awake() {
		this.GetComponent<Button>().OnPointerDownAsObservable().Subscribe(_ => transform.GetComponent<DOTweenAnimation>().DOPlayForward());
		this.GetComponent<Button>().OnClickAsObservable().Where(_ => cell != null).Subscribe(_ => {
			// Level is one-based, so Level 3 is sent as 2.
			LevelSelectionEventsHandler.OnLevelSelected.OnNext(cell.Level - 1);
		});
	}

	public void SetCell(LevelCell _cell) {
		cell = _cell;

		LevelText.text = cell.Level.ToString();
		Locking.SetActive(!cell.IsUnlock);
		Unlocked.SetActive(cell.IsUnlock && !cell.IsClear);
		Cleared.SetActive(cell.IsClear);
		// The element marker is hidden once the stage is cleared.
		HasElement.SetActive(cell.HasElement && !cell.IsClear);
	}
}
