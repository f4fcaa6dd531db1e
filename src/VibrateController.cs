/*
 * Vibrates the device when a touch begins, unless the vibration-off flag saved in system data is
 * set.
 */
using System;
using UnityEngine;
using UniRx;

public class VibrateController : MonoBehaviour
{
    const string VIBRATE_CLOSE = "VibrateClose";

    public static bool IsVibrateClose
    {
        get { return SaveHandler.GetSystemData<bool>(VIBRATE_CLOSE); }
        set { SaveHandler.SetSystemData(VIBRATE_CLOSE, value); }
    }

    void Start()
    {
        // Fires only when the touch count changes, including drops; the phase check below skips
        // changes where the last touch isn't new.
        this.ObserveEveryValueChanged(_ => Input.touchCount)
            .Where(c => c > 0 && !IsVibrateClose)
            .Subscribe(_ =>
            {
                var touch = Input.GetTouch(Input.touches.Length - 1);
                if (touch.phase != TouchPhase.Began) return;
                AndroidVibrator.DoVibrator(20);
            }
        );
    }
}
