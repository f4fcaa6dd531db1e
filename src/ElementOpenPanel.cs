/*
 * Reveals newly unlocked elements one at a time from a queue that arrives through the static
 * OnOpenElement subject. Each element is shown inside a closed box that shakes until the player
 * taps it. Opening plays the open clip, plays a sound and calls HangupManager_New.OpenElement. OK
 * then makes the element's scene object visible, scrolling to it first unless its level index is
 * 6. OK also either dequeues the next element or hides the panel and publishes course step 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;


public class ElementOpenPanel : MonoBehaviour
{
    public Button btnOpen;
    public Button btnOk;
    public Animation animOpen;

    public Image imgElement;

    public GameObject goLight;

    private HangupElement elementReadyToOpen;

    /// <summary>
    /// The received queue is stored by reference and drained with Dequeue, so the sender's queue
    /// ends up empty.
    /// </summary>
    public static Subject<Queue<HangupElement>> OnOpenElement = new Subject<Queue<HangupElement>>(); 
    Queue<HangupElement> queReadyToOpen = new Queue<HangupElement>();


    private Tween BoxTween;

    void Awake()
    {
        gameObject.SetActive(false);
        
        btnOpen.OnClickAsObservable().Subscribe(_ =>
        {
            // Rewinding before killing returns the button to its starting rotation, so the box is
            // not left tilted mid-shake.
            BoxTween.Rewind();
            BoxTween.Kill();
            OpenBox();
        }).AddTo(this);

        btnOk.OnClickAsObservable().Subscribe(_ =>
        {
            var goElement = elementReadyToOpen.gameObject;

            // Level index 6 skips the scroll message and shows the element at once; every other
            // index is activated only when the scroll completes.
            if (elementReadyToOpen.levelIndex != 6) //隔壁房间
            {
                MessageBroker.Default.Publish(new ScrollToObjectMsg()
                {
                    goTarget = goElement, //滚动到解锁后的element
                    onComplete = () =>
                    {
                        goElement.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                goElement.gameObject.SetActive(true);
            }


            // An empty queue means the element just confirmed was the last one.
            if (queReadyToOpen.Count == 0)
            {
                gameObject.SetActive(false);
                MessageBroker.Default.Publish(new ShowCourseStepMsg() {nStepIndex = 0});
            }
            else
            {
                ShowClosedBox();
            }
        }).AddTo(this);


        OnOpenElement.Subscribe(a =>
        {
            queReadyToOpen = a;
            gameObject.SetActive(true);
            ShowClosedBox();
        }).AddTo(this);
    }

    void ShowClosedBox()
    {
        if (queReadyToOpen.Count > 0)
        {
            // Each call builds a new endlessly looping 0.8 s shake, and OnStepComplete pauses it
            // for 0.5 s between loops; the open button kills it.
            BoxTween = btnOpen.transform.DOShakeRotation(0.8f, new Vector3(0, 0, 20), 50, 90, true)
                .SetLoops(-1, LoopType.Restart);
            BoxTween.OnStepComplete(() =>
            {
                BoxTween.Pause();
                Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(t => { BoxTween.PlayForward(); })
                    .AddTo(this);
            });
            elementReadyToOpen = queReadyToOpen.Dequeue();
            imgElement.sprite = elementReadyToOpen.curDress.GetComponent<SpriteRenderer>().sprite;
            imgElement.SetNativeSize();
            btnOk.gameObject.SetActive(false);

            // Playing, rewinding to time 0, sampling and then disabling the state poses the box on
            // the clip's first frame without letting it run.
            var openState = animOpen[animOpen.clip.name];
            animOpen.Play(animOpen.clip.name);
            openState.time = 0;
            animOpen.Sample();
            openState.enabled = false;

            // Scaling from 0 pops the box in each time a new element is queued up.
            btnOpen.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack);

            
        }
    }

    void OpenBox()
    {
        // OK stays hidden from ShowClosedBox until the box is opened, so an element cannot be
        // confirmed before it is opened.
        btnOk.gameObject.SetActive(true);
        animOpen.Play();
        SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_GetKey);
        HangupManager_New.OpenElement(elementReadyToOpen.levelIndex);
    }
}
