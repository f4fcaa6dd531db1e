/*
 * Keeps at most one handler per SDK event. Each method unsubscribes the delegate it stored last
 * time, subscribes the new one and stores it, so repeated registration replaces the handler
 * instead of stacking it.
 */
using System;
using FensaRex;

public static class LorroFenEventMgr
{
    static Action<int> payRewardAction;
    static Action adRewardAction;
    static Action evaluationAction;
    static Action<int> addCommodityAction;

    public static void PayEvent(Action<int> action)
    {
        // Removing the stored delegate while it is still null does nothing. A second
        // PayEvent(GetProduct) removes the first subscription, which leaves exactly one.
        FensaRexController.OnPaymentSuccess -= payRewardAction;
        FensaRexController.OnPaymentSuccess += action;
        payRewardAction = action;
    }

    public static void InvokeAdRewardEvent(Action action)
    {
        VellenixAdSdkController.OnReward -= adRewardAction;
        VellenixAdSdkController.OnReward += action;
        adRewardAction = action;
    }

    public static void InvokeGoToMarketEvent(Action action)
    {
        FensaRexController.OnGotoMarketReturn -= evaluationAction;
        FensaRexController.OnGotoMarketReturn += action;
        evaluationAction = action;
    }
    
    public static void InvokeAddCommodity(Action<int> action)
    {
        FensaRexController.OnCheckPaymentSuccess -= addCommodityAction;
        FensaRexController.OnCheckPaymentSuccess += action;
        addCommodityAction = action;
    }
}
