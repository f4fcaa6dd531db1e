using UnityEngine;

public class resetPosAction : NodeCompleteAction
{
    public Transform[] trs;
    private Vector3[] startPositions;
    public override void OnComplete()
    {
        for (int i = 0; i < trs.Length; i++)
        {
            trs[i].position = startPositions[i];
        }

        FinishActing = true;
    }

    /// <summary>
    /// Positions are stored on Start, and OnComplete puts them back. OnComplete before Start would
    /// find startPositions null.
    /// </summary>
    private void Start()
    {
        startPositions = new Vector3[trs.Length];
        for (int i = 0; i < trs.Length; i++)
        {
            startPositions[i] = trs[i].position;
        }
    }
}
