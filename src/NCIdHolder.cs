/*
 * IdHolder subclass with no extra fields; its type alone separates these IDs.
 */
using UnityEngine;

public class NCIdHolder : IdHolder
{
}
