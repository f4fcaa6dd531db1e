/*
 * Sorts caught objects by name. "元宝(Clone)" and "红包(Clone)" count toward their targets and update
 * the "n/target" labels. "便便(Clone)" and "炸弹(Clone)" fail at once. Reaching both targets completes
 * WinNode, and being one catch short of the combined total starts csc's line boom. A catch beyond
 * its target fails when AllowOverflow is false and is otherwise just destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
public class ReciveCaiShen : MonoBehaviour
{
    public NodeController WinNode;
    public NodeController FailNode;
    public bool AllowOverflow = true;
    public Text HongBaoText;
    public Text YuanBaoText;
    public int HongBaoTargetCount;
    public int YuanBaoTargetCount;
    int HongBao = 0;
    int YuanBao = 0;
    public CaiShenCreate csc;
    private void Start()
    {
        YuanBaoText.text = "0/" + YuanBaoTargetCount;
        HongBaoText.text = "0/" + HongBaoTargetCount;
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Instantiate adds "(Clone)" to copy names, so only copies of objects with these exact
        // names match. Anything else is ignored and left in place.
        switch (collision.gameObject.name)
        {
            case "元宝(Clone)":
                if(YuanBao<YuanBaoTargetCount)
                {
                    YuanBao++;
                    YuanBaoText.text = YuanBao+"/"+YuanBaoTargetCount;
                    Destroy(collision.gameObject);
                    // The win check follows the increment, so the catch that fills the last target
                    // wins.
                    if (HongBao == HongBaoTargetCount && YuanBao == YuanBaoTargetCount)
                    {
                        ReciveWin(collision.gameObject);
                    }
                    else if (HongBao + YuanBao == YuanBaoTargetCount + HongBaoTargetCount - 1)
                    {
                        CreateLineBoom();
                    }
                }
                else if(!AllowOverflow)
                {
                    ReciveFail(collision.gameObject);
                }
                else
                {
                    Destroy(collision.gameObject);
                }
                break;
            case "红包(Clone)":

                if (HongBao < HongBaoTargetCount)
                {

                    HongBao++;
                    HongBaoText.text = HongBao + "/" + HongBaoTargetCount;
                    Destroy(collision.gameObject);
                    if (YuanBao == YuanBaoTargetCount && HongBao == HongBaoTargetCount)
                    {
                        ReciveWin(collision.gameObject);
                    }
                    else if (HongBao + YuanBao == YuanBaoTargetCount + HongBaoTargetCount - 1)
                    {
                        CreateLineBoom();
                    }
                }
                else if (!AllowOverflow)
                {
                    ReciveFail(collision.gameObject);
                }
                else
                {
                    Destroy(collision.gameObject);
                }
                break;
            case "便便(Clone)":
                // These fail whatever the current counts are.
                ReciveFail(collision.gameObject);
                break;
            case "炸弹(Clone)":
                ReciveFail(collision.gameObject);
                break;
        }
    }
    /// <summary>
    /// Removes the caught object, then completes the failure node.
    /// </summary>
    void ReciveFail(GameObject caught)
    {
        Destroy(caught);
        FailNode.CheckCompletion();
    }

    /// <summary>
    /// Removes the caught object, then completes the win node.
    /// </summary>
    void ReciveWin(GameObject caught)
    {
        Destroy(caught);
        WinNode.CheckCompletion();
    }
	public void CreateLineBoom()
    {
        csc.CreateLineBoom();
    }
}
