/*
 * Builds the hangup scene on Start. Element visibility comes from HangupManager_New.elementState,
 * and elements in state 1 are queued and sent to ElementOpenPanel for reveal. The tree is stacked
 * as one trunk per tree level. When nothing is waiting to be revealed, the view can scroll to the
 * last trunk whose state is 1. ScrollToObject is shared with other panels through
 * ScrollToObjectMsg. Tapped elements show a timed speech bubble over their current dress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using Unity.Linq;
using UnityEngine.UI;
using FensaRex;

public class HangupScene_new : MonoBehaviour
{
    public Transform Root;
    public Transform TrunkRoot;
    public Transform ElementRoot;
    public Transform TreeTop;
    public Transform TapDialog;
    public GameObject trunkPrefab;

    public ScrollRect scrollRect;

    public Button btnShowRanking;
    
    public Text txtIQ;
    public Text txtTapDialog;

    public const float TrunkInterval = 3.3f;
    /// <summary>
    /// The offset is applied from the last trunk's local y to place TreeTop.
    /// </summary>
    public const float TrunkTopInterval = 6.19f; //树到树顶的长度比较特殊

    private GameObject goLastTrunk;

    /// <summary>
    /// Set by UpdateElement and read by UpdateTree, so Start must call them in that order.
    /// </summary>
    private bool HasOpenedElement = false;


    [Space(10)]
    public GameSetting gameSetting;

    public TextAsset itemInfoOutputTxt;

    void Awake()
    {
        TapDialog.gameObject.SetActive(false);

        btnShowRanking.OnClickAsObservable().Subscribe(_ =>
        {
            MessageBroker.Default.Publish(new ShowRankingPanelMsg()
            {
                
            });
        }).AddTo(this);
        
        MessageBroker.Default.Receive<ScrollToObjectMsg>().Subscribe(a =>
        {
            ScrollToObject(a.goTarget, a.onComplete);
        }).AddTo(this);
        
        MessageBroker.Default.Receive<ShowTapDialogMsg>().Subscribe(a =>
        {
            ShowTapDialog(a.element);
        }).AddTo(this);
        
        MessageBroker.Default.Receive<UpdateDressMsg>().Subscribe(_ =>
        {
            ElementRoot.gameObject.Children().ForEach(e =>
            {
                var skinController = e.GetComponent<ElementDressController>();
                if (skinController != null) skinController.UpdateView();
            });
            
        }).AddTo(this);
        
        
        
        
    }
    
    void Start()
    {
        // The first loop pass configures this object itself; later passes clone from whichever
        // trunk was made last.
        goLastTrunk = trunkPrefab;
        UpdateElement();
        UpdateTree();
        
        txtIQ.text = string.Format("IQ:{0}", HangupManager_New.IQ);

        VellenixAdSdkController.HideBannerAd();
    }

    void UpdateElement()
    {
        ElementRoot.gameObject.Children().ForEach(a =>
        {
            var element = a.GetComponent<HangupElement>();
            if (element != null)
            {
                // A state above 1 shows the element, 1 queues it for reveal while it stays hidden,
                // and lower values hide it.
                int nState = HangupManager_New.elementState[element.levelIndex];
                a.SetActive(nState > 1);
                if (nState == 1) queElementToOpen.Enqueue(element);
            }
            
            var dressController = a.GetComponent<ElementDressController>();
            if (dressController != null)
            {
                dressController.UpdateView();
            }
        });

        if (queElementToOpen.Count > 0)
        {
            HasOpenedElement = true;
            ElementOpenPanel.OnOpenElement.OnNext(queElementToOpen);
        }
        else
        {
            HasOpenedElement = false;
        }

        
    }



    void UpdateTree()
    {
        
        //更新树树干
        for (int i=0; i<= HangupManager_New.CurrentTreeLevel; i++)
        {
            if (i > 0)
            {
                goLastTrunk = Instantiate(goLastTrunk, goLastTrunk.transform.parent);
                goLastTrunk.transform.localPosition += new Vector3(0, TrunkInterval, 0);
            }
            
            var trunk = goLastTrunk.GetComponent<Trunk>();
            trunk.trunkData = HangupManager_New.trunkDatas[i];
            trunk.UpdateTrunk();
        }

        TreeTop.localPosition = new Vector3(TreeTop.localPosition.x, goLastTrunk.transform.localPosition.y + TrunkTopInterval,
            TreeTop.localPosition.z);
        
        
        var sizeTmp = Root.GetComponent<RectTransform>().sizeDelta;
        // Each tree level beyond the first adds 600 units of scrollable height, keeping the
        // content tall enough for the stacked trunks.
        Root.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeTmp.x,
            sizeTmp.y + HangupManager_New.CurrentTreeLevel*600);
        
        // Auto-scroll is skipped while elements await reveal, because the reveal flow does its own
        // scrolling on OK.
        if (!HasOpenedElement && HangupManager_New.IsMoveToTop)
        {

            // Picks the last trunk child in hierarchy order whose state is 1. A null result makes
            // ScrollToObject return without doing anything.
            ScrollToObject(TrunkRoot.gameObject.Children().LastOrDefault(a =>
                {
                    var trunk = a.GetComponent<Trunk>();
                    if (trunk == null) return false;
                    return HangupManager_New.trunkDataState[trunk.trunkData.TreeLevel] == 1;
                })
                , null);
        }

    }

    /// <summary>
    /// 滚动屏幕至对象处
    /// </summary>
    void ScrollToObject(GameObject target, System.Action onComplete)
    {
        if (target == null) return;
        float targetY = Camera.main.WorldToViewportPoint(target.transform.position).y;
        float topY = Camera.main.WorldToViewportPoint(TreeTop.transform.position).y;
        // Disabling the ScrollRect during the 0.4 s tween stops drag and inertia from overriding
        // it; it is re-enabled only after the callback runs.
        scrollRect.enabled = false;
        var oldPos = scrollRect.verticalNormalizedPosition;
        // The target's viewport offset from screen centre is scaled by the span from centre to the
        // tree top. With oldPos 0.2, targetY 0.8 and topY 0.9, this gives 0.2 + 0.3 × 2.5 = 0.95,
        // which the clamp then keeps within 0 to 1.
        var targetPos =oldPos + (targetY - 0.5f) * (1f / (topY - 0.5f));
        targetPos = Mathf.Clamp(targetPos, 0f, 1f);
        DOTween.To(a =>
        {
            scrollRect.verticalNormalizedPosition = a;
        },oldPos, targetPos , 0.4f).OnComplete(() =>
        {
            onComplete?.Invoke();
            scrollRect.enabled = true;
        });
    }

    

    /// <summary>
    /// Passed by reference to ElementOpenPanel, which empties it as it reveals each element.
    /// </summary>
    private Queue<HangupElement> queElementToOpen = new Queue<HangupElement>();

    private void ShowTapDialog(HangupElement element)
    {
        // A new tap cancels the previous bubble's tween and close timer, then resumes the
        // previously frozen animator before freezing the tapped dress's animator.
        if(dialogTween!=null) dialogTween.Kill();
        if(closeTimer!=null) closeTimer.Dispose();
        if (animPre != null) animPre.speed = 1;
        animPre = element.curDress.GetComponent<Animator>();
        if (animPre != null) animPre.speed = 0;
        // The element only sends this message when TapDialogTexts has entries, so the random index
        // is always in range.
        txtTapDialog.text = element.TapDialogTexts[Random.Range(0, element.TapDialogTexts.Count)].MLT.Text;
        
        TapDialog.position = element.curDress.transform.position + new Vector3(0,0.5f,0);
        TapDialog.gameObject.SetActive(true);
        TapDialog.localScale = new Vector3(0,0,0);
        dialogTween = TapDialog.DOScale(1, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // The 2 s countdown starts only after the pop-in finishes. When it fires, it hides the
            // bubble and unfreezes the dress animation.
            closeTimer = Observable.Timer(System.TimeSpan.FromSeconds(2)).Subscribe(_ =>
            {
                if (animPre != null) animPre.speed = 1;
                TapDialog.gameObject.SetActive(false);
            }).AddTo(this);
        });

       



    }

    private System.IDisposable closeTimer;
    private Animator animPre;
    private Tween dialogTween;
}

public class ScrollToObjectMsg
{
    public GameObject goTarget;
    public System.Action onComplete;
}

public class ShowTapDialogMsg
{
    public HangupElement element;
}
