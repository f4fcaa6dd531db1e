/*
 * Shows second in text and lowers it by one each second, reading the current value back from the
 * text. At zero it calls NC's CheckCompletion, if NC is set, and stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDown : MonoBehaviour
{
    public Text text;
    public int second;
    public NodeController NC;
    // Start is called before the first frame update
    void Start()
    {
        text.text = second.ToString();
        // The first tick has no delay, so a second of 3 reaches 0 after about two seconds.
        InvokeRepeating("timer", 0, 1);
    }
    void timer()
    {
        // The text must stay a plain integer, or int.Parse throws.
        int secondsLeft = int.Parse(text.text);
        secondsLeft--;
        text.text = secondsLeft.ToString();
        if (secondsLeft <=0)
        {
            NC?.CheckCompletion();
            CancelInvoke("timer");
        }
    }
}
