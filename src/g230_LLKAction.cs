/*
 * On completion, passes this card to g230_LianLianKan.onClick and finishes after the returned
 * number of seconds.
 */
using System.Threading.Tasks;
using UnityEngine;

public class g230_LLKAction : NodeCompleteAction
{
    public Transform smoke;
    public string Value;

    public override async void OnComplete()
    {
        await Task.Delay((int)(g230_LianLianKan.onClick(this) * 1000));
        FinishActing = true;
    }
}
