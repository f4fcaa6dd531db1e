/*
 * Component with an empty Awake; attaching it adds no behaviour.
 */
using UniRx;
using UnityEngine;

public class ReconnectScript : MonoBehaviour
{
    void Awake(){
    }
    

}
