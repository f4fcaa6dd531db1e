/*
 * Runs UniRx observables as named commands on numbered queue lines. Only the head of a line is
 * subscribed, and a command removes itself on completion, cancellation or error, which starts the
 * next. ExecuteType picks where a command enters its line or whether it skips lines. Started
 * titles go on a stack that error logs quote, and start and complete messages go out through
 * MessageBroker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public static class CommandHandler
{
    /// <summary>
    /// <para>DontExecuteWhenActionExist : Fire the Action if no action is executed</para>
    /// <para>AddToQueue : Add Action to Queue's tail</para>
    /// <para>AddToQueueAsFirst : Add an Action to the position of the first element of queue</para>
    /// <para>CancelCurrentAndAddToQueueAsFirst : Cancel current Action and add Action to the position of the
    /// first element of queue</para>
    /// <para>FreeAction : Run Action "Right NOW"</para>
    /// <para>WaitForAllActionDone : Wait for Actions in queue and then Run"</para>
    /// </summary>
    public enum ExecuteType
    {
        DontExecuteWhenActionExist,
        AddToQueue,
        AddToQueueAsFirst,
        CancelCurrentAndAddToQueueAsFirst,
        FreeAction,
        WaitForAllActionDone,
    }

    /// <summary>
    /// Queue lines by number, created on first use and never removed.
    /// </summary>
    private static readonly Dictionary<int, CommandQueueProperty> ActionQueueDic =
        new Dictionary<int, CommandQueueProperty>();

    /// <summary>
    /// Titles of started commands, newest on top; nothing pops them, so traces show the latest
    /// starts.
    /// </summary>
    private static readonly Stack<string> CommandStack = new Stack<string>();

    /// <summary>
    /// Per-title overrides: a registered observable runs in place of whatever ExecuteCommand is
    /// given under that title.
    /// </summary>
    private static readonly Dictionary<string, IObservable<Unit>> ReplaceCommandDic =
        new Dictionary<string, IObservable<Unit>>();

    /// <summary>
    /// Does nothing for an existing line, so callers may call it before every use.
    /// </summary>
    private static void CreateQueue(int queueLine)
    {
        if (ActionQueueDic.ContainsKey(queueLine))
            return;

        // The head is started when it becomes the only item, when an item leaves and others
        // remain, or on unsuspend. The suspend property emits on subscription and only on change,
        // so its trigger first sees false with an empty list and stays quiet, and setting false
        // twice does not start the head again.
        var ActionQueue = new ReactiveCollection<IObservable<Unit>>();
        var suspend = new BoolReactiveProperty();
        var cd = new CompositeDisposable();

        //第一個加入Queue的時候 開啟Queue
        ActionQueue.ObserveAdd()
            .Where(_ => !suspend.Value && ActionQueue.Count == 1)
            .Subscribe(_ => ActionQueue[0].Subscribe().AddTo(cd));

        //Queue內移出的時候 剩餘還有元素 開啟Queue
        ActionQueue
            .ObserveRemove()
            .Where(_ => !suspend.Value && ActionQueue.Count > 0)
            .Subscribe(_ => ActionQueue[0].Subscribe().AddTo(cd));

        //Queue非暫停的時候 剩餘還有元素 開啟Queue
        suspend.Where(a => !a && ActionQueue.Count > 0)
            .Subscribe(_ => ActionQueue[0].Subscribe().AddTo(cd));


        ActionQueueDic.Add(queueLine,
            new CommandQueueProperty
            {
                ActionQueue = ActionQueue,
                cd = cd,
                suspend = suspend
            });
    }

    /// <summary>
    /// Prefixes the five newest titles so the log shows what started before the error.
    /// </summary>
    private static void OnError(string Message, bool FromCommand)
    {
        if (FromCommand)
            Message = "ActionTrace:" + GetRecentCommandMessage(5) + "\n" + Message;
        else
            Message = "Exception occurs out of Command.\nActionTrace:" + GetRecentCommandMessage(5) + "\n" + Message;

        Debug.LogError(Message);
    }

    /// <summary>
    /// Takes at most count of the newest titles, joined newest first.
    /// </summary>
    private static string GetRecentCommandMessage(int count)
    {
        // Example: titles pushed A, B, C give C <- B <- A.
        if (count > CommandStack.Count)
            count = CommandStack.Count;

        // ReSharper disable once AssignNullToNotNullAttribute
        return string.Join(" <- ", CommandStack.Take(count));
    }

    /// <summary>
    /// 在空閒Queue中執行指令
    /// </summary>
    /// <param name="observable"></param>
    /// <param name="executeType"></param>
    /// <param name="CommandTitle"></param>
    public static void ExecuteCommandInFreeQueue(
        IObservable<Unit> observable, ExecuteType executeType, string CommandTitle)
    {
        int QueueLine;
        // Reuses the first empty, unsuspended line, else opens a new one past the highest key;
        // with no queues yet it is line 0.
        if (ActionQueueDic.Any(n => n.Value.ActionQueue.Count == 0 && !n.Value.suspend.Value))
            QueueLine = ActionQueueDic.First(n => n.Value.ActionQueue.Count == 0 && !n.Value.suspend.Value).Key;
        else
            QueueLine = ActionQueueDic.Count == 0 ? 0 : ActionQueueDic.Keys.Max() + 1;

        ExecuteCommand(observable, executeType, CommandTitle, QueueLine);
    }

    /// <summary>
    /// <para>如果使用此API必須搭配DropReplacementCommand移除 以免Memory Leak</para>
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="observable"></param>
    public static void AddReplacementCommand(string ID, IObservable<Unit> observable)
    {
        // A second registration under an ID is zipped with the first, so subscribing the entry
        // subscribes both and it emits once per pair of values.
        if (!ReplaceCommandDic.ContainsKey(ID))
            ReplaceCommandDic.Add(ID, observable);
        else
            ReplaceCommandDic[ID] = Observable.Zip(ReplaceCommandDic[ID], observable).AsUnitObservable();
    }


    public static void DropReplacementCommand(string ID, IObservable<Unit> observable)
    {
        // Removes everything under the ID at once, as it is held as one zipped entry.
        if (ReplaceCommandDic.ContainsKey(ID))
            ReplaceCommandDic.Remove(ID);
    }

    public static void ExecuteCommand(this IObservable<Unit> observable, ExecuteType executeType, string CommandTitle,
        int QueueLine = 0)
    {
        if (ReplaceCommandDic.ContainsKey(CommandTitle))
            observable = ReplaceCommandDic[CommandTitle];

        // Subscribing pushes the title on CommandStack and announces the start with its line.
        observable = observable
            .DoOnError(e => OnError(e.ToString(), true))
            .DoOnSubscribe(() =>
            {
                Debug.LogWarning(CommandTitle + "Start -> QueueLine: " + QueueLine);
                MessageBroker.Default.Publish(new CommandStartMessage
                    { CommandTitle = CommandTitle, CommandLine = QueueLine });
                CommandStack.Push(CommandTitle);
            })
            .DoOnCompleted(() => { Debug.LogWarning(CommandTitle + "End"); });

        if (executeType == ExecuteType.WaitForAllActionDone)
        {
            // Waits, checking each frame, until every line is empty, then runs once outside all
            // lines, so it neither blocks any queue nor leaves one; QueueLine only labels the
            // messages.
            Observable.EveryUpdate().Where(_ => ActionQueueDic.Values.All(n => n.ActionQueue.Count == 0)).Take(1)
                .SelectMany(observable)
                .DoOnCompleted(() =>
                {
                    MessageBroker.Default.Publish(new CommandCompleteMessage
                        { CommandTitle = CommandTitle, CommandLine = QueueLine });
                })
                .Subscribe();
            return;
        }


        CreateQueue(QueueLine);

        var ActionQueue = ActionQueueDic[QueueLine].ActionQueue;
        var suspend = ActionQueueDic[QueueLine].suspend;
        var cd = ActionQueueDic[QueueLine].cd;
        // The lambdas read the variable observable when they fire, after this reassignment, so
        // they remove the exact wrapped instance the switch adds.
        if (executeType != ExecuteType.FreeAction)
            observable = observable
                .DoOnCompleted(() =>
                {
                    ActionQueue.Remove(observable); //連結好Command被Cancel時 可不被call
                    MessageBroker.Default.Publish(
                        new CommandCompleteMessage { CommandTitle = CommandTitle, CommandLine = QueueLine });
                })
                .DoOnCancel(() => ActionQueue.Remove(observable))
                .DoOnError(_ => ActionQueue.Remove(observable));

        switch (executeType)
        {
            default:
                return;

            case ExecuteType.DontExecuteWhenActionExist:

                if (ActionQueue.Count == 0)
                    ActionQueue.Add(observable);
                break;

            case ExecuteType.AddToQueue:
                ActionQueue.Add(observable);
                break;

            case ExecuteType.AddToQueueAsFirst:

                // Index 0 is the running head, so inserting at 1 makes this the next to run; the
                // count is then above 1, so the add trigger starts nothing.
                if (ActionQueue.Count > 0)
                    ActionQueue.Insert(1, observable);
                else
                    ActionQueue.Add(observable);
                break;

            case ExecuteType.CancelCurrentAndAddToQueueAsFirst:
                // Trace with A running and B waiting: suspending blocks the remove and add
                // triggers; cd.Clear disposes A, whose cancel hook removes it, leaving B; C goes
                // in at 0; unsuspending then subscribes C.
                suspend.Value = true;
                cd.Clear();

                if (ActionQueue.Count > 0)
                    ActionQueue.Insert(0, observable);
                else
                    ActionQueue.Add(observable);

                suspend.Value = false;
                break;

            case ExecuteType.FreeAction:
                // Runs at once with no queue hooks, so no line waits on it or tracks it.
                observable.Subscribe();
                break;
        }
    }

    /// <summary>
    /// Stops the next command from starting; one already running goes on.
    /// </summary>
    public static void Suspend(int QueueLine = 0)
    {
        CreateQueue(QueueLine);
        ActionQueueDic[QueueLine].suspend.Value = true;
    }


    /// <summary>
    /// Starts the head if the line was suspended and items are waiting.
    /// </summary>
    public static void Resume(int QueueLine = 0)
    {
        CreateQueue(QueueLine);
        ActionQueueDic[QueueLine].suspend.Value = false;
    }


    /// <summary>
    /// One queue line; cd holds subscriptions of its started commands, so clearing it cancels them.
    /// </summary>
    public class CommandQueueProperty
    {
        public ReactiveCollection<IObservable<Unit>> ActionQueue;
        public BoolReactiveProperty suspend;
        public CompositeDisposable cd;
    }

    /// <summary>
    /// Published when a queued command completes, or a WaitForAllActionDone command finishes.
    /// </summary>
    public class CommandCompleteMessage
    {
        public string CommandTitle;
        public int CommandLine;
    }

    public class CommandStartMessage
    {
        public string CommandTitle;
        public int CommandLine;
    }
}
