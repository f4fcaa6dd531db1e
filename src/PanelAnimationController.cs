using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

/// <summary>
/// Plays a short scale-in when the panel is enabled. OnClose.OnNext(action) plays the scale-out
/// and then runs action, which hides the panel.
/// </summary>
public class PanelAnimationController : MonoBehaviour
{
    public float Duration = 0.2f;

    private Subject<Action> onClose;
    private Tween tween;

    public Subject<Action> OnClose
    {
        get
        {
            // Made on first use, since panels may close before this component's Awake has run.
            if (onClose == null)
            {
                onClose = new Subject<Action>();
                onClose.Subscribe(Close);
            }
            return onClose;
        }
    }

    private void OnEnable()
    {
        tween?.Kill();
        transform.localScale = Vector3.one * 0.8f;
        tween = transform.DOScale(1, Duration).SetEase(Ease.OutBack);
    }

    private void Close(Action action)
    {
        tween?.Kill();
        tween = transform.DOScale(0.8f, Duration * 0.75f).SetEase(Ease.InBack).OnComplete(() =>
        {
            tween = null;
            transform.localScale = Vector3.one;
            action?.Invoke();
        });
    }
}
