/*
 * Gives an element in the hangup scene a pop-in when each child is enabled and a squash bounce
 * with a sound when a child's collider is tapped. If the element has dialog lines, it also asks
 * the scene to show a tap dialog.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Unity.Linq;
using UniRx;
using UniRx.Triggers;

public class HangupElement : MonoBehaviour
{
    public LevelInfo levelInfo;
    public List<MLT_Asset> TapDialogTexts;


    /// <summary>
    /// The index is resolved through GameManager on every read rather than stored.
    /// </summary>
    public int levelIndex
    {
        get
        {
            return GameManager.GetLevelIndex(levelInfo);
        }
    }
    
    public GameObject curDress
    {
        get
        {
            var dresses = GetComponent<ElementDressController>().listGoDress;
            // Returns the first active dress, or the first dress in the list when none is active.
            return dresses.FirstOrDefault(a => a.activeSelf) ?? dresses[0];
        }
        
    }
    
    private void Awake()
    {
        foreach (var go in gameObject.Children())
        {
            go.OnEnableAsObservable().Subscribe(_ =>
            {
                // Subscribed once per child in Awake, so the tween replays on every later enable.
                go.transform.DOScale(0, 0.3f).From(true).SetEase(Ease.InOutBounce);
            });
        }

        gameObject.Children().ForEach(child =>
        {
            // The scale is captured in Awake and restored before each punch, so repeated taps
            // never compound the size change.
            var oldScale = child.transform.localScale;
            var col = child.GetComponent<BoxCollider2D>();
            // Children without a BoxCollider2D get no tap handling.
            if (col == null) return;
            col.OnPointerClickAsObservable().Subscribe(e =>
            {
                
                // One tween field serves all children, so tapping a second child completes the
                // first child's bounce, which ends at that child's scale.
                if(punchTween!=null) punchTween.Kill(true);
                child.transform.localScale = oldScale;
                punchTween = child.transform.DOPunchScale(new Vector3(0.1f,0.2f,0), 0.2f, 1).SetLoops(10, LoopType.Yoyo);

                // The scene picks a random line from this list, so the message is only sent when
                // the list has entries.
                if (TapDialogTexts.Count > 0)
                {
                    MessageBroker.Default.Publish(new ShowTapDialogMsg()
                    {
                        element = this
                    });
                }
                
                SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_Bubble);

            });
        });
    }

    private Tween punchTween;
}
