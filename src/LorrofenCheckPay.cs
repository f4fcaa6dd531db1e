using UnityEngine;

public class LorrofenCheckPay : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Runs restore each time this component starts, which attaches the credit handler again.
        IAPController.Restore();
    }
}
