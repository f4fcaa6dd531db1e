/*
 * Wraps a Java advertising singleton for a Unity Android game. Each public method forwards a
 * check, show or hide request through the lazily cached instance, passing the current activity
 * from AndroidSDKUtility and a placement string taken from AdEvent names. Interstitial,
 * interstitial video, reward and native show calls also record an analytics event with the
 * placement and the device identifier. The two AndroidJavaProxy classes receive results from Java
 * and relay initialisation and reward outcomes to C# subscribers by posting the event raise
 * through UnityDispatcher.PostTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FensaRex
{
    /// <summary>
    /// SDK广告封装
    /// </summary>
    public static class VellenixAdSdkController
    {
        #region Variables

        /// <summary>
        /// Cached handle to the Java singleton, filled on the first read of instance and reused for
        /// every later call.
        /// </summary>
        static AndroidJavaObject _instance;
        
        /// <summary>
        /// SDK是否初始化完成
        /// </summary>
        public static bool IsInitDone = false;

        /// <summary>
        /// 广告SDK实例
        /// </summary>
        internal static AndroidJavaObject instance
        {
            get
            {
                // The first access looks up the Java class and calls its static getInstance; later
                // accesses return the cached object without that lookup.
                if (_instance == null)
                {
                    AndroidJavaClass javaClass = new AndroidJavaClass("com.zeus.sdk.ad.AresAdSdk");
                    _instance = javaClass.CallStatic<AndroidJavaObject>("getInstance");
                }
                return _instance;
            }
        }
        
        /// <summary>
        /// 是否处理了回退事件
        /// </summary>
        internal static bool BackPressed
        {
            get
            {
                // Not cached: every read invokes onBackPressed on the Java side anew, so each read
                // is itself a new request.
                return instance.Call<bool>("onBackPressed");
            }
        }

        /// <summary>
        /// 是否有广告
        /// </summary>
        public static bool IsIncludeAd
        {
            get
            {
                // Each read crosses into Java again; none of these property values are cached in
                // C#.
                return instance.Call<bool>("isIncludeAd");
            }
        }
        /// <summary>
        /// 获取本地免广告额度
        /// </summary>
        public static float NoAdAmount
        {
            get
            {
                return instance.Call<float>("getNoAdAmount");
            }
        }
        /// <summary>
        /// 获取本地已付款金额
        /// </summary>
        public static float PayAmount
        {
            get
            {
                return instance.Call<float>("getPayAmount");
            }
        }

        /// <summary>
        /// 广告初始化成功
        /// </summary>
        public static event Action<string> OnInitSuccess;

        /// <summary>
        ///广告初始化失败
        /// </summary>
        public static event Action<string> OnInitFail;
        #endregion   
        #region Public Functions

        #region Intertstial Ad

        /// <summary>
        /// 展示插页广告
        /// </summary>
        public static void ShowInterstitialAd(AdEvent eventType)

        {
            ShowInterstitialAd(eventType.ToString());
        }
        
        /// <summary>
        /// 展示插页广告
        /// </summary>
        public static void ShowInterstitialAd(string eventType)
        {
            // Exceptions from the Java call are logged, and no analytics event is sent for an ad
            // that was not shown.
            try
            {
                instance.Call("showInterstitialAd", AndroidSDKUtility.SDK.activity,eventType);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return;
            }

            // The event properties are the placement string and SystemInfo.deviceUniqueIdentifier;
            // eventType is already a string here, so ToString returns it unchanged.
            string eventName = "展示插屏";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("广告源", eventType.ToString());
                dictionary.Add("用户ID", SystemInfo.deviceUniqueIdentifier);
                TalkingDataGA.OnEvent(eventName, dictionary);
        }

        #endregion Intertstial Ad
        #region Interstitial Ad

        /// <summary>
        /// 展示插页视频广告
        /// </summary>
        public static void ShowInterstitialVideoAd(AdEvent eventType)
        {
            ShowInterstitialVideoAd(eventType.ToString());
        }
        
        /// <summary>
        /// 展示插页视频广告
        /// </summary>
        public static void ShowInterstitialVideoAd(string eventType)
        {
            // Same pattern as the plain interstitial: a failed Java call is logged and sends no
            // view event.
            try
            {
                instance.Call("showInterstitialVideoAd", AndroidSDKUtility.SDK.activity,eventType);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return;
            }

            
            string eventName = "展示插屏视频";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("广告源", eventType.ToString());
                dictionary.Add("用户ID", SystemInfo.deviceUniqueIdentifier);
                TalkingDataGA.OnEvent(eventName, dictionary);
        }
        #endregion Interstitial Ad
        #region Reward Ad
        
        
        /// <summary>
        /// 激励广告已观看成功
        /// </summary>
        public static event Action OnReward;
        /// <summary>
        /// 是否有激励广告
        /// </summary>
        public static bool HasRewardAd(AdEvent eventType)
        {
            return HasRewardAd(eventType.ToString());
        }
        /// <summary>
        /// 是否有激励广告
        /// </summary>
        public static bool HasRewardAd(string eventType)
        {
            // Availability is judged by comparing the returned Java AdType with its NONE constant
            // through Java equals, which compares the underlying Java objects rather than the C#
            // wrapper references.
            AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.zeus.sdk.ad.base.AdType");
            AndroidJavaObject noneType= androidJavaClass.GetStatic<AndroidJavaObject>("NONE");
            AndroidJavaObject adType = instance.Call<AndroidJavaObject>("hasRewardAd",AndroidSDKUtility.SDK.activity,eventType);
            // A null result counts as no ad, and any type other than NONE counts as available. For
            // example, a returned NONE makes equals true, so the method returns false.
            return adType != null && !adType.Call<bool>("equals", noneType);
        }

        /// <summary>
        /// 展示激励广告
        /// </summary>
        public static void ShowRewardAd(AdEvent eventType)
        {
            ShowRewardAd(eventType.ToString());
        }

        /// <summary>
        /// 展示激励广告
        /// </summary>
        public static void ShowRewardAd(string eventType)
        {
            // Logged on every call, before the availability check.
            Debug.Log("SDK调用激励广告成功");
            // The show request and its analytics event happen only when HasRewardAd reports an ad.
            // With no ad, the call does nothing further.
            if (HasRewardAd(eventType))
            {
                Debug.Log("SDK激励广告准备完成，等待播放");
                // There is no try block here, so an exception from showRewardAd reaches the caller
                // and the analytics event below is not sent.
                instance.Call("showRewardAd", AndroidSDKUtility.SDK.activity,eventType);
                string eventName = "展示激励视频";
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("广告源", eventType.ToString());
                dictionary.Add("用户ID", SystemInfo.deviceUniqueIdentifier);
                TalkingDataGA.OnEvent(eventName, dictionary);
            }
        }

        #endregion Reward Ad
        #region NativeAd

        /// <summary>
        /// 是否有原生广告
        /// </summary>
        public static bool HasNativeAd(AdEvent eventType)
        {
            return HasNativeAd(eventType.ToString());
        }
        

        /// <summary>
        /// 是否有原生广告
        /// </summary>
        public static bool HasNativeAd(string eventType)
        {
            // Unlike HasRewardAd, the Java side returns a boolean directly.
            return instance.Call<bool>("hasNativeAd",AndroidSDKUtility.SDK.activity,eventType);
        }
        
        /// <summary>
        /// Converts a RectTransform's area into tenths of the viewport, with the origin at the
        /// top-left. GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, and each
        /// corner goes from world to screen through cam, then from screen to viewport through
        /// Camera.main. For example, top-left (0.2, 0.8), bottom-left (0.2, 0.5) and bottom-right
        /// (0.7, 0.5) give posX 2, posY round((1-0.8)*10)=2, width 5 and height 3.
        /// </summary>
        public static void CaculateMethod(RectTransform rect, Camera cam, out int posX, out int posY, out int width, out int height)
        {
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            var outputs = corners.Select(p => RectTransformUtility.WorldToScreenPoint(cam, p))
                                .Select(p => (Vector2)Camera.main.ScreenToViewportPoint(p)).ToArray();
            posX = Mathf.RoundToInt(outputs[1].x * 10);
            // Viewport y grows upward, so 1 minus the top-left y measures the distance down from
            // the top edge.
            posY = Mathf.RoundToInt((1 - (outputs[1].y)) * 10);
            width = Mathf.RoundToInt((outputs[3].x - outputs[0].x) * 10);
            height = Mathf.RoundToInt(((outputs[1].y) - outputs[0].y) * 10);
        }

        /// <summary>
        /// 展示原生广告
        /// </summary>
        public static void ShowNativeAd(AdEvent eventType,RectTransform rect)
        {
            // This overload additionally records an analytics event with the placement and device
            // identifier after the show request returns.
            ShowNativeAd(eventType.ToString(),rect);
            
            string eventName = "展示原生广告";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("广告源", eventType.ToString());
            dictionary.Add("用户ID", SystemInfo.deviceUniqueIdentifier);
            TalkingDataGA.OnEvent(eventName, dictionary);
        }
        
        /// <summary>
        /// 展示原生广告
        /// </summary>
        public static void ShowNativeAd(string eventType,RectTransform rect)
        {
            Debug.Log("showNativeAd");
            try
            {
                // Position and size come from the screen dimensions: x is 0, y is minus 60% of
                // Screen.height cast to int, width is the full Screen.width, and height is a
                // quarter of Screen.height by integer division. A 1080×1920 screen sends 0, -1152,
                // 1080, 480.
                instance.Call("showNativeAd",AndroidSDKUtility.SDK.activity,eventType,0,(int)(-Screen.height*0.6f),Screen.width,Screen.height/4);
            }
            catch (System.Exception e)
            {
                
            }

        }

        /// <summary>
        /// Exceptions from the Java call are discarded. AdCallbackListener also calls this in its
        /// ad-type-4, callback-6 case.
        /// </summary>
        public static void HideNativeAd()
        {
            try
            {
                instance.Call("hideNativeAd");
            }
            catch (System.Exception e)
            {
                
            }
        }
        #endregion NativeAd
        #region Banner Ad
        /// <summary>
        /// 展示横版banner
        /// </summary>
        public static void ShowBanner(AdEvent eventType)
        {
            Debug.Log("ShowBanner");
            try
            {
                // Arguments are the activity, the constant 0 and the placement name; exceptions
                // are discarded after the log line.
                instance.Call("showBannerAd",AndroidSDKUtility.SDK.activity,0, eventType.ToString());
            }
            catch (System.Exception e)
            {
                
            }
        }

        public static void HideBannerAd()
        {
            try
            {
                // Closes the banner by passing the Java AdType BANNER constant to closeAd. Any
                // exception, including a failed class lookup, logs a fixed message without the
                // exception details.
                AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.zeus.sdk.ad.base.AdType");
                instance.Call("closeAd",androidJavaClass.GetStatic<AndroidJavaObject>("BANNER"));
            }
            catch (System.Exception e)
            {

                Debug.Log("隐藏banner调用异常");
            }
        }
        #endregion  
        #endregion  
        /// <summary>
        /// Every overload sends member names as strings via ToString, so renaming a member changes
        /// what the Java side and the analytics data receive.
        /// </summary>
        public enum AdEvent
        {
            main,//入口
            special,//特殊页面一
            free,//免费抽一次
            freekey,//钥匙
            end,//通关领取金币
            two,//双倍领取金币
            gift,//礼物
            skin,
            skip,
            success,
            back,
            signup,
            resetlevel,
            nextlevel

        }
        /// <summary>
        /// Java invokes proxy methods by name, so the method names and parameter types here must
        /// match the Java interface.
        /// </summary>
        internal sealed class AdInitListener : AndroidJavaProxy
        {
            public AdInitListener() : base("com.zeus.sdk.ad.base.IAdListener") { }
            public void onInitResult(int code, string message)
            {
                // A code of 0 raises OnInitSuccess and any other code raises OnInitFail, both with
                // the Java message. The raise happens inside a task posted to UnityDispatcher
                // rather than directly in the Java callback, and the subscriber list is read when
                // that task runs.
                if (code == 0)
                {
                    UnityDispatcher.PostTask(() =>
                    {
                        OnInitSuccess?.Invoke(message);
                    });
                }
                else {
                    UnityDispatcher.PostTask(() =>
                    {
                        OnInitFail?.Invoke(message);
                    });
                }
            }
            public void onAward(string message)
            {
                
            }
            

        }

        internal sealed class AdCallbackListener : AndroidJavaProxy
        {
            public AdCallbackListener() : base("com.zeus.sdk.ad.base.IAdCallbackListener") { }

            /// <summary>
            /// Java passes enum values as objects, so their positions are read through a Java
            /// ordinal call. The numbers compared below are fixed enum positions, so reordering the
            /// Java enums would change which branch runs.
            /// </summary>
            public void onAdCallback(AndroidJavaObject adType, AndroidJavaObject callbackType, String extra)
            {
                // A callback-type ordinal of 8 raises OnReward for any ad type.
                if (callbackType.Call<int>("ordinal") == 8)
                {
                    UnityDispatcher.PostTask(() => {
                        OnReward?.Invoke();
                    });
                }
                // This check is independent of the one above. Ad-type ordinal 4 with callback
                // ordinal 6 also raises OnReward, then hides the native ad; the hide call runs at
                // once in this callback, while OnReward waits for the posted task.
                if (adType.Call<int>("ordinal") == 4 && callbackType.Call<int>("ordinal") == 6)
                {
                    Debug.Log("onNativeAdClick");
                    UnityDispatcher.PostTask(() => {
                        OnReward?.Invoke();
                    });
                    VellenixAdSdkController.HideNativeAd();
                }
            }
        }

    }
}
