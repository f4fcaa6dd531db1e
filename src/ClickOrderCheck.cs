/*
 * Records the names of clicked objects in order and compares them with a configured correct
 * sequence. AddClick appends a name, can place a numbered marker image on the clicked object, and
 * keeps the list within MaxCount by clearing it or dropping the oldest entry. When markers are in
 * use, reset is enabled and the list is full, the marker's pop-in completion checks the order. On
 * a mismatch it shows a failed level result, removes the markers, triggers CheckWhenFalse and
 * clears the sequence.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[NodeAttribute(NodeAttribute.NodeType.Check, "04-密码相关/点击顺序/物体点击顺序检测")]
public class ClickOrderCheck : MonoBehaviour, INodeCompletionCheck
{
    /// <summary>
    /// Returns a copy, so callers cannot change the live sequence.
    /// </summary>
    public List<string> CurrentOrder => currentOrder.ToList();
    private List<string> currentOrder = new List<string>();
    private List<GameObject> indexMarkers = new List<GameObject>();

    [Header("根据名字判断，勿重名")]
    public List<GameObject> CorrectOrder;
    /// <summary>
    /// Zero means no limit.
    /// </summary>
    public int MaxCount;

    [Header("序号图片")]
    public List<Sprite> indexImage;

    [Header("达到顺序上限清空顺序列表")]
    public bool resetWhenFull;

    public NodeController CheckWhenFalse;

    public void AddClick(GameObject go)
    {
        currentOrder.Add(go.name);
        if(indexImage.Count > 0)
        {
            AddIndexImage(go);
        }
        // Trimming happens after the marker is added; e.g. with MaxCount 3 a fourth click either
        // clears everything (reset) or drops the first name and keeps the last three.
        if (MaxCount != 0 && MaxCount < currentOrder.Count)
            if (resetWhenFull)
                Clear();
            else
                currentOrder.RemoveAt(0);
    }

    public void Clear()
    {
        currentOrder.Clear();
    }

    public bool Check()
    {
        return currentOrder.SequenceEqual(CorrectOrder.Select(n => n.name));
    }

    public void AddIndexImage( GameObject clickedGo)
    {
        var go = new GameObject("index", typeof(RectTransform), typeof(Image));
        go.transform.SetParent(clickedGo.transform);
        go.transform.localScale = Vector3.zero;
        go.transform.position = clickedGo.transform.position;
        var clickedRect = clickedGo.GetComponent<RectTransform>();
        go.transform.localPosition = new Vector3(go.transform.localPosition.x + clickedRect.rect.xMax,
            go.transform.localPosition.y + clickedRect.rect.yMin, go.transform.localPosition.z);
        // The sprite index is the click's position in the sequence, so indexImage needs one entry
        // for each position reached.
        go.GetComponent<Image>().sprite = indexImage[currentOrder.Count - 1];
        go.GetComponent<Image>().SetNativeSize();
        go.transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack).onComplete += () => {
            // Runs when the scale tween ends, so the result appears after the marker has popped
            // in.
            if(MaxCount == CurrentOrder.Count && resetWhenFull)
            {
                bool isRight = currentOrder.SequenceEqual(CorrectOrder.Select(n => n.name));
                if (!isRight)
                {
                    InGameEventsHandler.OnShowLevelResult.OnNext(new InGameEventsHandler.LevelResult()
                    {
                        IsClear = false,
                        ShowPosition = transform.position
                    });
                    foreach (var marker in indexMarkers)
                    {
                        Destroy(marker);
                    }
                    indexMarkers.Clear();
                    CheckWhenFalse?.CheckCompletion();
                    Clear();
                }

            }
        };
        indexMarkers.Add(go);
    }

}
