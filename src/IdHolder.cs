/*
 * Asset holding a string ID; subclasses add their own ID fields.
 */
using UnityEngine;

public class IdHolder : ScriptableObject
{
	public string ID;
}
