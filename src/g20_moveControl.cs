/*
 * Holds the movable Item and a grid of cells, each with optional left, right, up and down
 * neighbours. g20_moveCheck reads this grid.
 */
using UnityEngine;

public class g20_moveControl : MonoBehaviour
{ 
    public Transform Item;
    public MoveRoute[] moveRoute;

    [System.Serializable]
    public class MoveRoute
    {
        public Transform Current;
        public Transform Left;
        public Transform Right;
        public Transform Up;
        public Transform Down;
    }
}
