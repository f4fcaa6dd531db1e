using UnityEngine;
using FensaRex;
using UniRx;

public class LorroFenADMgr : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

}
