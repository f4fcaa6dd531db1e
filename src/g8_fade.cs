/*
 * Sets img's alpha to the share of trs that are active and makes its colour white.
 */
using UnityEngine;
using UnityEngine.UI;

public class g8_fade : NodeCompleteAction
{

    public Image img;
    public Transform[] trs;

    public override void OnComplete()
    {
        int count = 0;
        foreach (var tr in trs)
        {
            if (tr.gameObject.activeSelf)
            {
                count++;
            }
        }
        // With 3 of 4 active, the alpha is 0.75.
        img.color = new Color(1, 1, 1, (float)count / trs.Length);
        
        FinishActing = true;
    }
}
