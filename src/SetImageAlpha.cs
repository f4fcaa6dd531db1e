/*
 * Makes each listed Image ignore clicks on pixels whose alpha is below 0.5, so only the visible
 * parts receive raycasts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SetImageAlpha : MonoBehaviour
{
    public Image[] images;

    private void Awake()
    {
        for (int i = 0; i < images.Length; i++)
        {
            images[i].alphaHitTestMinimumThreshold = 0.5f;
        }
    }
}
