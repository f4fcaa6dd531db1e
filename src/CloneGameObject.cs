/*
 * When the node completes, clones Go under Parent and, if RandomAngle is set, gives it a
 * whole-degree Z rotation from 0 to 359. The clone is then moved to Pos's world position,
 * activated, and the action is marked finished.
 */
using UnityEngine;

public class CloneGameObject : NodeCompleteAction
{
    public GameObject Go;
    public Transform Pos;
    public Transform Parent;
    public bool RandomAngle;
	public override void OnComplete()
    {
        var go = Instantiate(Go, Parent);
        if (RandomAngle)
        {
            go.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        }
        go.transform.position = Pos.position;
        go.SetActive(true);
        FinishActing = true;
    }
}
