/*
 * Shows the start panel only on the first Start of any instance, because the static FirstOpen flag
 * is then cleared; Continue calls GameManager.ContinueGame.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class StartGamePanelScript : MonoBehaviour
{
    static bool FirstOpen = true;

    public Button ContinueButton;
    
    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(FirstOpen);
        if(FirstOpen){
            FirstOpen=false;
        }
        ContinueButton.OnClickAsObservable().Subscribe(_=>{
            GameManager.ContinueGame();
        }).AddTo(this);
    }
}
