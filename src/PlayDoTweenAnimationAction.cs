/*
 * Applies one playback command to every DOTweenAnimation on Go, then reports completion after the
 * longest delay plus duration among them.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Action, "06-动画相关/播放Dotween动画")]
public class PlayDoTweenAnimationAction : NodeCompleteAction
{
    public GameObject Go;
    public enum Type
    {
        Forward,
        Backword,
        Reset,
        Restart,
        Kill
    }
    public Type PlayType;

    public override async void OnComplete()
    {
        DOTweenAnimation[] anims = Go.GetComponents<DOTweenAnimation>();
        foreach (var anim in anims)
        {
            switch (PlayType)
            {
                case Type.Forward:
                    anim.DORewind();
                    // Rewinding first makes Forward replay from the start even when the animation
                    // has already finished.
                    anim.DOPlayForward();
                    break;
                case Type.Backword:
                    anim.DOPlayBackwards();
                    break;
                case Type.Reset:
                    anim.DORewind();
                    break;
                case Type.Restart:
                    anim.DORestart(false);
                    break;
                case Type.Kill:
                    anim.DOKill();
                    break;
                default:
                    break;
            }
        }

        // The wait also applies to Reset and Kill; e.g. delays 0.5 and 1 with durations 1 and 0.2
        // give 1.5 s. Go needs at least one DOTweenAnimation, since Max of an empty sequence
        // throws.
        await Task.Delay(Mathf.CeilToInt(anims.Max(n => n.delay + n.duration) * 1000));
        
        FinishActing = true;
    }
}
