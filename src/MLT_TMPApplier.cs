/*
 * Fills the required TMP text from a MultiLanguageText on Awake and refreshes it on every language
 * change. An assigned MLT_Asset takes precedence over the inline MLT.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(TMPro.TMP_Text))]
public class MLT_TMPApplier : MonoBehaviour
{

    public MultiLanguageText MLT;
    public MLT_Asset MLT_Asset;
    TMPro.TMP_Text text;
    // Use this for initialization
    void Awake()
    {
        text = GetComponent<TMPro.TMP_Text>();
        if (MLT_Asset != null)
        {
            this.MLT = MLT_Asset.MLT;
        }
        text.text = MLT.Text;
        GameLanguageManager.OnLanguageChange.Subscribe(_ => 
        {
            text.text = this.MLT.Text;
        }).AddTo(this);
    }
}
