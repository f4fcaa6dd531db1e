/*
 * Polls the Android screen brightness every frame. The first time it falls inside the inclusive
 * range [minBrightness, maxBrightness], it calls CheckCompletion once. The subscription is
 * disposed with this component.
 */
using UniRx;
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Setup, "设备亮度触发")]
public class MobileBrightnessSetup : MonoBehaviour, INodeSetup
{
    public float minBrightness;
    public float maxBrightness;

    public void Setup(NodeController nc)
    {
        Observable.EveryUpdate()
            .Where(_ => GetAndroidDeviceBrightness() >= minBrightness && GetAndroidDeviceBrightness() <= maxBrightness)
            .Take(1)
            .Subscribe(_ => { nc.CheckCompletion(); }).AddTo(this);
    }

    /// <summary>
    /// Reads Settings.System "screen_brightness" through JNI, using the current activity's content
    /// resolver. It is called twice per frame by the filter above.
    /// </summary>
    private float GetAndroidDeviceBrightness()
    {
        AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
            .GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");

        AndroidJavaClass settingsSystem = new AndroidJavaClass("android.provider.Settings$System");

        int brightness = settingsSystem.CallStatic<int>("getInt", contentResolver, "screen_brightness");

        // 亮度的范围通常是 0 到 255，需要转换到 0 到 1 的范围
        return brightness / 255.0f;
    }
}
