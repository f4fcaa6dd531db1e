/*
 * Completion check that passes only while the linked OnButtonPressed is held down.
 */
using UnityEngine;

public class OnButtonPressedCheck: MonoBehaviour,INodeCompletionCheck
{
    public OnButtonPressed Btn;
    public bool Check()
    {
        return Btn.OnPressed;
    }
}
