using UnityEngine;

public class resetPosAction : NodeCompleteAction
{
    public Transform[] trs;
    private Vector3[] poss;
    public override void OnComplete()
    {
        for (int i = 0; i < trs.Length; i++)
        {
            trs[i].position = poss[i];
        }

        FinishActing = true;
    }

    /// <summary>
    /// Positions are stored on Start, and OnComplete puts them back. OnComplete before Start would
    /// find poss null.
    /// </summary>
    private void Start()
    {
        poss = new Vector3[trs.Length];
        for (int i = 0; i < trs.Length; i++)
        {
            poss[i] = trs[i].position;
        }
    }
}
