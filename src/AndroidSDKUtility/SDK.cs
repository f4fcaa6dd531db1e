using System;
using UnityEngine;

namespace AndroidSDKUtility
{
	/// <summary>
	/// The current Android activity and a way to run work on its UI thread.
	/// </summary>
	public static class SDK
	{
		private static AndroidJavaObject _activity;

		public static AndroidJavaObject activity
		{
			get
			{
				if (_activity == null)
				{
					_activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				}
				return _activity;
			}
		}

		public static void RunOnUiThread(Action action)
		{
			activity.Call("runOnUiThread", new AndroidJavaRunnable(() => action()));
		}
	}
}
