/*
 * Offers a Pack method taking a target transform; its body has no statements.
 */
using DG.Tweening;
using UnityEngine;

public class Lv79_Apple : MonoBehaviour
{
    public void Pack(Transform transTarget)
    {
    }
}
