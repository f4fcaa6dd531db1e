/*
 * Same flow for a uGUI Text: an assigned MLT_Asset replaces the inline MLT, and its text is
 * written now and again after each language change.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class MLT_TextApplier : MonoBehaviour
{

    public MultiLanguageText MLT;
    public MLT_Asset MLT_Asset;
    Text text;
    // Use this for initialization
    void Awake()
    {
        text = GetComponent<Text>();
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
