/*
 * Binds natively linked iOS ad functions for banners and interstitials to Unity C# objects. Load
 * calls the native loader with static callbacks, wraps the returned handle and records the wrapper
 * in a dictionary keyed by that handle. When native code calls back, the matching static
 * MonoPInvokeCallback method looks the handle up and the wrapper queues its C# event through
 * UnityDispatcher.PostTask. Show, Hide and Reload pass the stored handle straight to native code.
 * CaculateMethod turns a RectTransform into the per-mille layout values that banner Load takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace GDT.IOS
{
    public static class GDT_Banner_IOS
    {
        /// <summary>
        /// __Internal binds to functions linked into the app binary itself; the loader returns an
        /// opaque handle that identifies the banner in every later call and callback.
        /// </summary>
        [DllImport("__Internal")]
        private static extern IntPtr GDT_LoadBanner(string posId, string appId, int posX, int posY, int width, int height, GDT_Banner_OnReady onReady, GDT_Banner_OnShow onShow, GDT_Banner_OnError onError);
        [DllImport("__Internal")]
        private static extern void GDT_ShowBanner(IntPtr banner);
        [DllImport("__Internal")]
        private static extern void GDT_HideBanner(IntPtr banner);
        [DllImport("__Internal")]
        private static extern void GDT_ReloadBanner(IntPtr banner);

        private delegate void GDT_Banner_OnReady(IntPtr banner);
        private delegate void GDT_Banner_OnShow(IntPtr banner);
        private delegate void GDT_Banner_OnError(IntPtr banner, int code);

        /// <summary>
        /// Maps each native handle to its wrapper so static callbacks can find the right instance;
        /// no member removes entries, and a callback for an absent handle, including one arriving
        /// before Load's Add runs, is dropped.
        /// </summary>
        private static readonly Dictionary<IntPtr, GDT_Banner> dic = new Dictionary<IntPtr, GDT_Banner>();
        /// <summary>
        /// MonoPInvokeCallback marks these static methods so an AOT build can hand them to native
        /// code as function pointers; instance methods could not be passed this way.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(GDT_Banner_OnReady))]
        private static void Banner_OnReady(IntPtr banner)
        {
            if (dic.ContainsKey(banner))
            {
                dic[banner].InvokeOnReady();
            }
        }
        [AOT.MonoPInvokeCallback(typeof(GDT_Banner_OnShow))]
        private static void Banner_OnShow(IntPtr banner)
        {
            if (dic.ContainsKey(banner))
            {
                dic[banner].InvokeOnShow();
            }
        }
        [AOT.MonoPInvokeCallback(typeof(GDT_Banner_OnError))]
        private static void Banner_OnError(IntPtr banner, int code)
        {
            if (dic.ContainsKey(banner))
            {
                dic[banner].InvokeOnError(code);
            }
        }

        /// <summary>
        /// 计算传入Rect对应的界面布局, 设置到SDK传入
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="cam"></param>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void CaculateMethod(UnityEngine.RectTransform rect, UnityEngine.Camera cam, out int posX, out int posY, out int width, out int height)
        {
            // GetWorldCorners fills corners in the order bottom-left, top-left, top-right,
            // bottom-right, which the index use below depends on.
            UnityEngine.Vector3[] corners = new UnityEngine.Vector3[4];
            rect.GetWorldCorners(corners);

            // Each corner goes world to screen through cam, then screen to 0..1 viewport through
            // Camera.main; cam may be null for an overlay canvas, where RectTransformUtility
            // treats world positions as screen pixels.
            var pos = corners.Select(p => UnityEngine.RectTransformUtility.WorldToScreenPoint(cam, p))
                .Select(p => (UnityEngine.Vector2)UnityEngine.Camera.main.ScreenToViewportPoint(p)).ToArray();

            // Results are thousandths of the viewport with the origin at the top-left: a
            // full-width strip over the bottom tenth has bottom-left (0,0) and top-left (0,0.1),
            // giving posX 0, posY 900, width 1000, height 100.
            posX = UnityEngine.Mathf.RoundToInt(pos[1].x * 1000);
            posY = UnityEngine.Mathf.RoundToInt((1f - pos[1].y) * 1000);
            width = UnityEngine.Mathf.RoundToInt((pos[3].x - pos[0].x) * 1000);
            height = UnityEngine.Mathf.RoundToInt((pos[1].y - pos[0].y) * 1000);
        }
        public static GDT_Banner Load(string placementID, string appID,int posX,int posY, int width, int height)
        {
            // The same three static handlers serve every banner, told apart only by the handle
            // native code passes back.
            IntPtr bannerPtr = GDT_LoadBanner(placementID, appID, posX, posY, width, height, Banner_OnReady, Banner_OnShow, Banner_OnError);
            GDT_Banner banner = new GDT_Banner(bannerPtr);
            // Dictionary.Add throws ArgumentException if native code returns a handle that is
            // already registered.
            dic.Add(bannerPtr, banner);
            return banner;
        }

        public class GDT_Banner
        {
            public event Action OnReady;
            public event Action OnShow;
            public event Action<int> OnError;

            private readonly IntPtr _ptr;

            internal GDT_Banner(IntPtr ptr)
            {
                _ptr = ptr;
            }

            public void Show()
            {
                GDT_ShowBanner(_ptr);
            }

            public void Hide()
            {
                GDT_HideBanner(_ptr);
            }

            public void Reload()
            {
                GDT_ReloadBanner(_ptr);
            }

            /// <summary>
            /// Each Invoke method queues the event instead of raising it on the native callback's
            /// thread, and the null-conditional call skips events with no subscribers.
            /// </summary>
            internal void InvokeOnReady()
            {
                global::UnityDispatcher.PostTask(() =>
                {
                    OnReady?.Invoke();
                });
            }

            internal void InvokeOnShow()
            {
                global::UnityDispatcher.PostTask(() =>
                {
                    OnShow?.Invoke();
                });
            }

            internal void InvokeOnError(int code)
            {
                global::UnityDispatcher.PostTask(() =>
                {
                    OnError?.Invoke(code);
                });
            }
        }
    }

    public static class GDT_Interstitial_IOS
    {
        [DllImport("__Internal")]
        private static extern IntPtr GDT_LoadInterstitial(string posId, string appId, GDT_Interstitial_OnReady onReady, GDT_Interstitial_OnClose onClose, GDT_Interstitial_OnError onError);
        [DllImport("__Internal")]
        private static extern void GDT_ReloadInterstitial(IntPtr interstitial);
        /// <summary>
        /// Returns a bool, which GDT_Interstitial.Show does not read.
        /// </summary>
        [DllImport("__Internal")]
        private static extern bool GDT_ShowInterstitial(IntPtr interstitial);


        private delegate void GDT_Interstitial_OnReady(IntPtr interstitial);
        private delegate void GDT_Interstitial_OnClose(IntPtr interstitial);
        private delegate void GDT_Interstitial_OnError(IntPtr interstitial, int code);


        /// <summary>
        /// Follows the same flow as banner Load but without layout values, registering the wrapper
        /// in this class's own dictionary, separate from the banner one.
        /// </summary>
        public static GDT_Interstitial Load(string placementID, string appID)
        {
            IntPtr interstitialPtr = GDT_LoadInterstitial(placementID, appID, Interstitial_OnReady, Interstitial_OnClose, Interstitial_OnError);
            GDT_Interstitial interstitial = new GDT_Interstitial(interstitialPtr);
            dic.Add(interstitialPtr, interstitial);
            return interstitial;
        }



        /// <summary>
        /// Keyed by native interstitial handle; no member removes entries, and callbacks for
        /// handles not in it are ignored.
        /// </summary>
        private static readonly Dictionary<IntPtr, GDT_Interstitial> dic = new Dictionary<IntPtr, GDT_Interstitial>();
        [AOT.MonoPInvokeCallback(typeof(GDT_Interstitial_OnReady))]
        private static void Interstitial_OnReady(IntPtr interstitial)
        {
            if (dic.ContainsKey(interstitial))
            {
                dic[interstitial].InvokeOnReady();
            }
        }
        [AOT.MonoPInvokeCallback(typeof(GDT_Interstitial_OnClose))]
        private static void Interstitial_OnClose(IntPtr interstitial)
        {
            if (dic.ContainsKey(interstitial))
            {
                dic[interstitial].InvokeOnClose();
            }
        }
        [AOT.MonoPInvokeCallback(typeof(GDT_Interstitial_OnError))]
        private static void Interstitial_OnError(IntPtr interstitial, int code)
        {
            if (dic.ContainsKey(interstitial))
            {
                dic[interstitial].InvokeOnError(code);
            }
        }
        /// <summary>
        /// Holds only the native handle, so Show and Reload act on that same loaded ad, and its
        /// events arrive on tasks queued through UnityDispatcher.
        /// </summary>
        public class GDT_Interstitial
        {
            public event Action OnReady;
            public event Action OnClose;
            public event Action<int> OnError;

            private readonly IntPtr _ptr;

            internal GDT_Interstitial(IntPtr ptr)
            {
                _ptr = ptr;
            }
            public void Show()
            {
                GDT_ShowInterstitial(_ptr);
            }

            public void Reload()
            {
                GDT_ReloadInterstitial(_ptr);
            }

            internal void InvokeOnReady()
            {
                global::UnityDispatcher.PostTask(() =>
                {
                    OnReady?.Invoke();
                });
            }

            internal void InvokeOnClose()
            {
                global::UnityDispatcher.PostTask(() =>
                {
                    OnClose?.Invoke();
                });
            }

            internal void InvokeOnError(int code)
            {
                global::UnityDispatcher.PostTask(() =>
                {
                    OnError?.Invoke(code);
                });
            }
        }

    }
}
