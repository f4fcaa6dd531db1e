/*
 * Redeems the code typed in the input field. The upper-cased code goes to the server as a
 * key-exchange request, and a success reply grants the product named by its content through
 * IAPController.GetProduct. Notices are shown for empty, used, unknown and network-failed codes.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using MyServerClient;
using KeyGenHandler;
using UniRx;

public class RedemptionCodeController : MonoBehaviour
{
    public InputField input;

    public void CheckRedemptionCode()
    {
        // Only an exactly empty string is rejected here; any other text is sent.
        if (input.text.Equals(string.Empty))
        {
            MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "兑换码不能为空！" });
            return;
        }
        // The inner exchange request is serialized to JSON and nested as the content of the outer
        // socket request.
        var mySocketRequest = new MySocketRequest
        {
            REQUEST_ID = (int)RequestType.KeyCondition,
            REQUEST_CONTENT = JsonConvert.SerializeObject(new KeyGenHandler.KeyGenRequsetFormat()
            {
                REQUEST_ID = (int)KeyCondition.Exchange,
                GAME_ID = "naodong",
                REQUEST_CODE = input.text.ToUpper()
            })
        };
        // Both OnFail and any reply other than ExchangeSuccess show the same "does not exist"
        // notice, while OnNetworkError reports a network problem.
        ClientController.SendRequest(mySocketRequest, OnFail, response=> {
            if (response.RESPONSE_ID == (int)ResponseType.ExchangeSuccess)
            {
                // A USED reply returns before any grant or success notice.
                if (response.RESPONSE_CONTENT == "USED")
                { 
                    MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "此兑换码已经被使用！" });
                    return;
                }
                // Contents B1 to B6 map to products 1 to 6. Each grant shows its own purchase
                // notice, so a valid code produces two notices. Content matching none of them
                // still shows the redemption-success notice.
                if(response.RESPONSE_CONTENT == RedemptionType.B1.ToString())
                {
                    IAPController.GetProduct(1);
                }
                if (response.RESPONSE_CONTENT == RedemptionType.B2.ToString())
                {
                    IAPController.GetProduct(2);
                }
                if (response.RESPONSE_CONTENT == RedemptionType.B3.ToString())
                {
                    IAPController.GetProduct(3);
                }
                if (response.RESPONSE_CONTENT == RedemptionType.B4.ToString())
                {
                    IAPController.GetProduct(4);
                }
                if (response.RESPONSE_CONTENT == RedemptionType.B5.ToString())
                {
                    IAPController.GetProduct(5);
                }
                if (response.RESPONSE_CONTENT == RedemptionType.B6.ToString())
                {
                    IAPController.GetProduct(6);
                }
                MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "兑换成功！" });
            }
            else
            {
                MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "此兑换码不存在！" });
            }
        }, OnNetworkError);
        
    }

    void OnFail()
    {
        MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "此兑换码不存在！" });
    }

    void OnNetworkError()
    {
        MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "兑换失败，请检查网络！" });
    }
}
