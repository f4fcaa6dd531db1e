/*
 * Flips state on each click and shows or hides the first child to match. The child is cached at
 * Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class selectedBtn : MonoBehaviour ,IPointerClickHandler
{
    [HideInInspector]
    public GameObject go;
    [HideInInspector]
    public bool state;
    void Start()
    {
        go = transform.GetChild(0).gameObject;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        state = !state;
        go.SetActive(state);
    }
}
