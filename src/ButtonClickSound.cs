/*
 * At Awake, adds the shared button sound to this object's Button click; an object without a Button
 * is left alone.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonClickSound : MonoBehaviour
{
    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener( SoundManager.Instance.PlayButtonSound );
        }
    }
}
