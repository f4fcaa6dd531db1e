using UnityEngine;
using FensaRex;

public class QuitThisGame : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Escape is also raised by the Android back key, so back exits through the SDK.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            FensaRexController.Exit();
        }
    }
}
