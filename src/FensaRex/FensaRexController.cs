/*
 * Wraps a Java-side platform SDK for a Unity Android game behind static methods and events. Calls
 * go either through a lazily fetched Java singleton or through static calls on a Java tool class.
 * Java reports back by calling nested AndroidJavaProxy listeners, which queue their results with
 * UnityDispatcher.PostTask before the public C# events fire. Init must run first: on the Android
 * UI thread it initialises the platform and ad SDKs, registers the ad callback listener, attaches
 * a lifecycle fragment and starts login. Pay, CheckPayment and GotoMarket answer only through
 * events, so handlers should be subscribed before those calls.
 */
using System;
using UnityEngine;

namespace FensaRex
{
    public static class FensaRexController
    {
        //***************************************基本接口***************************************
        private static AndroidJavaObject _instance = null;
        /// <summary>
        /// Fetched from the Java class's static getInstance on first use and cached in _instance,
        /// so every later call reaches the same Java object.
        /// </summary>
        private static AndroidJavaObject instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AndroidJavaClass("com.zeus.sdk.base.AresPlatform").CallStatic<AndroidJavaObject>("getInstance");
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each switch getter builds a fresh class reference and asks the Java tool class for the
        /// boolean switch named by its key string; the four switch getters differ only in that key.
        /// </summary>
        public static bool GetPayState()
        {
            return new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic<bool>("swichState", new object[] { "pay_estimate" });
        }

        public static bool GetEvaState()
        {
            return new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic<bool>("swichState", new object[] { "showMarket" });
        }

        public static bool GetKefuState()
        {
            return new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic<bool>("swichState", new object[] { "kefu" });
        }

        /// <summary>
        /// Returns the channel name string exactly as the Java tool class reports it.
        /// </summary>
        public static string GetChannel()
        {
            return new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic<string>("getChannelName");
        }
        
        public static bool GetIncentiveAd()
        {
            return new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic<bool>("swichState", new object[] { "incentive_ad_2" });
        }

        /// <summary>
        /// SDK初始化成功事件
        /// </summary>
        public static event Action<string> OnInitSuccess;
        /// <summary>
        /// SDK初始化失败事件
        /// </summary>
        public static event Action<string> OnInitFail;
        /// <summary>
        /// 初始化SDK
        /// </summary>
        public static void Init()
        {
            // All setup runs inside one UI-thread action in a fixed order: platform init with
            // InitListener, ad SDK init, ad callback registration, lifecycle fragment, then login,
            // so login is requested only after both SDKs have been asked to initialise.
            AndroidSDKUtility.SDK.RunOnUiThread(() =>
            {
                instance.Call("init", AndroidSDKUtility.SDK.activity, new InitListener());
                VellenixAdSdkController.instance.Call("init", AndroidSDKUtility.SDK.activity, new VellenixAdSdkController.AdInitListener());
                //// 这里冗余了一次广告回调初始化，以免Android端start时未初始化广告成功
                UnityEngine.Debug.Log("---------------------SDK开始初始化");
                VellenixAdSdkController.instance.Call("setAdCallbackListener", new VellenixAdSdkController.AdCallbackListener());
                //游戏退出监听
                AndroidJavaObject fragment = new AndroidJavaObject("com.lanroto.fensarexlib.SdkLifeCycle");
                // The fragment is attached under the tag SDKLifeCycle through a fragment
                // transaction; commit's int result is fetched only to finish the Java call chain
                // and is not used.
                AndroidSDKUtility.SDK.activity.Call<AndroidJavaObject>("getFragmentManager").Call<AndroidJavaObject>("beginTransaction").Call<AndroidJavaObject>("add", fragment, "SDKLifeCycle").Call<int>("commit");

                // Login is requested right after setup; InitListener's login callback only writes
                // a log line.
                instance.Call("login", AndroidSDKUtility.SDK.activity);
                UnityEngine.Debug.Log("---------------------SDK初始化完成");
            });

        }
        /// <summary>
        /// 退出游戏,广告拦截返回键时直接调用，无需自己手动处理
        /// </summary>
        public static void Exit()
        {
            // While the ad controller's BackPressed flag is set, Exit does nothing and no exit
            // request reaches the Java side.
            if(VellenixAdSdkController.BackPressed) {
                return;
            }
            instance.Call("exitSDK");
        }

