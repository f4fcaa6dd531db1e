using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Cell grid 8 columns wide. posItem holds the name of the item in each cell, and "" marks an empty
/// cell.
/// </summary>
public class g90_grid : MonoBehaviour, INodeCompletionCheck
{
    public Transform[] Pos;
    public string[] posItem;

    public float distance = 0.3f;

    public bool Check()
    {
        // Solved only when every cell is filled.
        for (int i = 0; i < posItem.Length; i++)
        {
            if (posItem[i].Equals(""))
            {
                return false;
            }
        }
        return true;
    }

    public void Adsorbent(g90_Item tr)
    {

        // The item's old cells are freed first, so it can be put back where it was.
        for (int i = 0; i < posItem.Length; i++)
        {
            if (posItem[i].Equals(tr.name))
            {
                posItem[i] = "";
            }
        }

        var toward = new List<float>();
        for (int i = 0; i < Pos.Length; i++)
        {
            toward.Add(Vector2.Distance(tr.transform.position, Pos[i].position));
        }

        if (toward.Min() < distance)
        {
            var canPos = true;
            var index = toward.IndexOf(toward.Min());
            for (int i = 0; i < tr.placeholders.Length; i++)
            {
                // placeholders are offsets from the nearest cell; each one must fall inside the
                // grid and land on an empty cell.
                if ((index + tr.placeholders[i] >= Pos.Length)||(!posItem[index + tr.placeholders[i]].Equals("")))
                {
                    canPos = false;
                }
                // Stops a shape from running past the end of a row: column 6 plus an offset column
                // of 2 is 6+1+2 = 9 > 8.
                if (index % 8 + 1 + tr.placeholders[i] % 8 > 8)
                {
                    canPos = false;
                }
            }

            // When the drop is refused the item keeps its position, but its old cells stay freed.
            if (canPos)
            {
                tr.transform.position = Pos[index].position;
                for (int i = 0; i < tr.placeholders.Length; i++)
                {
                    posItem[index + tr.placeholders[i]] = tr.name;
                }
            }
        }



    }

}
