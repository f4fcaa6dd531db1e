/*
 * Reports completion while the linked setup's isEnter flag is true.
 */
using UnityEngine;

/// <summary>
/// OnTrigger 进入检查
/// </summary>
public class OnTriggerEnterCheck : MonoBehaviour, INodeCompletionCheck
{
    public OnTriggerEnterSetup enterSetup;

    public bool Check()
    {
        return enterSetup.isEnter;
    }
}
