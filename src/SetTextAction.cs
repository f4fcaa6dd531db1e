/*
 * On completion, fills text with mlt.MLT.Text when mlt is assigned and with textSet otherwise,
 * then reports finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTextAction : NodeCompleteAction
{
    public Text text;
    public string textSet;
    public MLT_Asset mlt;

    public override void OnComplete()
    {
        if (mlt != null)
        {
            text.text = mlt.MLT.Text;
        }
        else
        {
            text.text = textSet;
        }

        FinishActing = true;
    }
}
