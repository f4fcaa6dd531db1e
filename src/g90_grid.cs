/*
 * Snaps g90_Item pieces onto a grid of Pos cells, eight per row, and records in posItem which
 * piece name fills each cell. The check passes once every cell is filled. Adsorbent first frees
 * the piece's old cells, then places it at the nearest cell if that cell is within distance and
 * all of the piece's cells fit.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class g90_grid : MonoBehaviour, INodeCompletionCheck
{
    public Transform[] Pos;
    public string[] posItem;

    public float distance = 0.3f;

    public bool Check()
    {
        for (int i = 0; i < posItem.Length; i++)
        {
            // An empty string marks a free cell.
            if (posItem[i].Equals(""))
            {
                return false;
            }
        }
        return true;
    }

    public void Adsorbent(g90_Item item)
    {

        // Clearing first lets a piece be dropped again over its own old cells; if placement then
        // fails, the piece holds no cells.
        for (int i = 0; i < posItem.Length; i++)
        {
            if (posItem[i].Equals(item.name))
            {
                posItem[i] = "";
            }
        }

        var distances = new List<float>();
        for (int i = 0; i < Pos.Length; i++)
        {
            distances.Add(Vector2.Distance(item.transform.position, Pos[i].position));
        }

        if (distances.Min() < distance)
        {
            var canPlace = true;
            var index = distances.IndexOf(distances.Min());
            for (int i = 0; i < item.placeholders.Length; i++)
            {
                // Each offset must land inside the grid and on an empty cell.
                if ((index + item.placeholders[i] >= Pos.Length)||(!posItem[index + item.placeholders[i]].Equals("")))
                {
                    canPlace = false;
                }
                // Row check: anchor 6 with offset 2 gives 6 + 1 + 2 = 9, which is over 8, so the
                // piece would spill into the next row and is refused.
                if (index % 8 + 1 + item.placeholders[i] % 8 > 8)
                {
                    canPlace = false;
                }
            }

            if (canPlace)
            {
                item.transform.position = Pos[index].position;
                for (int i = 0; i < item.placeholders.Length; i++)
                {
                    posItem[index + item.placeholders[i]] = item.name;
                }
            }
        }



    }

}
