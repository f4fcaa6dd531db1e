// Stand-in for TextMeshPro's text components (a component holding its text; not TextMeshPro's code).
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
