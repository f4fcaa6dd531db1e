/*
 * Runs in-app purchases through the payment SDK. Buy and Restore first register GetProduct as the
 * SDK's success callback, then start a payment or a check for unfinished payments. GetProduct
 * grants keys, records the payment with analytics, shows a notice and refreshes the shop. Init
 * runs Restore once the game manager reports ready.
 */
using UnityEngine;
using FensaRex;
using UniRx;

public static class IAPController
{
    /// <summary>
    /// Indexed by product number minus one in Buy, so product 3 uses ps[2] = 1. Each entry equals
    /// the first argument GetProduct passes to the analytics Pay call for that product.
    /// </summary>
    public static int[] ps = { 3, 5, 1, 10,15,25 };

    public static void Init()
    {
        GameManager.OnGameManagerReady.Subscribe(_ => {
            Restore();
        });
    }

    #region 内购
    /// <summary>
    /// 购买
    /// </summary>
    /// <param name="productName">商店名称</param>
    /// <param name="productDes">商品描述</param>
    public static void Buy(int i,string productName,string productDes)
    {
        // The callback is registered before Pay so it is in place when success is reported, and it
        // replaces any earlier payment handler.
        LorroFenEventMgr.PayEvent(GetProduct);
        // i counts from 1, so i of 0 or above 6 falls outside ps.
        FensaRexController.Pay(new PaymentInfo(i, productName , productDes, ps[i - 1]));
    }

    /// <summary>
    /// 恢复购买或补单
    /// </summary>
    public static void Restore()
    {
        Debug.Log("开始补单");
        // The success callback for the payment check is registered before CheckPayment is called.
        LorroFenEventMgr.InvokeAddCommodity(GetProduct);
        FensaRexController.CheckPayment();
        Debug.Log("补单完成");
    }
    #endregion
    
    /// <summary>
    /// 谨慎调用（SDK内部已调用）
    /// </summary>
    public static void GetProduct(int i)
    {
        // Products 3 to 6 also set their own PlayerPrefs key to 0. An i outside 1 to 6 grants
        // nothing but still shows the success notice and refreshes the shop.
        switch (i)
        {
            case 1:
                GameManager.ChangeKeyCount("商店购买",5);
                VellenixAnalyticsSdkController.Pay(3,i.ToString(),5,0.6);
                break;
            case 2:
                GameManager.ChangeKeyCount("商店购买", 10);
                VellenixAnalyticsSdkController.Pay(5, i.ToString(), 10, 0.5);
                break;
            case 3:
                GameManager.ChangeKeyCount("商店购买", 3);
                PlayerPrefs.SetInt("p3", 0);
                VellenixAnalyticsSdkController.Pay(1, i.ToString(), 3, 0.33);
                break;
            case 4:
                GameManager.ChangeKeyCount("商店购买", 22);
                PlayerPrefs.SetInt("p4", 0);
                VellenixAnalyticsSdkController.Pay(10, i.ToString(), 22, 0.45);
                break;
            case 5:
                GameManager.ChangeKeyCount("商店购买", 36);
                PlayerPrefs.SetInt("p5", 0);
                VellenixAnalyticsSdkController.Pay(15, i.ToString(), 36, 0.42);
                break;
            case 6:
                GameManager.ChangeKeyCount("商店购买", 70);
                PlayerPrefs.SetInt("p6", 0);
                VellenixAnalyticsSdkController.Pay(25, i.ToString(), 70, 0.36);
                break;
        }
        MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "购买成功！" });
        // The null-conditional call lets a grant go through when no ShopController instance
        // exists.
        ShopController.instance?.UpdateView();
    }
    
}
