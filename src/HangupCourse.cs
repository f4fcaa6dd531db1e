/*
 * Runs a tutorial whose steps are the children of stepRoot, showing one step at a time with a
 * fade-in. Steps are chosen by ShowCourseStepMsg or ShowNextStep. A persisted flag loaded in Awake
 * turns the whole course off for later sessions once its last step has been shown.
 */
using UniRx;
using UnityEngine;


using Unity.Linq;

using DG.Tweening;
using FensaRex;

public class HangupCourse : MonoBehaviour
{
    private const string SAVE_HANGUP_PLAYCOURSE = "save_hangup_playcourse";
    
    public Transform stepRoot;
    
    private int curStepIndex = -1;
    private bool bPlayCourse = true; //下一局默认播放教程。

    void Awake()
    {
        gameObject.SetActive(false);

        // Hides every step up front, so only the step picked by ShowStep is ever visible.
        CloseAllStep();
        
        bPlayCourse = SaveHandler.GetSystemData(SAVE_HANGUP_PLAYCOURSE, bPlayCourse);
        
        MessageBroker.Default.Receive<ShowCourseStepMsg>().Subscribe(a =>
        {
            ShowStep(a.nStepIndex);
        }).AddTo(this);
    }

    void CloseAllStep()
    {
        stepRoot.gameObject.Children().ForEach(a => { a.SetActive(false); });
    }

    public void ShowNextStep()
    {
        ShowStep(curStepIndex+1);
    }

    public void ShowStep(int nStepIndex)
    {
        // Indices past the last child are ignored. Once the flag is false, every request is
        // ignored, including those from the message.
        if (nStepIndex > stepRoot.childCount - 1 || !bPlayCourse) return;
        
        gameObject.SetActive(true);
        CloseAllStep();
        
        // ShowNextStep advances from this index, so it shows step 0 when nothing has been shown
        // yet.
        curStepIndex = nStepIndex;

        var step = stepRoot.GetChild(nStepIndex);
        step.gameObject.SetActive(true);
        
        step.GetComponent<CanvasGroup>().DOFade(0, 0.2f).From();

        // The course is marked as done when the last step appears, not when it is closed.
        if (nStepIndex == stepRoot.childCount-1)
        {
            bPlayCourse = false;
            SaveHandler.SetSystemData(SAVE_HANGUP_PLAYCOURSE, bPlayCourse, true);
        }
    }

    public void CloseCourse()
    {
        CloseAllStep();
        gameObject.SetActive(false);
        FestivalManager.ShowTimerPanel(false, true);
    }
    
    //代码处理

    public void StepUnlockDuck()
    {
        HangupManager_New.UnlockDress("鸭子", 1);
        HangupManager_New.UseDress("鸭子",1);
    }
    
    public void StepOpenDressPanel()
    {
        MessageBroker.Default.Publish(new ShowDressPanelMsg());
    }
    
    public void StepCloseDressPanel()
    {
        MessageBroker.Default.Publish(new CloseDressPanelMsg());
    }
}


public class ShowCourseStepMsg
{
    public int nStepIndex;
}
