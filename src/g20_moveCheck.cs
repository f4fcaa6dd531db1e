/*
 * Moves moveControl's Item one cell in the set direction, using its current cell's neighbour from
 * moveRoute. Check returns true only when Item steps from the cell named 1 into the cell named 2,
 * and that cell holds a child named I. Stepping into any other cell holding such a child raises a
 * failed level result. Item then returns to the first route cell after its move.
 */
using DG.Tweening;
using UnityEngine;

public class g20_moveCheck : MonoBehaviour, INodeCompletionCheck
{
    public g20_moveControl moveControl;
    public Direction direction;

    public bool Check()
    {
        // If Item's parent matches no route entry, index stays 0 and the first cell's neighbours
        // are used.
        int index = 0;
        for (int i = 0; i < moveControl.moveRoute.Length; i++)
        {
            if (moveControl.Item.parent == moveControl.moveRoute[i].Current)
            {
                index = i;
                break;
            }
        }

        Transform nextCell = null;
        switch (direction)
        {
            case Direction.left: nextCell = moveControl.moveRoute[index].Left; break;
            case Direction.right: nextCell = moveControl.moveRoute[index].Right; break;
            case Direction.up: nextCell = moveControl.moveRoute[index].Up; break;
            case Direction.down: nextCell = moveControl.moveRoute[index].Down; break;
        }
        var win = false;
        // A missing neighbour leaves Item where it is and returns false.
        if (nextCell != null)
        {
            var reset = false;
            if (nextCell.Find("I"))
            {
                if (nextCell.name.Equals("2") && moveControl.Item.parent.name.Equals("1"))
                {
                    win = true;
                }
                else
                {
                    InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult
                    { IsClear = false, ShowPosition = nextCell.position });
                    reset = true;
                }
            }
            moveControl.Item.SetParent(nextCell);
            // The reset runs only after the move ends, so Item visibly reaches the blocked cell
            // before going back.
            moveControl.Item.DOLocalMove(Vector3.zero, 0.5f).OnKill(() =>
            {
                if (reset)
                {
                    moveControl.Item.SetParent(moveControl.moveRoute[0].Current);
                    moveControl.Item.DOLocalMove(Vector3.zero, 0.5f);
                }
            });
        }
        return win;
    }

    public enum Direction
    {
        left, right, up, down
    }
}
