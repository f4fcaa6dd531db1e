/*
 * Passes when tr's world z rotation lies within minMaxAngle.
 */
using UnityEngine;
/*控制04 31-32 点击关的最终完成的条件*/
public class rotateCheck : MonoBehaviour,INodeCompletionCheck
{
    public Transform tr;
    public Vector2 minMaxAngle;

    public bool Check()
    {
        Debug.Log(tr.eulerAngles);
        // eulerAngles.z is reported in the range 0–360, so a range of -10 to 10 only matches 0 to
        // 10.
        if (tr.eulerAngles.z >= minMaxAngle.x && tr.eulerAngles.z <= minMaxAngle.y)
        {
            return true;
        }
        return false;
    }
}
