/*
 * Passes when text equals mLT's MLT.Text if mLT is assigned, and otherwise when it equals the
 * fixed string tr.
 */
using UnityEngine;
using UnityEngine.UI;

/*控制04 60的检查*/
public class TextCheck : MonoBehaviour, INodeCompletionCheck
{
    public string tr;
    public Text text;
    public MLT_Asset mLT;

    public bool Check()
    {
        if (mLT!=null)
        {
            return text.text.Equals(mLT.MLT.Text);
        }
        return text.text.Equals(tr);
    }
}
