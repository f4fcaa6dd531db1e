/*
 * Shows feedback for each answer raised by InGameEventsHandler.OnShowLevelResult. A correct answer
 * spawns the correct marker and raises OnLevelClear one second later; a wrong answer shows an
 * error marker for one second, reusing hidden markers from a queue.
 */
using System.Collections.Generic;
using Unity.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class InGameResultUiController : MonoBehaviour
{
    public GameObject CorrectUiPrefab;
    public GameObject ErrorUiPrefab;

    private Image img;
    private Queue<GameObject> ErrorPool = new Queue<GameObject>();


    private void Awake()
    {
        img = GetComponent<Image>();

        InGameEventsHandler.OnShowLevelResult
        .Subscribe((result) =>
        {
            if (result.IsClear)
            {
                SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_Correct);
                // Turning on raycasts lets this image catch pointer input during the one-second
                // wait before the clear event.
                img.raycastTarget = true;
                var go = gameObject.Add(CorrectUiPrefab);
                go.transform.position = result.ShowPosition;
                Observable.Timer(System.TimeSpan.FromSeconds(1))
                .Subscribe(_ =>
                    {
                        InGameEventsHandler.OnLevelClear.OnNext(Unit.Default);
                    })
                .AddTo(this);
            }
            else
            {
                SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_Wrong);
                GameObject go;
                // A reused marker is moved last among its siblings so it draws above the earlier
                // markers.
                if (ErrorPool.Count > 0)
                {
                    go = ErrorPool.Dequeue();
                    go.transform.SetAsLastSibling();
                    go.SetActive(true);
                }
                else
                {
                    go = gameObject.Add(ErrorUiPrefab);
                }

                go.transform.position = result.ShowPosition;
                // After one second the marker is hidden and queued for the next wrong answer;
                // correct markers are not pooled.
                Observable.Timer(System.TimeSpan.FromSeconds(1))
                .Subscribe(_ => {
                    go.SetActive(false);
                    ErrorPool.Enqueue(go);
                }).AddTo(this);
            }
        })
        .AddTo(this);
    }
}
