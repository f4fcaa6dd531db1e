/*
 * Bridges Unity to a native iOS rewarded-video ad. Load passes the placement, the app ID and four
 * static callbacks to the native loader, wraps the returned handle, and registers it in a
 * dictionary the callbacks use to reach the wrapper. Ready, close, reward and error notifications
 * each become events posted through UnityDispatcher. A ready notification also sets IsReady, which
 * Show clears again. An error also schedules a reload thirty seconds later, so a failed load
 * retries without any caller action.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AOT;
using UniRx;

namespace GDT.IOS
{
    public static class GDT_RewardVideo_IOS
    {
        private delegate void GDT_RewardVideo_OnReady(IntPtr video);

        private delegate void GDT_RewardVideo_OnClose(IntPtr video);

        private delegate void GDT_RewardVideo_OnReward(IntPtr video);

        private delegate void GDT_RewardVideo_OnError(IntPtr video, int code);

        /// <summary>
        /// Handle-to-wrapper map read by all four callbacks; notifications for handles not in it
        /// are ignored.
        /// </summary>
        private static readonly Dictionary<IntPtr, GDT_RewardVideo> dic =
            new Dictionary<IntPtr, GDT_RewardVideo>();

        [DllImport("__Internal")]
        private static extern IntPtr GDT_LoadRewardVideo(string posId, string appId,
            GDT_RewardVideo_OnReady onReady, GDT_RewardVideo_OnClose onClose, GDT_RewardVideo_OnReward onReward,
            GDT_RewardVideo_OnError onError);

        [DllImport("__Internal")]
        private static extern void GDT_ReloadRewardVideo(IntPtr video);

        [DllImport("__Internal")]
        private static extern bool GDT_ShowRewardVideo(IntPtr video);

        /// <summary>
        /// Add throws if the returned handle is already registered, and callbacks for this handle
        /// are dropped until Add has run.
        /// </summary>
        public static GDT_RewardVideo Load(string placementID, string appID)
        {
            var ptr = GDT_LoadRewardVideo(placementID, appID, RewardVideo_OnReady, RewardVideo_OnClose,
                RewardVideo_OnReward, RewardVideo_OnError);
            var video = new GDT_RewardVideo(ptr);
            dic.Add(ptr, video);

            return video;
        }

        /// <summary>
        /// Static entry point for native code; forwards to the wrapper whose handle matches.
        /// </summary>
        [MonoPInvokeCallback(typeof(GDT_RewardVideo_OnReady))]
        private static void RewardVideo_OnReady(IntPtr video)
        {
            if (dic.ContainsKey(video))
            {
                dic[video].InvokeOnReady();
            }
        }

        [MonoPInvokeCallback(typeof(GDT_RewardVideo_OnClose))]
        private static void RewardVideo_OnClose(IntPtr video)
        {
            if (dic.ContainsKey(video))
            {
                dic[video].InvokeOnClose();
            }
        }

        [MonoPInvokeCallback(typeof(GDT_RewardVideo_OnReward))]
        private static void RewardVideo_OnReward(IntPtr video)
        {
            if (dic.ContainsKey(video))
            {
                dic[video].InvokeOnReward();
            }
        }

        [MonoPInvokeCallback(typeof(GDT_RewardVideo_OnError))]
        private static void RewardVideo_OnError(IntPtr video, int code)
        {
            if (dic.ContainsKey(video))
            {
                dic[video].InvokeOnError(code);
            }
        }

        public class GDT_RewardVideo
        {
            private readonly IntPtr _ptr;

            /// <summary>
            /// Set true by InvokeOnReady and false by Show; public and writable, so callers can
            /// test it before calling Show.
            /// </summary>
            public bool IsReady;

            public event Action OnReady;

            public event Action OnClose;

            public event Action OnReward;

            public event Action<int> OnError;

            internal GDT_RewardVideo(IntPtr ptr)
            {
                _ptr = ptr;
            }

            /// <summary>
            /// IsReady is cleared before the native call, so callers that gate on it wait for the
            /// next ready callback before showing again.
            /// </summary>
            public void Show()
            {
                IsReady = false;
                GDT_ShowRewardVideo(_ptr);
            }

            public void Reload()
            {
                GDT_ReloadRewardVideo(_ptr);
            }

            /// <summary>
            /// IsReady is set immediately on the calling thread, while the OnReady event itself is
            /// deferred through UnityDispatcher.PostTask.
            /// </summary>
            internal void InvokeOnReady()
            {
                IsReady = true;
                UnityDispatcher.PostTask(() => OnReady?.Invoke());
            }

            internal void InvokeOnClose()
            {
                UnityDispatcher.PostTask(() => OnClose?.Invoke());
            }

            internal void InvokeOnReward()
            {
                UnityDispatcher.PostTask(() => OnReward?.Invoke());
            }

            /// <summary>
            /// Starts a one-shot 30-second UniRx timer that calls Reload, then posts OnError. Each
            /// error schedules its own reload, so a load that keeps failing is retried every 30
            /// seconds.
            /// </summary>
            internal void InvokeOnError(int code)
            {
                Observable
                    .Timer(TimeSpan.FromSeconds(30))
                    .Subscribe(_ => { Reload(); });
                UnityDispatcher.PostTask(() => OnError?.Invoke(code));
            }
        }
    }
}
