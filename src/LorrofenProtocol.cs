/*
 * Wraps three SDK calls as public methods: showing user-protocol details, showing privacy-policy
 * details, and recording privacy-policy agreement.
 */
using UnityEngine;
using FensaRex;
public class LorrofenProtocol : MonoBehaviour
{
    public void ShowUserProtocolDetail()
    {
        FensaRexController.ShowUserProtocolDetail();
    }
    public void ShowPrivacyPolicyDetail()
    {
        FensaRexController.ShowPrivacyPolicyDetail();
    }

    public void SetAgreePrivacyPolicy()
    {
        FensaRexController.SetAgreePrivacyPolicy();
    }
}
