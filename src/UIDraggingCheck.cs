/*
 * Passes while the referenced drag trigger is mid-drag; UiDragTrigger takes precedence when both
 * are set, and with neither set the check fails.
 */
using UnityEngine;

public class UIDraggingCheck : MonoBehaviour, INodeCompletionCheck
{
    public UIDragTrigger UiDragTrigger;
    public UIDragTriggerLocal UIDragTriggerLocal;

    public bool Check()
    {
        bool bCheck = false;
        if (UiDragTrigger != null)
        {
            bCheck = UiDragTrigger.isDragging;
        }
        else if(UIDragTriggerLocal != null)
        {
            bCheck = UIDragTriggerLocal.isDragging;
        }

        return bCheck;
    }
}
