/*
 * Helpers for the road level: detach the watermelon, and turn on every car's collider.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lv87_Road : MonoBehaviour
{
    public Transform oldWoman;
    public Transform transWatermelon;
    public List<Transform> listCars;
    private void Start()
    {
    }

    public void UnlinkWatermelon()
    {
        transWatermelon.SetParent(oldWoman.parent);
    }
    
    public void EnableBoxColliders()
    {
        // Every car in listCars needs a BoxCollider2D, or this throws.
        listCars.ForEach(b => b.GetComponent<BoxCollider2D>().enabled = true);
    }
}
