// Stand-in for the Zeus/Ares publishing SDK (platform, billing, tools, remote config, analytics, ads): logs its pages and answers through the game's listeners on other threads.
using System.Collections.Concurrent;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Android
{
    public static class AresCode
    {
        public const int INIT_SUCCESS = 1, LOGIN_SUCCESS = 4, PAY_SUCCESS = 10, PAY_FAIL = 11, AD_INIT_SUCCESS = 0;
    }

    // Test-only switches: nothing in the game, host or settings file sets them.
    public static class Billing
    {
        public static volatile bool PayAnswersPaid;
        public static readonly ConcurrentQueue<string> LostOrders = new ConcurrentQueue<string>();
        static int orders;
        internal static string NewOrderId() { return "ORDER" + Interlocked.Increment(ref orders); }
    }

    [JavaClass("com.zeus.sdk.param.PayParams")]
    public sealed class PayParams
    {
        public string productId, productName, productDesc;
        public int price;
        public void setProductId(string v) { productId = v; }
        public void setProductName(string v) { productName = v; }
        public void setProductDesc(string v) { productDesc = v; }
        public void setPrice(int v) { price = v; }
        public override string ToString() { return "product " + productId + " \"" + productName + "\" (" + productDesc + ") price " + price; }
    }

    [JavaClass("com.zeus.sdk.base.AresPlatform")]
    public sealed class AresPlatform
    {
        static readonly AresPlatform instance = new AresPlatform();
        AndroidJavaProxy listener;
        public bool AgreedPrivacyPolicy;

        public static AresPlatform getInstance() { return instance; }

        public void init(Activity activity, AndroidJavaProxy initListener)
        {
            listener = initListener;
            Java.Log("platform init");
            Java.Callback(listener, "onInitResult", AresCode.INIT_SUCCESS, "init success");
        }

        public void login(Activity activity)
        {
            Java.Log("platform login (guest)");
            // Login always succeeds as the same guest, with no login page. It answers through the
            // listener that init stored, so before init nothing is called.
            Java.Callback(listener, "onLoginResult", AresCode.LOGIN_SUCCESS, new JSONObject(new JObject { ["userId"] = "guest" }));
        }

        public void exitSDK()
        {
            Java.Log("exit dialog: the player confirms");
            // No dialog is shown: the stub quits at once, as though the player confirmed.
            Application.Quit();
        }

        public void pay(Activity activity, PayParams p)
        {
            Java.Log("pay page: " + p);
            // Unless a test sets PayAnswersPaid, every purchase fails with no pay page. A paid
            // answer carries a new order id (ORDER1 for the first) and the product id as sent.
            if (!Billing.PayAnswersPaid) { Java.Callback(listener, "onPayResult", AresCode.PAY_FAIL, "not paid"); return; }
            string msg = new JObject { ["orderID"] = Billing.NewOrderId(), ["productId"] = p.productId }.ToString(Formatting.None);
            Java.Callback(listener, "onPayResult", AresCode.PAY_SUCCESS, msg);
        }

        public void checkPay(AndroidJavaProxy payListener)
        {
            Java.Log("check unfinished orders");
            // Each call returns at most one queued lost order, given only as its product id.
            if (Billing.LostOrders.TryDequeue(out string productId)) Java.Callback(payListener, "onResult", AresCode.PAY_SUCCESS, productId);
            else Java.Callback(payListener, "onResult", AresCode.PAY_FAIL, "no unfinished order");
        }

        public void showPrivacyPolicy(Activity activity) { Java.Log("privacy policy dialog: " + Settings.Text("privacyPolicyUrl")); }
        public void showPrivacyPolicyDetail(Activity activity) { Java.Log("privacy policy page: " + Settings.Text("privacyPolicyUrl")); }
        public void showUserProtocolDetail(Activity activity) { Java.Log("user agreement page: " + Settings.Text("userProtocolUrl")); }
        public void setAgreePrivacyPolicy(bool agree) { AgreedPrivacyPolicy = agree; Java.Log("privacy policy agreed: " + agree); }
        public void leisureGameSubject() { Java.Log("more games page"); }
    }

    [JavaClass("com.zeus.sdk.tools.SdkTools")]
    public static class SdkTools
    {
        public static bool swichState(string key) { return Settings.Bool(key); }
        public static string getChannelName() { return Settings.Text("channel"); }
        public static string getPrivacyPolicyUrl() { return Settings.Text("privacyPolicyUrl"); }
        public static string getUserProtocolUrl() { return Settings.Text("userProtocolUrl"); }
        public static void gameReceivePayResultEvent(string orderId, string productId) { Java.Log("order delivered: " + orderId + " product " + productId); }

        public static void gotoMarket(AndroidJavaProxy awardCallback)
        {
            Java.Log("store page");
            Java.Callback(awardCallback, "onAward", "returned from store");
        }
    }

    [JavaClass("com.zeus.config.api.ZeusRemoteConfig")]
    public sealed class ZeusRemoteConfig
    {
        static readonly ZeusRemoteConfig instance = new ZeusRemoteConfig();
        public static ZeusRemoteConfig getInstance() { return instance; }
        public bool getBoolean(string key) { return Settings.Bool(key); }
    }

    [JavaClass("com.zeus.sdk.AresAnalyticsAgent")]
    public static class AresAnalyticsAgent
    {
        public static void startLevel(string level) { Java.Log("analytics startLevel " + level); }
        public static void failLevel(string level) { Java.Log("analytics failLevel " + level); }
        public static void finishLevel(string level) { Java.Log("analytics finishLevel " + level); }
        public static void bonus(double coin, int trigger) { Java.Log("analytics bonus " + coin + " trigger " + trigger); }
        public static void pay(double money, string productId, int number, double coin) { Java.Log("analytics pay " + money + " product " + productId + " x" + number + " coin " + coin); }
        public static void buy(string productId, int number, double price) { Java.Log("analytics buy " + productId + " x" + number + " price " + price); }
        public static void use(string productId, int number, double price) { Java.Log("analytics use " + productId + " x" + number + " price " + price); }
        public static void onPlayerLevel(int level) { Java.Log("analytics onPlayerLevel " + level); }
        public static void onEvent(string eventId) { Java.Log("analytics onEvent " + eventId); }
    }

    [JavaClass("com.zeus.sdk.ad.base.AdType")]
    public sealed class AdType : JavaEnum
    {
        AdType(string name, int ordinal) : base(name, ordinal) { }
        public static readonly AdType NONE = new AdType("NONE", 0), BANNER = new AdType("BANNER", 1), VIDEO = new AdType("VIDEO", 3);
    }

    [JavaClass("com.zeus.sdk.ad.base.AdCallbackType")]
    public sealed class AdCallbackType : JavaEnum
    {
        AdCallbackType(string name, int ordinal) : base(name, ordinal) { }
        public static readonly AdCallbackType SHOW = new AdCallbackType("SHOW", 2), SHOW_FAILED = new AdCallbackType("SHOW_FAILED", 3),
            CLOSED = new AdCallbackType("CLOSED", 4), PLAY_COMPLETE = new AdCallbackType("PLAY_COMPLETE", 7), REWARD = new AdCallbackType("REWARD", 8);
    }

    [JavaClass("com.zeus.sdk.ad.AresAdSdk")]
    public sealed class AresAdSdk
    {
        static readonly AresAdSdk instance = new AresAdSdk();
        AndroidJavaProxy callbacks;

        public static AresAdSdk getInstance() { return instance; }

        public void init(Activity activity, AndroidJavaProxy adListener)
        {
            Java.Log("ad sdk init");
            Java.Callback(adListener, "onInitResult", AresCode.AD_INIT_SUCCESS, "ad init success");
        }

        public void setAdCallbackListener(AndroidJavaProxy listener) { callbacks = listener; }
        /// <summary>
        /// Fixed at false in this stub, so the ad SDK never takes the back key.
        /// </summary>
        public bool onBackPressed() { return false; }
        public bool isIncludeAd() { return Settings.Bool("includeAd"); }
        /// <summary>
        /// The event type is ignored; only the rewardAd setting decides.
        /// </summary>
        public AdType hasRewardAd(Activity activity, string eventType) { return Settings.Bool("rewardAd") ? AdType.VIDEO : AdType.NONE; }

        // The player watches the video to its end: shown, rewarded, closed, in order on the SDK's thread.
        public void showRewardAd(Activity activity, string eventType)
        {
            bool ready = Settings.Bool("rewardAd");
            Java.Log("reward ad " + eventType + (ready ? " shown" : " not ready"));
            // The listener is taken now, so a listener set later misses this show's callbacks.
            // With none set, not even a show failure is reported.
            AndroidJavaProxy listener = callbacks;
            if (listener == null) return;
            Java.Later(() =>
            {
                if (!ready) { listener.Invoke("onAdCallback", new object[] { AdType.VIDEO, AdCallbackType.SHOW_FAILED, eventType }); return; }
                foreach (AdCallbackType t in new[] { AdCallbackType.SHOW, AdCallbackType.PLAY_COMPLETE, AdCallbackType.REWARD, AdCallbackType.CLOSED })
                    listener.Invoke("onAdCallback", new object[] { AdType.VIDEO, t, eventType });
            });
        }

        /// <summary>
        /// These ad calls only log: nothing is shown and no callback reaches the listener.
        /// </summary>
        public void showInterstitialAd(Activity activity, string eventType) { Java.Log("interstitial ad " + eventType); }
        public void showInterstitialVideoAd(Activity activity, string eventType) { Java.Log("interstitial video ad " + eventType); }
        public void showNativeAd(Activity activity, string eventType, int x, int y, int width, int height) { Java.Log("native ad " + eventType + " at " + x + "," + y + " size " + width + "x" + height); }
        public void hideNativeAd() { Java.Log("native ad hidden"); }
        public void showBannerAd(Activity activity, int position, string eventType) { Java.Log("banner ad " + eventType + " position " + position); }
        public void closeAd(AdType type) { Java.Log("close ad " + type); }
    }
}
