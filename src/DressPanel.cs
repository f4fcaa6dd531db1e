/*
 * Builds the dress panel from settings and keeps it in step with saved data through message broker
 * events. Start creates one ElementDressGrid per element setting and fills them from
 * HangupManager_New.dictElementDressData. Later UpdateDressMsg messages refresh them. Show and
 * close messages toggle the panel, and closing waits until the panel animation calls back.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ShowDressPanelMsg
{
}

public class CloseDressPanelMsg
{
}

public class DressPanel : MonoBehaviour
{
    public Transform ElementGridRoot;
    public GameObject ElementGridPrefab;

    private List<ElementDressGrid> elementDressGrids = new List<ElementDressGrid>();

    private void Awake()
    {
        // The panel is hidden at once, so Start and grid creation wait for the first
        // ShowDressPanelMsg; an UpdateDressMsg that arrives before then finds no grids and does
        // nothing.
        this.gameObject.SetActive(false);
        MessageBroker.Default.Receive<UpdateDressMsg>().Subscribe(_ =>
        {
            UpdateView();
        }).AddTo(this);
        MessageBroker.Default.Receive<ShowDressPanelMsg>().Subscribe(_ =>
        {
            this.gameObject.SetActive(true);
        }).AddTo(this);
        MessageBroker.Default.Receive<CloseDressPanelMsg>().Subscribe(_ =>
        {
            GetComponent<PanelAnimationController>().OnClose.OnNext(() =>
            {
                this.gameObject.SetActive(false);
            });
        }).AddTo(this);
    }

    private void Start()
    {
        InitView();
        UpdateView();
    }

    private void InitView()
    {
        for (int i = 0; i < GameManager.hangUpSetting.elementDressDataSettings.Count; i++)
        {
            var elementDressGrid = Instantiate(ElementGridPrefab, ElementGridRoot).GetComponent<ElementDressGrid>();
            elementDressGrid.InitView(GameManager.hangUpSetting.elementDressDataSettings[i]);
            elementDressGrids.Add(elementDressGrid);
        }
    }

    private void UpdateView()
    {
        for (int i = 0; i < elementDressGrids.Count; i++)
        {
            // Each grid is matched to saved data by the name it stored in InitView.
            elementDressGrids[i].UpdateView(HangupManager_New.dictElementDressData[elementDressGrids[i].ElementName]);
        }
    }
}
