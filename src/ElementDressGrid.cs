/*
 * Renders one element's row in the dress panel. InitView sets the title, an optional unlock-level
 * label and one DressGrid per dress setting. UpdateView pushes saved dress state into those cells
 * by index. ElementName is kept here because each DressGrid reads it to find its saved data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElementDressGrid : MonoBehaviour
{
    public Text txtElementName;
    public Text txtUnlockLevel;
    public Transform transDressGridRoot;
    public GameObject DressGridPrefab;

    [HideInInspector]
    public string ElementName;

    private List<DressGrid> dressGrids = new List<DressGrid>();

    public void InitView(ElementDressDataSetting elementDressDataSetting)
    {
        txtElementName.text = elementDressDataSetting.name;
        txtUnlockLevel.gameObject.SetActive(false);
        if (elementDressDataSetting.LevelInfo != null)
        {
            txtUnlockLevel.gameObject.SetActive(true);
            // The label is one-based: a GetLevelIndex result of 0 shows as 1.
            txtUnlockLevel.text = string.Format("关卡{0}解锁", GameManager.GetLevelIndex(elementDressDataSetting.LevelInfo) + 1);
        }

        ElementName = elementDressDataSetting.name;
        for (int i = 0; i < elementDressDataSetting.dressDataSettings.Count; i++)
        {
            var dressGrid = Instantiate(DressGridPrefab, transDressGridRoot).GetComponent<DressGrid>();
            dressGrid.InitView(elementDressDataSetting.dressDataSettings[i]);
            dressGrids.Add(dressGrid);
        }
    }

    public void UpdateView(ElementDressData elementDressData)
    {
        txtElementName.text = elementDressData.elementName;
        for (int i = 0; i < dressGrids.Count; i++)
        {
            // Needs at least as many saved entries as cells, matched by position.
            dressGrids[i].UpdateView(elementDressData.listDressData[i]);
        }
    }
}
