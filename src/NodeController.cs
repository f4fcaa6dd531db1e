/*
 * Runs one node of a completion tree. On a click, a pointer down, Start or OnEnable, it evaluates
 * its completion checks and builds an observable for either the complete branch or the incomplete
 * branch. Each branch first runs the selected parallel nodes together, adding the attached
 * NodeCompleteAction streams when complete. It then runs the matching child nodes together, each
 * picking its own branch by its state. ExecuteCommand gets the result with the execute type, id
 * and queue index, and a save follows completion; IsActing and NodeSignal messages track start,
 * completion, cancellation and error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NodeController : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
{
    public List<GameObject> ChildNodes = new List<GameObject>();

    /// <summary>
    /// Entries without a controller are dropped in Awake.
    /// </summary>
    public List<ParallelNode> ParallelActingNodes = new List<ParallelNode>();

    /// <summary>
    /// Run after the parallel step when this node is complete; null and duplicate entries are
    /// removed in Awake.
    /// </summary>
    public List<NodeController> CompleteChildNodes = new List<NodeController>();

    /// <summary>
    /// Run after the parallel step when this node is incomplete; filtered in Awake like the
    /// complete list.
    /// </summary>
    public List<NodeController> IncompleteChildNodes = new List<NodeController>();

    /// <summary>
    /// Filled once in Awake from INodeCompletionCheck components; an empty list makes the node
    /// count as complete.
    /// </summary>
    private List<Func<bool>> NodeCompletionChecks = new List<Func<bool>>();

    /// <summary>
    /// Built once in Awake from NodeCompleteAction components and reused by every complete branch.
    /// </summary>
    private List<IObservable<Unit>> CompleteActions = new List<IObservable<Unit>>();

    public int ExecuteQueueIndex;
    public CommandHandler.ExecuteType ExecuteType;

    public bool NodeHasClickEvent;

    /// <summary>
    /// When set, a click is ignored if the node moved between pointer down and click.
    /// </summary>
    public bool DontTriggerWhenPosChanged;
    /// <summary>
    /// Makes the node react on pointer down instead of on click.
    /// </summary>
    public bool IsPointerDownSetup;

    /// <summary>
    /// With several checks, true needs every check to pass and false needs any one.
    /// </summary>
    public bool NeedAllComplete;

    public bool CheckOnStart;
    public bool CheckOnEnable;

    public NCIdHolder ID;
    [NonSerialized]
    public bool IsActing;

    public Vector3 ClickDownPos;

    private void Awake()
    {
        // Unity's implicit bool on Controller also removes destroyed references.
        ParallelActingNodes = ParallelActingNodes.Where((n) => n.Controller).ToList();

        CompleteChildNodes = CompleteChildNodes.Where((n) => n).Distinct().ToList();
        IncompleteChildNodes = IncompleteChildNodes.Where((n) => n).Distinct().ToList();

        foreach (var item in gameObject.GetComponents<INodeCompletionCheck>())
        {
            NodeCompletionChecks.Add(item.Check);
        }

        foreach (var item in gameObject.GetComponents<NodeCompleteAction>())
        {
            CompleteActions.Add(item.GetObservable());
        }

        // Setup components run last, after the lists are filtered and the checks and actions are
        // gathered.
        foreach (var item in gameObject.GetComponents<INodeSetup>())
        {
            item.Setup(this);
        }

        // Skip(1) drops the starting value, so only real changes of IsActing are logged.
        this.ObserveEveryValueChanged(a => a.IsActing).Skip(1).Subscribe(isActing =>
        {
            if (isActing)
            {
                print(name + "节点开始运行");
            }
            else
            {
                print(name + "节点结束运行");
            }
        });
    }

    private void Start()
    {
        if (CheckOnStart)
        {
            CheckCompletion();
        }
    }

    private void OnEnable()
    {
        if (CheckOnEnable)
        {
            CheckCompletion();
        }
    }

    public bool IsComplete
    {
        get
        {
            // Example: checks giving true and false yield false with NeedAllComplete and true
            // without it.
            if (NodeCompletionChecks.Count > 0)
            {
                if (NeedAllComplete)
                {
                    return NodeCompletionChecks.All((n) => n());
                }
                else
                {
                    return NodeCompletionChecks.Any((n) => n());
                }
            }
            else
            {
                return true;
            }
        }
    }

    public void CheckCompletion()
    {
        // The id falls back to "NA-" plus the object name without an NCIdHolder; the save runs
        // only on completion, not on error or cancel.
        GetObservable().DoOnCompleted(() =>
        {
            SaveHandler.ApplyChangesToDatabase(); //保存节点
        }).ExecuteCommand(ExecuteType, ID ? ID.ID : "NA-" + name, ExecuteQueueIndex); //执行节点命令
    }

    public IObservable<Unit> GetObservable()
    {
        // The branch is fixed when this is called; later changes in the checks don't switch a
        // stream already built.
        if (IsComplete)
        {
            return OnComplete();
        }
        else
        {
            return OnIncomplete();
        }
    }

    private IObservable<Unit> OnComplete()
    {
        // WhenAll waits for every parallel stream and completion action; SelectMany then starts
        // all complete children together once that step emits.
        return Observable.WhenAll(
                      ParallelActingNodes.Where((n) => n.ActingOnComplete).Select((n) => !n.Controller.IsComplete ? n.Controller.OnIncomplete() : n.Controller.OnComplete()).
                          Union(CompleteActions)
                      ).
                          SelectMany(Observable.WhenAll(CompleteChildNodes.Select((n) => !n.IsComplete ? n.OnIncomplete() : n.OnComplete()))).
                          DoOnSubscribe(() =>
                          {
                              // Signals carry IsComplete = true to say this is the complete
                              // branch.
                              IsActing = true;
                              if (this.ID)
                              {
                                  MessageBroker.Default.Publish(new NodeSignal { Id = this.ID.ID, IsComplete = true, SignalType = NodeSignal.Type.Start });
                              }
                          }).
                              DoOnCancel(() =>
                              {
                                  // Disposing the stream before it ends clears IsActing and
                                  // reports Cancel.
                                  IsActing = false;
                                  if (this.ID)
                                  {
                                      MessageBroker.Default.Publish(new NodeSignal { Id = this.ID.ID, IsComplete = true, SignalType = NodeSignal.Type.Cancel });
                                  }
                              }).
                                  DoOnCompleted(() =>
                                  {
                                      IsActing = false;
                                      if (this.ID)
                                      {
                                          MessageBroker.Default.Publish(new NodeSignal { Id = this.ID.ID, IsComplete = true, SignalType = NodeSignal.Type.Complete });
                                      }
                                  }).
                                          DoOnError((e) =>
                                          {
                                              IsActing = false;
                                              if (this.ID)
                                              {
                                                  MessageBroker.Default.Publish(new NodeSignal { Id = this.ID.ID, IsComplete = true, SignalType = NodeSignal.Type.Error });
                                              }
                                          });
    }

    private IObservable<Unit> OnIncomplete()
    {

        return Observable.WhenAll(
          ParallelActingNodes.Where((n) => n.ActingOnIncomplete).Select((n) => !n.Controller.IsComplete ? n.Controller.OnIncomplete() : n.Controller.OnComplete())
          ).
              SelectMany(Observable.WhenAll(IncompleteChildNodes.Select((n) => !n.IsComplete ? n.OnIncomplete() : n.OnComplete()))).
              DoOnSubscribe(() =>
              {
                  IsActing = true;
                  if (this.ID)
                  {
                      MessageBroker.Default.Publish(new NodeSignal { Id = this.ID.ID, IsComplete = false, SignalType = NodeSignal.Type.Start });
                  }
              }).
                  DoOnCancel(() =>
                  {
                      IsActing = false;
                      if (this.ID)
                      {
                          MessageBroker.Default.Publish(new NodeSignal { Id = this.ID.ID, IsComplete = false, SignalType = NodeSignal.Type.Cancel });
                      }
                  }).
                      DoOnCompleted(() =>
                      {
                          IsActing = false;
                          if (this.ID)
                          {
                              MessageBroker.Default.Publish(new NodeSignal { Id = this.ID.ID, IsComplete = false, SignalType = NodeSignal.Type.Complete });
                          }
                      }).
                              DoOnError((e) =>
                              {
                                  IsActing = false;
                                  if (this.ID)
                                  {
                                      MessageBroker.Default.Publish(new NodeSignal { Id = this.ID.ID, IsComplete = false, SignalType = NodeSignal.Type.Error });
                                  }
                              });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the click path handles nodes not set up for pointer down; the sound plays before
        // the interactable check, so a disabled button still sounds.
        if (NodeHasClickEvent && !IsPointerDownSetup)
        {
            SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_Click);
            if (GetComponent<Button>() && !GetComponent<Button>().IsInteractable())
            {
                return;
            }

            // Exact comparison, so any movement since pointer down cancels the click.
            if (DontTriggerWhenPosChanged && ClickDownPos != transform.position)
            {
                return;
            }
            CheckCompletion();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Recorded on every pointer down, whatever the flags, so the click path can compare it.
        ClickDownPos = transform.position;
        if (NodeHasClickEvent && IsPointerDownSetup)
        {
            SoundManager.Instance.PlaySoundEffect(AudioTypeDefault.Audio_Click);
            if (GetComponent<Button>() && !GetComponent<Button>().IsInteractable())
            {
                return;
            }
            // The position check is not applied on this path.
            CheckCompletion();
        }
    }


    /// <summary>
    /// Links another node whose branch runs in this one's parallel step; the flags choose whether
    /// it joins the complete branch, the incomplete branch or both.
    /// </summary>
    [Serializable]
    public class ParallelNode
    {
        public NodeController Controller;

        public bool ActingOnComplete;
        public bool ActingOnIncomplete;
    }

    [Serializable]
    public class NodeSignal
    {
        public string Id;
        public bool IsComplete;

        public Type SignalType;

        public enum Type
        {
            Start,
            Complete,
            Cancel,
            Error
        }
    }
}
