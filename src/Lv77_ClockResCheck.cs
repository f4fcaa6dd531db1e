/*
 * Passes only when the four text fields read "0", "9", "0" and "0", in that order.
 */
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// 通过时钟校验答案
/// </summary>
public class Lv77_ClockResCheck : MonoBehaviour, INodeCompletionCheck
{
    public Text txt1;
    public Text txt2;
    public Text txt3;
    public Text txt4;

    public bool Check()
    {
        return txt1.text == "0" && txt2.text == "9" && txt3.text == "0" && txt4.text == "0";
    }
}