        /// <summary>
        /// Java calls these methods by name on its own thread; each result is queued through
        /// UnityDispatcher instead of raising the event directly on that calling thread.
        /// </summary>
        internal sealed class InitListener : AndroidJavaProxy
        {
            public InitListener() : base("com.zeus.sdk.base.AresInitListener") { }
            // 初始化回调
            public void onInitResult(int code, string msg)
            {
                // Only code 1 raises OnInitSuccess; every other code, including unknown ones,
                // raises OnInitFail with the same message text.
                if (code == 1)
                {
                    UnityDispatcher.PostTask(() => 
                    {
                        OnInitSuccess?.Invoke(msg);
                    });
                }
                else
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        OnInitFail?.Invoke(msg);
                    });
                }
            }

            // 登录回调
            public void onLoginResult(int code, AndroidJavaObject arg)
            {
                // Login, account switch and logout are acknowledged by logging only; no C# event
                // is raised for them.
                Debug.LogError("onLoginResult");
            }

            public void onSwitchAccount(AndroidJavaObject arg)
            {
                Debug.LogError("onSwitchAccount");
            }

            public void onLogout()
            {
                Debug.LogError("onLogout");
            }


            // 支付回调
            public void onPayResult(int code, string msg)
            {
                // Code 10 is treated as success, 33 as cancel, and any other code as failure
                // carrying the raw message.
                if (code == 10)
                {
                    // On success msg is read as a JSON object whose orderID and productId fields
                    // are taken as strings; the pair is reported back to the tool class before the
                    // C# event is queued.
                    AndroidJavaObject json = new AndroidJavaClass("com.alibaba.fastjson.JSON").CallStatic<AndroidJavaObject>("parseObject", msg);
                    string order_id = json.Call<string>("getString", "orderID");
                    string productId = json.Call<string>("getString", "productId");
                    new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic("gameReceivePayResultEvent", order_id, productId);
                    UnityDispatcher.PostTask(() =>
                    {
                        // productId must be decimal text: for productId "3" handlers receive 3, a
                        // null field yields 0, and non-numeric text makes Convert.ToInt32 throw
                        // inside the queued task.
                        OnPaymentSuccess?.Invoke(Convert.ToInt32(productId));
                    });
                }
                else if (code == 33)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        OnPaymentCancel?.Invoke(msg);
                    });
                }
                else
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        OnPaymentFail?.Invoke(msg);
                    });
                }
            }
        }
        /// <summary>
        /// 支付失败事件
        /// </summary>
        public static event Action<string> OnPaymentFail;
        /// <summary>
        /// 支付取消事件
        /// </summary>
        public static event Action<string> OnPaymentCancel;
        /// <summary>
        /// 支付成功事件
        /// </summary>
        public static event Action<int> OnPaymentSuccess;
        /// <summary>
        /// 调起支付
        /// </summary>
        /// <param name="info"></param>
        public static void Pay(PaymentInfo info)
        {
            // Only info.param is forwarded together with the current activity; nothing is returned
            // to the caller.
            instance.Call("pay", AndroidSDKUtility.SDK.activity, info.param);
        }


        /// <summary>
        /// Created anew for each CheckPayment call and handed to Java, which reports each
        /// pending-order result through onResult.
        /// </summary>
        internal sealed class CheckPaymentListener : AndroidJavaProxy
        {
            public CheckPaymentListener() : base("com.zeus.sdk.base.AresPayListener") { }

            // 补付订单检测结果
            public void onResult(int code, string msg)
            {
                // Code 10 means msg holds a numeric id, so "5" reaches OnCheckPaymentSuccess as 5;
                // any other code passes msg unchanged to OnCheckPaymentFail.
                if (code == 10)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        OnCheckPaymentSuccess?.Invoke(Convert.ToInt32(msg));
                    });
                }
                else
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        OnCheckPaymentFail?.Invoke(msg);
                    });
                }
            }
        }
        /// <summary>
        /// 检测补付订单支付失败事件
        /// </summary>
        public static event Action<string> OnCheckPaymentFail;
        /// <summary>
        /// 检测补付订单支付成功事件
        /// </summary>
        public static event Action<int> OnCheckPaymentSuccess;
        /// <summary>
        /// 检测补付订单
        /// </summary>
        public static void CheckPayment()
        {
            instance.Call("checkPay", new CheckPaymentListener());
        }

        internal sealed class AresAwardCallback : AndroidJavaProxy
        {
            public AresAwardCallback() : base("com.zeus.sdk.base.AresAwardCallback") { }

            /// <summary>
            /// The award object is ignored; any award notice simply raises OnGotoMarketReturn on
            /// the queued task.
            /// </summary>
            public void onAward(AndroidJavaObject award)
            {
                UnityDispatcher.PostTask(() => {
                    OnGotoMarketReturn?.Invoke();
                });
            }

        }

        public static event Action OnGotoMarketReturn;
        public static void GotoMarket()
        {
            // A new AresAwardCallback is passed with each call, so OnGotoMarketReturn fires once
            // for every award notice Java sends back.
            new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic("gotoMarket", new AresAwardCallback());
        }

        /// <summary>
        /// The Show methods open screens through the platform instance with the activity, while the
        /// Get...Url methods only return strings from the tool class.
        /// </summary>
        public static void ShowPrivacyPolicy()
        {
            instance.Call("showPrivacyPolicy", AndroidSDKUtility.SDK.activity);
        }

        public static void ShowUserProtocolDetail()
        {
            instance.Call("showUserProtocolDetail", AndroidSDKUtility.SDK.activity);
        }

        public static string GetUserProtocolUrl()
        {
            return new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic<string>("getUserProtocolUrl");
        }

        public static void ShowPrivacyPolicyDetail()
        {
            instance.Call("showPrivacyPolicyDetail", AndroidSDKUtility.SDK.activity);
        }

        public static string GetPrivacyPolicyUrl()
        {
            return new AndroidJavaClass("com.zeus.sdk.tools.SdkTools").CallStatic<string>("getPrivacyPolicyUrl");
        }

        public static void SetAgreePrivacyPolicy()
        {
            // Always reports agreement as true; no method here sends a refusal.
            instance.Call("setAgreePrivacyPolicy", true);
        }

        public static void MoreGame()
        {
            // Sent with no activity and no arguments.
            instance.Call("leisureGameSubject");
        }
    }
}
