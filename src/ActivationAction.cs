/*
 * Shows and hides the configured GameObjects when its node completes, and can fade them with
 * DOTween first. Awake removes null and duplicate entries from both lists. OnComplete starts
 * fade-ins for inactive objects that should appear and fade-outs for active objects that should
 * disappear. It waits for the fade time and only then sets the final active states, going through
 * an ActivationRecorder when the object has one unless that is switched off. FinishActing is set
 * at the very end, so anything polling it also waits out the fade.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

[NodeAttribute(NodeAttribute.NodeType.Action, "01-物体操作/激活或隐藏物体")]
public class ActivationAction : NodeCompleteAction
{
    /// <summary>
    /// Objects to switch on; after Awake this list holds no null or repeated entries.
    /// </summary>
    public List<GameObject> ActivateGos = new List<GameObject>();
    public List<GameObject> DeactivateGos = new List<GameObject>();
    /// <summary>
    /// When true, active state is set directly even on objects that carry an ActivationRecorder.
    /// </summary>
    public bool IgnoreActivationRecorder = false;

    /// <summary>
    /// FadeTime is the fade length in seconds; zero skips all fading and applies the states at
    /// once.
    /// </summary>
    [Space(10)]
    public float FadeTime = 0.0f;
    public Ease fadeEase = Ease.Linear;

    /// <summary>
    /// Selects which component is faded; it is looked up on each object, or for SpriteGourp among
    /// the object and its children.
    /// </summary>
    public enum FadeType
    {
        Image,
        CanvasGroup,
        Sprite,
        SpriteGourp
    }
    public FadeType fadeType;

    private void Awake()
    {
        // Where(n => n) uses Unity's object truth test, so destroyed references are dropped along
        // with nulls; Distinct keeps the first of any repeat.
        ActivateGos = ActivateGos.Where(n => n).Distinct().ToList();
        DeactivateGos = DeactivateGos.Where(n => n).Distinct().ToList();
    }

    public override async void OnComplete()
    {
        if (FadeTime != 0.0f)
        {
            // Fading is skipped when nothing would change state, e.g. every activate target is
            // already active and every deactivate target already hidden, so no delay happens.
            if (ActivateGos.Where(n => !n.activeSelf).Union(DeactivateGos.Where(n => n.activeSelf)).Count() > 0)
            {
                foreach (var go in ActivateGos.Where(n => !n.activeSelf))
                {
                    switch (fadeType)
                    {
                        case FadeType.Image:
                            // Alpha is zeroed before SetActive so the object never shows a frame
                            // at full opacity.
                            Color imageColor = go.GetComponent<Image>().color;
                            imageColor.a = 0;
                            go.GetComponent<Image>().color = imageColor;
                            go.SetActive(true);
                            go.GetComponent<Image>().DOFade(1, FadeTime).SetEase(fadeEase);
                            break;
                        case FadeType.CanvasGroup:
                            go.GetComponent<CanvasGroup>().alpha = 0;
                            go.SetActive(true);
                            go.GetComponent<CanvasGroup>().DOFade(1, FadeTime).SetEase(fadeEase);
                            break;
                        case FadeType.Sprite:
                            Color spriteColor = go.GetComponent<SpriteRenderer>().color;
                            spriteColor.a = 0;
                            go.GetComponent<SpriteRenderer>().color = spriteColor;
                            go.SetActive(true);
                            go.GetComponent<SpriteRenderer>().DOFade(1, FadeTime).SetEase(fadeEase);
                            break;
                        case FadeType.SpriteGourp:
                            // The object is activated first because GetComponentsInChildren
                            // without includeInactive skips renderers on inactive objects.
                            go.SetActive(true);
                            var renderers = go.GetComponentsInChildren<SpriteRenderer>();
                            foreach (var render in renderers)
                            {
                                Color rendererColor = render.color;
                                rendererColor.a = 0;
                                render.color = rendererColor;
                                render.DOFade(1, FadeTime).SetEase(fadeEase);
                            }
                            break;
                    }
                }
                foreach (var go in DeactivateGos.Where(n => n.activeSelf))
                {
                    switch (fadeType)
                    {
                        case FadeType.Image:
                            // Fade-outs leave the object active; it is deactivated only after the
                            // delay below.
                            go.GetComponent<Image>().DOFade(0, FadeTime).SetEase(fadeEase);
                            break;
                        case FadeType.CanvasGroup:
                            go.GetComponent<CanvasGroup>().DOFade(0, FadeTime).SetEase(fadeEase);
                            break;
                        case FadeType.Sprite:
                            go.GetComponent<SpriteRenderer>().DOFade(0, FadeTime).SetEase(fadeEase);
                            break;
                        case FadeType.SpriteGourp:
                            var renderers = go.GetComponentsInChildren<SpriteRenderer>();
                            foreach (var render in renderers)
                            {
                                render.DOFade(0, FadeTime).SetEase(fadeEase);
                            }
                            break;
                    }
                }
                // Waits for the fade length rounded up to whole milliseconds, e.g. 0.25 s becomes
                // 250 ms, before the final states are applied.
                await Task.Delay(Mathf.CeilToInt(FadeTime * 1000));
            }
            
        }

        // Runs whether or not a fade happened, so every listed object ends in its target state.
        foreach (var go in ActivateGos)
        {
            // The recorder's own SetActive is used instead of the GameObject's whenever a recorder
            // is present.
            if (go.GetComponent<ActivationRecorder>() && !IgnoreActivationRecorder)
            {
                go.GetComponent<ActivationRecorder>().SetActive(true);
            }
            else
            {
                go.SetActive(true);
            }
        }

        foreach (var go in DeactivateGos)
        {
            if (go.GetComponent<ActivationRecorder>() && !IgnoreActivationRecorder)
            {
                go.GetComponent<ActivationRecorder>().SetActive(false);
            }
            else
            {
                go.SetActive(false);
            }
        }

        // Set last so the action counts as done only after all objects are switched.
        FinishActing = true;
    }
}
