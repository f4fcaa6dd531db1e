/*
 * Passes while TargetSlider's fill amount is within minValue to maxValue inclusive; with 0.4 to
 * 0.6, both 0.5 and 0.6 pass.
 */
using UnityEngine;
using UnityEngine.UI;
public class ImgFillAmountCheck : MonoBehaviour, INodeCompletionCheck
{
    public Image TargetSlider;
    public float minValue, maxValue;
    public bool Check()
    {
        if (TargetSlider.fillAmount <= maxValue && TargetSlider.fillAmount >= minValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
