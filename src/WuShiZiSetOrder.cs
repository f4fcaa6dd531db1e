/*
 * Plays a pose sequence to remember, then checks the player's input against it. RandomPOS builds
 * POSCount random poses and doPos shows them one after another. After the last one, input opens
 * and JDT's fill drains over leaveTime, completing FailNC if it empties. WuShi checks each input
 * against PosCountList at inputIndex: a wrong pose fails at once and matching the last pose wins.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class WuShiZiSetOrder : MonoBehaviour
{
    /// <summary>
    /// Both pose lists need at least five entries, because poses run from 0 to 4.
    /// </summary>
    public List<GameObject> POSList = new List<GameObject>();
    public List<GameObject> HPOSList = new List<GameObject>();
    public GameObject NormalPos;
    public GameObject HNormalPos;
    public int POSCount =7;
    List<int> PosCountList = new List<int>();
    public GameObject JDT;
    public float leaveTime = 30;
    public GameObject InputGameObject;
    public GameObject StartButton;
    int currentIndex = 0;
    public NodeController FailNC, WinNC;
    Tweener countdown;
    int inputIndex = 0;
    public void RandomPOS()
    {
        PosCountList.Clear();
        for (int i = 0; i < POSCount; i++)
        {
            // Random.Range with ints excludes 5, so each pose is from 0 to 4.
            int ran = Random.Range(0, 5);
            PosCountList.Add(ran);
        }
        if (!PosCountList.Contains(4))
        {
            // Ensures pose 4 appears by overwriting only the last slot, so [0,2,1,3,0,1,2] becomes
            // [0,2,1,3,0,1,4].
            PosCountList[POSCount-1] = 4;
        }
        currentIndex = 0;
        inputIndex = 0;
        doPos(PosCountList[currentIndex]);
    }
    public void doPos(int n)
    {
        NormalPos.SetActive(false);
        POSList[n].SetActive(true);
        DOTween.Sequence().AppendInterval(0.7f).AppendCallback(() => {
            POSList[n].SetActive(false);
            NormalPos.SetActive(true);
            // Each pose shows for 0.7 s with a 0.7 s gap before the next, so seven poses take
            // about 9.1 s before input opens.
            if (currentIndex < POSCount-1)
            {
                // Advanced before the next callback is scheduled, because that callback reads
                // currentIndex when it runs.
                currentIndex++;
                DOTween.Sequence().AppendInterval(0.7f).AppendCallback(() => {
                    Debug.Log("下一个动作"+ PosCountList[currentIndex]+"asdf"+currentIndex);
                    doPos(PosCountList[currentIndex]);
                });
            }
            else
            {
                NormalPos.SetActive(true);
                Debug.Log("结束了了了");
                InputGameObject.SetActive(true);
                StartButton.SetActive(false);
                JDT.transform.parent.gameObject.SetActive(true);
                // Drains the bar from its current fill to 0 at a steady rate over leaveTime
                // seconds.
                countdown = JDT.GetComponent<Image>().DOFillAmount(0, leaveTime).SetEase(Ease.Linear);
                countdown.OnComplete(() => {
                    Debug.Log("时间到了");
                    FailNC.CheckCompletion();
                });
                return;
            }
        });
    }
    public void WuShi(int n)
    {

        Debug.Log("动作"+n);
        if(n == PosCountList[inputIndex])
        {
            HNormalPos.SetActive(false);
            HPOSList[n].SetActive(true);
            // The last correct pose stops the timer, wins at once and leaves that pose showing.
            if (inputIndex == PosCountList.Count-1)
            {
                // Kill(false) stops the drain without running OnComplete, so FailNC is not
                // completed after a win.
                countdown.Kill(false);
                WinNC.CheckCompletion();
                return;
            }
            // inputIndex advances only after the 0.7 s display, so input during it is checked
            // against the same pose.
            DOTween.Sequence().AppendInterval(0.7f).AppendCallback(() => {
                HPOSList[n].SetActive(false);
                HNormalPos.SetActive(true);
                inputIndex++;
            });
        }
        else
        {
            HNormalPos.SetActive(false);
            HPOSList[n].SetActive(true);
            // Stops the drain without its completion callback, so FailNC is completed only once,
            // here.
            countdown.Kill(false);
            FailNC.CheckCompletion();
            return;

        }
    }
}
