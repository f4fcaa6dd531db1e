// Stand-in renderer: the screen as text (the active hierarchy with texts, sprites, fills and locked buttons; not Unity's code).
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine.UI
{
    public static class ScreenText
    {
        public static string Render()
        {
            var sb = new StringBuilder();
            foreach (var r in EngineHost.Roots.ToList()) Write(sb, r.transform, 0);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, Transform t, int depth)
        {
            var go = t.gameObject;
            if (go == null || !go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var tmp = go.GetComponent<TMPro.TMP_Text>();
            if (tmp != null && tmp.enabled) sb.Append(" \"").Append(tmp.text.Replace("\n", "\\n")).Append('"');
            var img = go.GetComponent<Image>();
            if (img != null && img.enabled)
            {
                if (img.sprite != null) sb.Append(" [").Append(img.sprite.name).Append(']');
                if (!(img.fillAmount >= 1f)) sb.Append(" fill=").Append(img.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            }
            var btn = go.GetComponent<Button>();
            if (btn != null && !btn.IsInteractable()) sb.Append(" (disabled)");
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++) Write(sb, t.GetChild(i), depth + 1);
        }
    }
}
