/*
 * Detects a swipe across this UI element by taking the mouse position on pointer enter and again
 * on pointer exit, then testing the displacement on the chosen axis. A match needs the set
 * direction, a perpendicular offset within the limit and a straight-line distance of at least
 * minDistance. It then calls CheckCompletion on nc, if nc is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SlideJudge : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    Vector3 enterPos;
    Vector3 exitPos;
    [Tooltip("选择要判定的轴")]
    public SlideDir dir;
    [Tooltip("大于多少距离触发条件")]
    public float minDistance;
    [Tooltip("设置X偏移限制,判断Y轴时设置（防止出现其他满足条件的情况）")]
    public float Xlimit; 
    [Tooltip("设置Y偏移限制，判断X轴时设置（防止出现其他满足条件的情况）")]
    public float Ylimit;
    [Tooltip("设置X轴的判断方向，默认向右滑（判断Y轴时忽略此选项）")]
    public bool isRightCorrect = true;
    [Tooltip("设置Y轴的判断方向，默认向下滑（判断X轴时忽略此选项）")]
    public bool isDownCorrect = true;
    public NodeController nc;
    public bool isDebug;
    bool isFirst = true;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // isFirst keeps the first enter position until an exit, so a second enter without an exit
        // leaves the start point unchanged.
        if (isFirst)
        {
            enterPos = Input.mousePosition;
        }
        isFirst = false;
        if (isDebug)
            Debug.Log("enter position: "+enterPos);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        exitPos = Input.mousePosition;
        isFirst = true;
        if (isDebug)
            Debug.Log("exit position: " + exitPos);
        CalDis();
    }

    void CalDis()
    {
        if (isDebug)
        {
            Debug.Log("YLimit: " + Mathf.Abs(enterPos.y - exitPos.y));
            Debug.Log("XLimit: " + Mathf.Abs(enterPos.x - exitPos.x));
            Debug.Log("Distance: " + Vector3.Distance(enterPos, exitPos));
        }

        switch (dir)
        {
            case SlideDir.X:
                // Example: enter (100,200), exit (260,210), isRightCorrect true, Ylimit 20,
                // minDistance 150. The swipe goes right, the Y offset is 10 and the distance is
                // about 160, so completion is checked.
                if (isRightCorrect == (enterPos.x < exitPos.x) && Mathf.Abs(enterPos.y - exitPos.y) <= Ylimit && Vector3.Distance(enterPos, exitPos) >= minDistance)
                    nc?.CheckCompletion();
                break;
            case SlideDir.Y:
                if (isDownCorrect == (enterPos.y > exitPos.y) && Mathf.Abs(enterPos.x - exitPos.x) <= Xlimit && Vector3.Distance(enterPos, exitPos) >= minDistance)
                    nc?.CheckCompletion();
                break;

        }

    }

}
