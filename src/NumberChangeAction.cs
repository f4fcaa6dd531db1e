/*
 * Steps the integer shown in a Text up or down by one, between Min and Max and optionally
 * wrapping. It steps once when the node completes and repeatedly while the pointer is held on it.
 * Every step sets FinishActing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NumberChangeAction : NodeCompleteAction,IPointerDownHandler,IPointerUpHandler
{
    public Text text;
    public int Max = 99;
    public int Min;
    public bool isLoop;
    public enum NumChangeType
    {
        addition,subtraction
    }

    public NumChangeType changeType;

    private bool onPressed = false;
    private float pressTime = 0;

    private void Start()
    {
        try
        {
            // Text that does not parse as an integer is replaced with 0, so the int.Parse calls in
            // change start from a number.
            int.Parse(text.text);
        }
        catch
        {
            text.text = "0";
        }
    }

    public override void OnComplete()
    {
        change();
    }

    void change()
    {
        switch(changeType)
        {
            case NumChangeType.addition:
                {
                    // With Max 99 and isLoop set, 98 becomes 99 and the next step gives Min;
                    // without isLoop the value stays at 99.
                    if (int.Parse(text.text) < Max)
                    {
                        text.text = (int.Parse(text.text) + 1).ToString();
                    }
                    else if(isLoop)
                    {
                        text.text = Min.ToString();
                    }
                    break;
                }
            case NumChangeType.subtraction:
                {
                    if (int.Parse(text.text) > Min)
                    {
                        text.text = (int.Parse(text.text) - 1).ToString();
                    }
                    else if (isLoop)
                    {
                        text.text = Max.ToString();
                    }
                    break;
                }
        }
        FinishActing = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Holding the pointer does the first step after 0.7 seconds and then one every 0.1
        // seconds. The method is looked up by its name, so renaming change stops the repeat.
        InvokeRepeating("change", 0.7f, 0.1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Cancels every pending Invoke on this component, not only the repeat of change.
        CancelInvoke();
    }
}
