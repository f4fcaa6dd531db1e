/*
 * Shows each dress object of one element whose saved entry is equipped and hides the others,
 * pairing listGoDress with the saved list by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementDressController : MonoBehaviour
{
    public string elementName;
    public List<GameObject> listGoDress;
    

    public void UpdateView()
    {
        var data = HangupManager_New.dictElementDressData[elementName];
        if (data != null)
        {
            for (int i = 0; i < data.listDressData.Count; i++)
            {
                listGoDress[i].SetActive(data.listDressData[i].bUsing);
            }
        }
    }
}
