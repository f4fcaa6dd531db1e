/*
 * Menu-creatable ID asset adding a system-data flag and a group number.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="ID/SqlID")]
public class SQLIdHolder : IdHolder
{
    public bool IsSystemData = false;
	public int GroupID = 0;
}
