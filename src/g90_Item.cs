/*
 * Grid piece data: placeholders are the cell offsets from the anchor cell that g90_grid fills with
 * this piece.
 */
using UnityEngine;

public class g90_Item : MonoBehaviour
{
    public int[] placeholders;
}
