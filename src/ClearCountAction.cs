/*
 * When the node completes, resets countCheck's running count to zero so counting starts over.
 */
using UnityEngine;

public class ClearCountAction : NodeCompleteAction
{
    public CountCheck countCheck;
	public override void OnComplete()
    {
        countCheck.NowCount = 0;
        FinishActing = true;

    }
}
