/*
 * Callback contract reporting whether a requested Android permission was granted or denied.
 */
using UnityEngine;
using UnityEngine.Events;
namespace AndroidSDKUtility
{
	public interface ICheckPermissionCallback
	{
		void onPermissionReady();
		void onPermissionDeny();
	}
}
