/*
 * Festival level-select screen. The back button returns to the hang-up scene, and Start fills each
 * grid from FestivalManager before calling GetAllLevelClearReward.
 */
using DG.Tweening;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


public class SpringFestivalLevelSelect : MonoBehaviour
{
    public Button btnBack;
    public List<HongBaoGrid> grids;
    public void Awake()
    {
        btnBack.OnClickAsObservable().Subscribe(_ =>
        {
            GameManager.EnterHangupScene();
        }).AddTo(this);
    }
    public void Start()
    {
        UpdateView();
        FestivalManager.GetAllLevelClearReward();
    }

    void UpdateView()
    {
        for (int i = 0; i < FestivalManager.FestivalLevelData.Count; i++)
        {

            // State 0 is locked, 1 is unlocked and 2 is passed; grids needs an entry for every
            // level index.
            grids[i].UpdateData(FestivalManager.FestivalLevelData[i] > 0, FestivalManager.FestivalLevelData[i] == 2, i);
        }
    }



}
