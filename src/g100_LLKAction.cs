/*
 * On completion, hands this card to g100_LianLianKan.onClick and sets FinishActing after the
 * returned number of seconds.
 */
using System.Threading.Tasks;
using UnityEngine;

public class g100_LLKAction : NodeCompleteAction
{
    public Transform CardFace;
    public Transform CardBack;
    public Transform Select;
    public string Value;

    public override async void OnComplete()
    {
        await Task.Delay((int)(g100_LianLianKan.onClick(this) * 1000));
        FinishActing = true;
    }
}
