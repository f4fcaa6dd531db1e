/*
 * On Start, has the main scene controller instantiate the assigned scene asset.
 */
using UnityEngine;

public class HangupPanelScript : MonoBehaviour
{
    public GameObject HangupScene;
    void Start()
    {
        MainSceneController.Instance.InstantiateGameAsset(HangupScene);
    }
}
