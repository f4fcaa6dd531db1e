using UnityEngine;

namespace FensaRex
{
    /// <summary>
    /// The platform's pay parameters; the product id goes as a decimal string, which onPayResult
    /// converts back.
    /// </summary>
    public class PaymentInfo
    {
        public readonly AndroidJavaObject param;

        public PaymentInfo(int productId, string name, string description, int price)
        {
            param = new AndroidJavaObject("com.zeus.sdk.param.PayParams");
            param.Call("setProductId", productId.ToString());
            param.Call("setProductName", name);
            param.Call("setProductDesc", description);
            param.Call("setPrice", price);
        }
    }
}
