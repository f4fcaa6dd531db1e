/*
 * Counts button clicks that land within a short window. If every button in Buttons is clicked in
 * that window, it completes Success; otherwise it reports a failed result at the clicked button
 * and completes Failed.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

//需要按钮同时按下才算成功，否则失败
public class MultiTouchCheck : MonoBehaviour
{
    public Button[] Buttons;
    public NodeController Success;
    public NodeController Failed;

    private int TouchCount;

    private void Start()
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            // Copied on each pass so every listener keeps its own button's index for the failure
            // position.
            var buttonIndex = i;
            // Each click raises the shared TouchCount and reads it 50 ms later, so clicks on other
            // buttons during that delay count too.
            Buttons[i].onClick.AddListener(async () =>
            {
                TouchCount++;
                await Task.Delay(50);
                if (TouchCount >= Buttons.Length)
                {
                    Success.CheckCompletion();
                    // Reset to zero so the other clicks still in their delay find 0 and take
                    // neither branch.
                    TouchCount = 0;
                }
                else if(TouchCount > 0)
                {
                    // On failure only this click's increment is undone.
                    TouchCount--;
                    InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult()
                    {
                        IsClear = false,
                        ShowPosition = Buttons[buttonIndex].transform.position
                    });
                    Failed.CheckCompletion();
                }
            });
        }
    }
}
