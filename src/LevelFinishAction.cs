/*
 * Ends the level by publishing a level result. The first clear of each level is recorded in
 * PlayerPrefs and reported to analytics.
 */
using UnityEngine;
using FensaRex;

[NodeAttribute(NodeAttribute.NodeType.Action, "00-关卡完成")]
public class LevelFinishAction : NodeCompleteAction
{
    public bool IsClear;
    public Transform PosTr;
    /// <summary>
    /// A static flag shared by every instance and read by the reset action; Awake on any instance
    /// clears it.
    /// </summary>
    public static bool bCleared = false;

    public void Awake()
    {
        bCleared = false;
    }
    public override void OnComplete()
    {
        // Once a clear has been reported, further clear results are ignored; failure results are
        // still shown.
        if (IsClear && bCleared)
        {
            FinishActing = true;
            return;
        }
        if (IsClear && PlayerPrefs.GetInt(VellenixAnalyticsSdkController.currentLevel.ToString(), 0) == 0)
        {
            PlayerPrefs.SetInt(VellenixAnalyticsSdkController.currentLevel.ToString(), 1);
            VellenixAnalyticsSdkController.FinishLevel("level_" + VellenixAnalyticsSdkController.currentLevel.ToString());
        }
        InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult()
        {
            IsClear = IsClear,
            ShowPosition = PosTr.position
        });
        if(IsClear)
            bCleared = true;
        FinishActing = true;
    }
}
