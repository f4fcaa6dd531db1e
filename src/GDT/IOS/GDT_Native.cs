/*
 * Bridges Unity to a native iOS library for native ads. Load calls the linked native loader with a
 * placement, an app ID, a rectangle in thousandths of the viewport and an ad count, then wraps the
 * returned handle in a GDT_Native and records it in a static dictionary. The native side reports
 * back through static callbacks, which look up the handle and forward to that wrapper. The wrapper
 * then hands its OnReady or OnError event to UnityDispatcher instead of raising it inside the
 * native call. CaculateMethod produces the position and size arguments that Load expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;
using Object = System.Object;

namespace GDT.IOS
{
    public static class GDT_Native_IOS
    {
        private delegate void GDT_Native_OnReady(IntPtr native, Int32 count);

        private delegate void GDT_Native_OnError(IntPtr native, Int32 code);

        /// <summary>
        /// Maps each native handle to its wrapper so the static callbacks can reach the right
        /// instance; callbacks for a handle not in the map are ignored.
        /// </summary>
        private static readonly Dictionary<IntPtr, GDT_Native> dic = new Dictionary<IntPtr, GDT_Native>();

        [DllImport("__Internal")]
        private static extern IntPtr GDT_LoadNative(string posId, string appId,
            int posX, int posY, int width, int height, int count,
            GDT_Native_OnReady onReady,
            GDT_Native_OnError onError);

        [DllImport("__Internal")]
        private static extern void GDT_ShowNative(IntPtr native, int index);

        [DllImport("__Internal")]
        private static extern void GDT_HideNative(IntPtr native);

        [DllImport("__Internal")]
        private static extern void GDT_ReloadNative(IntPtr native, int count);

        /// <summary>
        /// Static because native code calls it through a function pointer, which the attribute
        /// makes possible in AOT builds; forwards the ready count to the wrapper registered for
        /// this handle.
        /// </summary>
        [MonoPInvokeCallback(typeof(GDT_Native_OnReady))]
        private static void Native_OnReady(IntPtr native, int count)
        {
            if (dic.ContainsKey(native))
            {
                dic[native].InvokeOnReady(count);
            }
        }

        [MonoPInvokeCallback(typeof(GDT_Native_OnError))]
        private static void Native_OnError(IntPtr native, int code)
        {
            if (dic.ContainsKey(native))
            {
                dic[native].InvokeOnError(code);
            }
        }

        /// <summary>
        /// Converts a RectTransform into thousandths of the viewport. GetWorldCorners fills
        /// bottom-left, top-left, top-right, bottom-right, so posX and posY come from the top-left
        /// corner, with y measured down from the top edge. Example: a rect spanning viewport x 0.1
        /// to 0.5 and y 0.2 to 0.4 gives posX 100, posY 600, width 400 and height 200.
        /// </summary>
        public static void CaculateMethod(RectTransform rect, Camera cam, out int posX, out int posY, out int width, out int height)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);

            // World-to-screen uses cam, but screen-to-viewport goes through Camera.main, so the
            // ratios are relative to the main camera's viewport.
            var screenPoints = corners
                .Select(p => RectTransformUtility.WorldToScreenPoint(cam, p))
                .Select(p => (Vector2) Camera.main.ScreenToViewportPoint(p))
                .ToArray();

            posX = Mathf.RoundToInt(screenPoints[1].x * 1000);
            posY = Mathf.RoundToInt((1 - screenPoints[1].y) * 1000);
            width = Mathf.RoundToInt((screenPoints[3].x - screenPoints[0].x) * 1000);
            height = Mathf.RoundToInt((screenPoints[1].y - screenPoints[0].y) * 1000);
        }

        public static GDT_Native Load(string placementID, string appID,
            int posX, int posY, int width, int height, int count)
        {
            // The handle is added to the dictionary only after this call returns, so a callback
            // that arrives before then fails the ContainsKey check and is dropped.
            var ptr = GDT_LoadNative(placementID, appID, posX, posY, width, height, count, Native_OnReady, Native_OnError);
            var native = new GDT_Native(ptr);
            // Dictionary.Add throws if the native side returns a handle that is already
            // registered.
            dic.Add(ptr, native);

            return native;
        }

        /// <summary>
        /// Managed wrapper around one native ad handle; Show, Hide and Reload pass the handle
        /// straight to the matching native function.
        /// </summary>
        public class GDT_Native
        {
            private readonly IntPtr _ptr;

            public event Action<int> OnReady;

            public event Action<int> OnError;

            internal GDT_Native(IntPtr ptr)
            {
                _ptr = ptr;
            }

            public void Show(int index)
            {
                GDT_ShowNative(_ptr, index);
            }

            public void Hide()
            {
                GDT_HideNative(_ptr);
            }

            public void Reload(int count)
            {
                GDT_ReloadNative(_ptr, count);
            }

            /// <summary>
            /// Runs inside the native callback; raising the event is deferred through
            /// UnityDispatcher.PostTask, and ?. skips it when nobody has subscribed.
            /// </summary>
            internal void InvokeOnReady(int count)
            {
                UnityDispatcher.PostTask(() => OnReady?.Invoke(count));
            }

            internal void InvokeOnError(int code)
            {
                UnityDispatcher.PostTask(() => OnError?.Invoke(code));
            }
        }
    }
}
