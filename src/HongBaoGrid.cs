/*
 * One festival level cell: UpdateData shows the locked, unlocked or passed state and a one-based
 * label, and wires the button to enter that level.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class HongBaoGrid : MonoBehaviour
{
    public GameObject goLocked;
    public GameObject goUnLocked;
    public GameObject goPassed;
    public Text txtLevelIndex;
    public Button btnGo;
    System.IDisposable clickSubscription;

    public void UpdateData(bool bUnlock, bool bPassed, int nLevelIndex)
    {
        goLocked.SetActive(!bUnlock);
        goUnLocked.SetActive(!bPassed && bUnlock);
        goPassed.SetActive(bPassed);
        txtLevelIndex.text = $"{nLevelIndex + 1}";
        // Dropping the old subscription keeps repeated calls from stacking handlers that hold
        // stale indexes.
        clickSubscription?.Dispose();
        clickSubscription = btnGo.OnClickAsObservable().Subscribe(_ =>
        {
            GameManager.EnterFestivalLevel(nLevelIndex);
        }).AddTo(this);
    }
}
