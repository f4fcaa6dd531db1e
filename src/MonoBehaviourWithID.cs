/*
 * Abstract component base giving each subclass a reference to an SQLIdHolder ID asset.
 */
using UnityEngine;

public abstract class MonoBehaviourWithID : MonoBehaviour
{
	public SQLIdHolder ID;
}
