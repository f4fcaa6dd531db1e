/*
 * On completion, turns each item so that its X axis points at target in world space. With Limit
 * set, it clamps each item's local Z angle to that item's MinMaxAngle entry. It then finishes at
 * once.
 */
using UnityEngine;

public class g25_xian : NodeCompleteAction
{
    public Transform target;
    public Transform[] Items;
    public bool Limit;
    public Vector2[] MinMaxAngle;

    public override void OnComplete()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            var diff = target.transform.position - Items[i].position;
            var angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            Items[i].rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            // localEulerAngles.z reads back between 0 and 360, so limits use that range; -30 reads
            // as 330. MinMaxAngle needs an entry for every item.
            if (Limit && Items[i].localEulerAngles.z < MinMaxAngle[i].x)
            {
                Items[i].localEulerAngles = new Vector3(0, 0, MinMaxAngle[i].x);
            }
            if (Limit && Items[i].localEulerAngles.z > MinMaxAngle[i].y)
            {
                Items[i].localEulerAngles = new Vector3(0, 0, MinMaxAngle[i].y);
            }
        }
        FinishActing = true;
    }
}
