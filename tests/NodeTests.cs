// Tests of the level node system (JOBS.md jobs 22-38): nodes, the command queue, checks, setups and actions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Ex = CommandHandler.ExecuteType;

/// <summary>
/// Each test spawns a node prefab and records signals, command starts or check states while clicks,
/// pointer moves, sensor values and time drive the nodes.
/// </summary>
public class NodeTests
{
    // A fresh scene with an empty command queue and a sound manager (node clicks play a sound), then the test prefab.
    static GameObject Level(string name)
    {
        Harness.Fresh();
        // A sound manager is created only when none exists. The frame that follows lets it start
        // up before its default clip dictionary is filled in when null.
        if (SoundManager.Instance == null) new GameObject("Sound").AddComponent<SoundManager>();
        Harness.Frames();
        SoundManager.Instance.dictAudioClipDefault ??= new SoundManager.MyDictionary();
        return name == null ? null : Harness.Spawn("Test/Nodes/" + name);
    }

    static GameObject Go(GameObject r, string p) => Harness.Find(r, p);
    static NodeController Nc(GameObject r, string p) => Go(r, p).GetComponent<NodeController>();

    // Gives each named node an ID of its own name and records the node signals as "Name+Start" (+ complete branch, - incomplete).
    static List<string> Signals(GameObject r, params string[] nodes)
    {
        // Each node gets its own NCIdHolder with ID equal to its name, so signals can be told
        // apart by name.
        foreach (var p in nodes) { var id = ScriptableObject.CreateInstance<NCIdHolder>(); id.ID = p; Nc(r, p).ID = id; }
        var log = new List<string>();
        // Signals from nodes not named here are dropped. An entry reads like "Click+Start" or
        // "Down-Complete".
        MessageBroker.Default.Receive<NodeController.NodeSignal>().Where(s => nodes.Contains(s.Id)).Subscribe(s => log.Add(s.Id + (s.IsComplete ? "+" : "-") + s.SignalType));
        return log;
    }

    /// <summary>
    /// Returns the entries so far and clears the log, so the next assertion sees only new ones.
    /// </summary>
    static string[] Take(List<string> log) { var a = log.ToArray(); log.Clear(); return a; }

    [Fact]
    public void Job22_NodeRunsOnItsTriggersAndBranchesInOrderThenSaves()
    {
        var r = Level("Run");
        var s = Signals(r, "Click", "Par", "Child", "Down", "Inc", "OnStart", "OnEnable");
        Harness.Frames(2);
        // OnStart signals only appear once the frames have run.
        Assert.Equal(new[] { "OnStart+Start", "OnStart+Complete" }, Take(s));
        Harness.Click(r, "Click");
        Harness.Frames(3);
        // Par runs beside the clicked node, and Child runs after it. Click completes last, after
        // both.
        Assert.Equal(new[] { "Click+Start", "Par+Start", "Par+Complete", "Child+Start", "Child+Complete", "Click+Complete" }, Take(s));
        Assert.True(Go(r, "Rec").activeSelf);
        // The run also shows Rec and writes "run.rec" into save.json under the persistent data
        // path.
        Assert.Contains("run.rec", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")));
        PointerHost.Press(Go(r, "Down"));
        Harness.Frames(3);
        PointerHost.Release(null);
        // Down fails its checks while pressed, so its incomplete branch runs Inc, and Par ends up
        // active.
        Assert.Equal(new[] { "Down-Start", "Inc+Start", "Inc+Complete", "Down-Complete" }, Take(s));
        Assert.True(Go(r, "Par").activeSelf);
        Go(r, "OnEnable").SetActive(true);
        // Activating the node fires both of its signals before SetActive returns, with no frame in
        // between.
        Assert.Equal(new[] { "OnEnable+Start", "OnEnable+Complete" }, Take(s));
    }

    /// <summary>
    /// The subject is already complete, so a command built on it ends as soon as it starts.
    /// </summary>
    static Subject<Unit> Done() { var s = new Subject<Unit>(); s.OnCompleted(); return s; }

    // Records each command start as "title@line".
    static List<string> Starts()
    {
        var log = new List<string>();
        MessageBroker.Default.Receive<CommandHandler.CommandStartMessage>().Subscribe(m => log.Add(m.CommandTitle + "@" + m.CommandLine));
        return log;
    }

    [Fact]
    public void Job23_CommandQueueRunsInTurnWithReplacementSuspendAndFreeLines()
    {
        Level(null);
        var log = Starts();
        var a = new Subject<Unit>();
        CommandHandler.ExecuteCommandInFreeQueue(a, Ex.AddToQueue, "a");
        CommandHandler.ExecuteCommandInFreeQueue(new Subject<Unit>(), Ex.AddToQueue, "free");
        var replaced = new Subject<Unit>();
        CommandHandler.AddReplacementCommand("b", replaced.DoOnSubscribe(() => log.Add("stand-in")));
        new Subject<Unit>().ExecuteCommand(Ex.AddToQueue, "b");
        Done().ExecuteCommand(Ex.AddToQueue, "c");
        Assert.Equal(new[] { "a@0", "free@1" }, Take(log));
        CommandHandler.Suspend();
        a.OnCompleted();
        Assert.Empty(log);
        CommandHandler.Resume();
        Assert.Equal(new[] { "b@0", "stand-in" }, Take(log));
        replaced.OnCompleted();
        Assert.Equal(new[] { "c@0" }, Take(log));
        // Waiting for all done reports complete when its command ends, not when it starts.
        Level(null);
        var ends = new List<string>();
        MessageBroker.Default.Receive<CommandHandler.CommandCompleteMessage>().Subscribe(m => ends.Add(m.CommandTitle));
        var w = new Subject<Unit>();
        // Alone on the queue, w starts at once, and its complete message waits for w itself.
        w.ExecuteCommand(Ex.WaitForAllActionDone, "w");
        Harness.Frames(2);
        Assert.Equal(new[] { "w@0" }, Take(log));
        Assert.Empty(ends);
        w.OnCompleted();
        Assert.Equal(new[] { "w" }, ends);
    }

    // A running head "a" and a waiting "b" on one line, then "n" by each policy; the start order before and after "a" ends.
    [Theory]
    [InlineData(Ex.DontExecuteWhenActionExist, "a|a,b")]
    [InlineData(Ex.AddToQueue, "a|a,b,n")]
    [InlineData(Ex.AddToQueueAsFirst, "a|a,n,b")]
    [InlineData(Ex.CancelCurrentAndAddToQueueAsFirst, "a,n,b|a,n,b")]
    [InlineData(Ex.FreeAction, "a,n|a,n,b")]
    [InlineData(Ex.WaitForAllActionDone, "a|a,b,n")]
    public void Job23_ExecuteTypePolicyOrder(Ex type, string expected)
    {
        Level(null);
        var log = Starts();
        var a = new Subject<Unit>();
        a.ExecuteCommand(Ex.AddToQueue, "a", 3);
        Done().ExecuteCommand(Ex.AddToQueue, "b", 3);
        Done().ExecuteCommand(type, "n", 3);
        // Keeps only each title's first letter, so "a@3" becomes "a".
        var before = string.Join(",", log.Select(n => n[0]));
        a.OnCompleted();
        Harness.Frames(2);
        // For example, CancelCurrentAndAddToQueueAsFirst starts n at once and cancels a. n ends,
        // then b starts, and a's later completion starts nothing. FreeAction starts n beside a,
        // and b only after a.
        Assert.Equal(expected, before + "|" + string.Join(",", log.Select(n => n[0])));
    }

    [Fact]
    public void Job24_IdSetupFiresOnTheMatchingSignalOfAnotherNode()
    {
        var r = Level("Id");
        var s = Signals(r, "Src", "OnDone", "OnFail");
        // One click is enough: OnDone runs in the same call as Src's completion, and OnFail
        // doesn't run.
        Harness.Click(r, "Src");
        Assert.Equal(new[] { "Src+Start", "Src+Complete", "OnDone+Start", "OnDone+Complete" }, s);
    }

    // "1" for each named node that counts as complete, "0" for each that does not.
    static string Done(GameObject r, params string[] nodes) => string.Concat(nodes.Select(n => Nc(r, n).IsComplete ? 1 : 0));

    [Fact]
    public void Job25_StateChecksPassOnTheirStateAndFailWhenItChanges()
    {
        var r = Level("State");
        var n = new[] { "Activation", "Hierarchy", "Angle", "Distance", "Scale", "Rotate", "Velocity", "Fill", "Text", "Clock" };
        Harness.Frames(2);
        // Each of the ten checks passes on the prefab's starting state.
        Assert.Equal("1111111111", Done(r, n));
        var t = Go(r, "P/T").transform;
        // Moving, scaling and rotating P/T, toggling X and P, emptying the fill and changing the
        // text N together make every check fail.
        t.position = new Vector3(5, 1, 0);
        t.localScale = Vector3.one * 3;
        t.eulerAngles = new Vector3(0, 0, 90);
        Go(r, "X").SetActive(true);
        Go(r, "P").SetActive(false);
        Go(r, "I").GetComponent<Image>().fillAmount = 0;
        Go(r, "N").GetComponent<Text>().text = "8";
        Harness.Frames();
        Assert.Equal("0000000000", Done(r, n));
    }

    [Fact]
    public void Job26_InputStateChecksFollowTouchPressDragAndTrigger()
    {
        var r = Level("Input");
        var n = new[] { "NoTouch", "Touch1", "Pressed", "Drag", "Enter" };
        Harness.Frames();
        // Digits follow the order of n. Before input, only NoTouch passes.
        Assert.Equal("10000", Done(r, n));
        PointerHost.Press(Go(r, "B"));
        // Pressing B reads as one touch and as pressed, and nothing waits for a frame.
        Assert.Equal("01100", Done(r, n));
        PointerHost.Release(null);
        Harness.Frames(3);
        // The release and three frames leave Up inactive.
        Assert.False(Go(r, "Up").activeSelf);
        PointerHost.Press(Go(r, "D"));
        PointerHost.Move(new Vector2(50, 0));
        // Pressing D and moving 50 pixels turns Pressed off and Drag on.
        Assert.Equal("01010", Done(r, n));
        PointerHost.Release(null);
        Go(r, "Ball").transform.position = Vector3.zero;
        Harness.Frames(2);
        // Ball at the origin satisfies Enter. With the pointer released, NoTouch passes again.
        Assert.Equal("10001", Done(r, n));
    }

    static void Clicks(GameObject r, params string[] paths)
    {
        // Two frames after each click let queued commands run before the next one.
        foreach (var p in paths) { Harness.Click(r, p); Harness.Frames(2); }
    }

    [Fact]
    public void Job27_CountersCountClicksAndResetOrFireAtTheirCount()
    {
        var r = Level("Count");
        var s = Signals(r, "Cnt");
        Harness.Frames();
        Clicks(r, "Cnt", "Cnt", "Cnt", "Cnt");
        // Cnt's outcome alternates, incomplete on odd clicks and complete on even ones, so it
        // fires every second click.
        Assert.Equal(new[] { "Cnt-Complete", "Cnt+Complete", "Cnt-Complete", "Cnt+Complete" }, s.Where(x => x.EndsWith("Complete")));
        Clicks(r, "Add", "Minus", "Add");
        // Add, Minus, Add isn't enough, and Goal, Flag and the text wait for one more Add. The
        // text then reads "3/3".
        Assert.Equal("0", Done(r, "Goal"));
        Assert.False(Go(r, "Flag").activeSelf);
        Clicks(r, "Add");
        Assert.Equal("1", Done(r, "Goal"));
        Assert.True(Go(r, "Flag").activeSelf);
        Assert.Equal("3/3", Go(r, "Txt").GetComponent<Text>().text);
    }

    [Fact]
    public void Job28_OrderChecksFollowTheClickedOrder()
    {
        var r = Level("Order");
        Harness.Frames();
        Clicks(r, "A", "B");
        // After A and B, Check still fails, while Follow and Incl pass. B's index shows the "n2"
        // sprite.
        Assert.Equal("011", Done(r, "Check", "Follow", "Incl"));
        Assert.Equal("n2", Go(r, "B/index").GetComponent<Image>().sprite.name);
        Clicks(r, "C");
        // Adding C makes Check pass and Incl fail.
        Assert.Equal("110", Done(r, "Check", "Follow", "Incl"));
        Clicks(r, "K1", "K2");
        // Clicking K1 then K2 satisfies Sort, and S2 shows the "two" sprite.
        Assert.Equal("1", Done(r, "Sort"));
        Assert.Equal("two", Go(r, "S2").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Job28_ClickOrderWrongFullOrderShowsFailureRunsCheckWhenFalseAndStartsOver()
    {
        var r = Level("Order");
        var results = new List<bool>();
        // using disposes this subscription when the test ends, so later tests don't add to
        // results.
        using var d = InGameEventsHandler.OnShowLevelResult.Subscribe(x => results.Add(x.IsClear));
        Harness.Frames();
        Clicks(r, "B", "A", "C");
        Harness.Seconds(0.2f);
        // The wrong full order fails the level once and shows Mark. It also empties the recorded
        // order and removes the index markers.
        Assert.Equal(new[] { false }, results);
        Assert.True(Go(r, "Mark").activeSelf);
        Assert.Empty(Go(r, "Check").GetComponent<ClickOrderCheck>().CurrentOrder);
        Assert.Null(Go(r, "A").transform.Find("index"));
        Clicks(r, "A", "B", "C");
        // After starting over, the right order A, B, C completes Check.
        Assert.Equal("1", Done(r, "Check"));
    }

    // The nodes that completed since the last call, by name, in order.
    static string Fired(List<string> log) => string.Join(",", Take(log).Where(x => x.EndsWith("+Complete")).Select(x => x.Split('+')[0]));

    /// <summary>
    /// Counts exact name matches. An empty fired string gives a single empty entry, which matches
    /// no node.
    /// </summary>
    static int Count(string fired, string node) => fired.Split(',').Count(x => x == node);

    // Runs frames until done, for at most 5 s of wall-clock time (the game's Task.Delay waits run on it).
    static void WaitFor(Func<bool> done)
    {
        var end = DateTime.Now.AddSeconds(5);
        // The sleep lets wall time pass between frames. After five seconds it returns even if done
        // never held.
        while (!done() && DateTime.Now < end) { Harness.Frames(); Thread.Sleep(5); }
    }

    [Fact]
    public void Job29_MotionSetupsFireOnMoveAndWhenMotionStops()
    {
        var r = Level("Motion");
        var s = Signals(r, "Stop", "Each", "Scale");
        var t = Go(r, "T").transform;
        Harness.Frames(2);
        for (int i = 1; i <= 3; i++) { t.position = new Vector3(i, 0, 0); Harness.Frames(); }
        Harness.Frames(3);
        // Each of the three moves fires Each. Stop fires once, after the moves end and frames
        // pass.
        Assert.Equal("Each,Each,Each,Stop", Fired(s));
        for (int i = 2; i <= 3; i++) { t.localScale = Vector3.one * i; Harness.Frames(); }
        Harness.Frames(3);
        // The two scale changes fire Scale once.
        Assert.Equal("Scale", Fired(s));
    }

    [Fact]
    public void Job30_SensorSetupsFireOnTiltFaceDownUpsideDownBrightnessAndShake()
    {
        var r = Level("Sensor");
        var s = Signals(r, "Tilt", "Down", "Upside", "Bright", "Shake");
        // Brightness is a static setting, so it is put back to 128 at the end.
        Android.SettingsSystem.ScreenBrightness = 128;
        string Step(float x, float y, float z)
        {
            Input.SetAcceleration(new Vector3(x, y, z));
            Harness.Frames();
            // Sorting names makes the result independent of the order signals arrive in within one
            // frame.
            return string.Join(",", Fired(s).Split(',').OrderBy(n => n));
        }
        Assert.Equal("", Step(-0.5f, 0, -1));
        // Going from x -0.5 to 0.5 fires both Tilt and Shake in one frame. The first reading fires
        // nothing.
        Assert.Equal("Shake,Tilt", Step(0.5f, 0, -1));
        // z 0.9 fires Down, and y 0.9 fires Upside. Raising brightness to 250 fires Bright.
        Assert.Equal("Down", Step(0, 0, 0.9f));
        Assert.Equal("Upside", Step(0, 0.9f, 0));
        Android.SettingsSystem.ScreenBrightness = 250;
        Assert.Equal("Bright", Step(0, 0, -1));
        Android.SettingsSystem.ScreenBrightness = 128;
    }

    [Fact]
    public void Job31_TriggerSetupsFireOnEnterStayExitAndTimedReentry()
    {
        var r = Level("Physics");
        var s = Signals(r, "In", "Out", "Shook", "Last");
        var ball = Go(r, "Ball").transform;
        Harness.Frames();
        ball.position = Vector3.zero;
        Harness.Frames(3);
        ball.position = new Vector3(0, 5, 0);
        Harness.Seconds(0.3f);
        ball.position = Vector3.zero;
        Harness.Frames();
        var f = Fired(s);
        // The ball enters twice, so In fires twice. Leaving fires Out once, and the quick re-entry
        // after 0.3 s fires Shook once.
        Assert.Equal(new[] { 2, 1, 1 }, new[] { Count(f, "In"), Count(f, "Out"), Count(f, "Shook") });
        // Last is a range because the number of times it fires depends on how many frames the ball
        // stays inside.
        Assert.InRange(Count(f, "Last"), 3, 5);
    }

    [Fact]
    public void Job32_PointerAndTimeTriggersFire()
    {
        var r = Level("Pointer");
        var s = Signals(r, "Shake", "Ok", "Fail", "Zero", "Rs", "Timed");
        Harness.Seconds(0.3f);
        // 0.3 s in, the countdown text reads "1". Timed has fired by 0.8 s.
        Assert.Equal("1", Go(r, "Cd").GetComponent<Text>().text);
        Harness.Seconds(0.5f);
        Assert.Equal("Timed", Fired(s));
        Harness.Seconds(0.5f);
        InGameEventsHandler.OnReset.OnNext(Unit.Default);
        // OnReset fires Zero and then Rs.
        Assert.Equal("Zero,Rs", Fired(s));
        var sh = Go(r, "Sh");
        PointerHost.Press(sh);
        Harness.Seconds(0.3f);
        // Holding without moving fires nothing. Three growing moves of 1, 2 and 3 units, 0.1 s
        // apart, fire Shake on release.
        Assert.Equal("", Fired(s));
        for (int i = 1; i <= 3; i++) { sh.transform.position += Vector3.right * i; Harness.Seconds(0.1f); }
        PointerHost.Release(null);
        Assert.Equal("Shake", Fired(s));
        // A new hold where it now stands: one jolt alone is no shake.
        PointerHost.Press(sh);
        Harness.Seconds(0.1f);
        sh.transform.position += Vector3.right;
        Harness.Seconds(0.2f);
        PointerHost.Release(null);
        Assert.Equal("", Fired(s));
        // Both taps land in one frame, so the game's 50 ms wall-clock wait cannot split them on a slow machine.
        foreach (var m in new[] { Go(r, "M1"), Go(r, "M2") }) { PointerHost.Press(m); PointerHost.Release(m); }
        // The two taps fire Ok. A single click on M1 fires Fail.
        WaitFor(() => s.Contains("Ok+Complete"));
        PointerHost.Click(Go(r, "M1"));
        WaitFor(() => s.Contains("Fail+Complete"));
        Assert.Equal("Ok,Fail", Fired(s));
    }

    /// <summary>
    /// "1" for each path whose object is active, "0" for each that isn't.
    /// </summary>
    static string Active(GameObject r, params string[] paths) => string.Concat(paths.Select(p => Go(r, p).activeSelf ? 1 : 0));

    [Fact]
    public void Job33_ShowHideActionsFadeToggleCycleAndRecordedStateIsRestored()
    {
        var r = Level("Show");
        Harness.Frames();
        Harness.Click(r, "Fade");
        Harness.Frames(2);
        // Right after the click, both In and Out are active. Out turns off only when its fade
        // ends, and In ends fully opaque.
        Assert.Equal("11", Active(r, "In", "Out"));
        WaitFor(() => !Go(r, "Out").activeSelf);
        Assert.Equal("10", Active(r, "In", "Out"));
        Assert.Equal(1f, Go(r, "In").GetComponent<Image>().color.a);
        Clicks(r, "Misc");
        // Misc leaves only An and Next/1 of these active, which shows the cycle stepping to the
        // next child.
        Assert.Equal("01010", Active(r, "L", "An", "Next/0", "Next/1", "Next/2"));
        // GetComponentsInChildren skips inactive objects by default, and the minus one drops Rnd
        // itself, so exactly one child is active.
        Assert.Equal(1, Go(r, "Rnd").GetComponentsInChildren<Transform>().Length - 1);
        Clicks(r, "Rec");
        Assert.Equal("110", Active(r, "R", "Pair", "Adv"));
        // Clearing SaveHandler's private static data field forces it to read the save file again.
        typeof(SaveHandler).GetField("data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        new GameObject("Main", typeof(RectTransform), typeof(MainSceneController));
        MainSceneController.Instance.InstantiateGameAsset((GameObject)UnityEngine.AddressableAssets.AssetStore.Load("Test/Nodes/Show"));
        // A new MainSceneController spawns the prefab again under GameRoot, and the recorded 110
        // state is restored there.
        Assert.Equal("110", Active(MainSceneController.Instance.GameRoot.GetChild(0).gameObject, "R", "Pair", "Adv"));
    }

    static Transform Tr(GameObject r, string p) => Go(r, p).transform;

    [Fact]
    public void Job34_MoveRotateAndReparentActionsPlaceTheirTargets()
    {
        var r = Level("Move");
        Harness.Frames();
        Tr(r, "T4").position = Vector3.one;
        // The first read after T4 moves passes and an immediate second read fails. The check
        // passes again after Go runs.
        Assert.True(Nc(r, "Rel").IsComplete);
        Assert.False(Nc(r, "Rel").IsComplete);
        Harness.Click(r, "Go");
        Harness.Seconds(0.3f);
        Assert.True(Nc(r, "Rel").IsComplete);
        var t1 = Tr(r, "T1");
        // T1 ends at local (1, 2, 0), scale 2 and 30 degrees. Angles are rounded because Euler
        // readings carry float error.
        Assert.Equal((new Vector3(1, 2, 0), new Vector3(2, 2, 2), 30f), (t1.localPosition, t1.localScale, MathF.Round(t1.localEulerAngles.z)));
        Assert.Equal(new Vector3(5, 1, 0), Tr(r, "T2").position);
        // T3 is reparented under Anchor at world (1, 1, 0).
        Assert.Equal((Tr(r, "Anchor"), new Vector3(1, 1, 0)), (Tr(r, "Anchor/T3").parent, Tr(r, "Anchor/T3").position));
        Assert.Equal(new Vector3(0, 4, 0), Tr(r, "T4").position);
        Assert.Equal(90f, MathF.Round(Tr(r, "T5").localEulerAngles.z));
        Assert.Equal(3f, Tr(r, "T6").localPosition.x);
        Assert.Equal(315f, MathF.Round(Tr(r, "T7").localEulerAngles.z));
        // T8 loses its collider and can no longer be dragged.
        Assert.False(Go(r, "T8").GetComponent<BoxCollider2D>().enabled);
        Assert.True(Go(r, "T8").GetComponent<UIDragTrigger>().bStopDrag);
        // One active clone is made at (5, 0, 0). X1 to X3 end at x 10, 11 and 12 in some order.
        Assert.Equal((1, new Vector3(5, 0, 0), true), (Tr(r, "Clones").childCount, Tr(r, "Clones").GetChild(0).position, Tr(r, "Clones").GetChild(0).gameObject.activeSelf));
        Assert.Equal(new[] { 10f, 11f, 12f }, new[] { "X1", "X2", "X3" }.Select(p => Tr(r, p).position.x).OrderBy(x => x));
        Assert.Equal(2f, Tr(r, "T9").localPosition.y);
    }

    [Fact]
    public void Job35_AnimationActionsPlayPauseFillAndRunClips()
    {
        var r = Level("Anim");
        var s = Signals(r, "Go");
        Harness.Frames();
        Harness.Click(r, "Go");
        // Tw2's height is read right after the click, where its tween is paused.
        var paused = Tr(r, "Tw2").localPosition.y;
        var anim = Go(r, "An").GetComponent<Animation>();
        Assert.True(anim.isPlaying && anim.enabled);
        WaitFor(() => s.Contains("Go+Complete"));
        Harness.Seconds(1);
        // Once Go completes and a second passes, Tw has reached y 3. Tw2 hasn't moved from its
        // paused value, strictly between 0 and 3.
        Assert.Equal((3f, paused), (Tr(r, "Tw").localPosition.y, Tr(r, "Tw2").localPosition.y));
        Assert.InRange(paused, 0.01f, 2.99f);
        Assert.Equal(0.25f, Go(r, "Fill").GetComponent<Image>().fillAmount);
        // The clip plays after the click. Once Go completes, the fill is 0.25 and the Animation
        // component is disabled.
        Assert.False(anim.enabled);
    }

    static string Txt(GameObject r, string p) => Go(r, p).GetComponent<Text>().text;

    [Fact]
    public void Job36_TextActionsSetTextsAndStepNumbers()
    {
        var r = Level("Text");
        Harness.Frames();
        Clicks(r, "Go");
        // T2 is expected to hold the prefab's own string, so Go sets T1 and T2 and resets N to
        // "0".
        Assert.Equal(("a", "智力新星", "0"), (Txt(r, "T1"), Txt(r, "T2"), Txt(r, "N")));
        var n = new List<string>();
        for (int i = 0; i < 3; i++) { Clicks(r, "Up"); n.Add(Txt(r, "N")); }
        // Each Up click steps N by one, and after 2 it wraps to 0.
        Assert.Equal(new[] { "1", "2", "0" }, n);
        PointerHost.Press(Go(r, "Up"));
        Harness.Seconds(0.75f);
        // Holding Up gives one step by 0.75 s and another 0.1 s later. After release, N reads 0
        // again.
        Assert.Equal("1", Txt(r, "N"));
        Harness.Seconds(0.1f);
        Assert.Equal("2", Txt(r, "N"));
        PointerHost.Release(null);
        Harness.Seconds(0.3f);
        Assert.Equal("0", Txt(r, "N"));
    }

    [Fact]
    public void Job37_LevelFlowActionsReportResultResetEvaluateOpenUrlInvokeAndLeavePark()
    {
        var r = Level("Flow");
        var results = new List<bool>();
        var msgs = new List<ShowEvaluatePanelMsg>();
        int left = 0;
        using var d1 = InGameEventsHandler.OnShowLevelResult.Subscribe(x => results.Add(x.IsClear));
        using var d2 = MessageBroker.Default.Receive<ShowEvaluatePanelMsg>().Subscribe(msgs.Add);
        using var d3 = GameManager.OnLeaveHangupScene.Subscribe(_ => left++);
        new GameObject("Main", typeof(RectTransform), typeof(MainSceneController));
        var game = MainSceneController.Instance.GameRoot;
        new GameObject("Old").transform.SetParent(game);
        Harness.Frames();
        Clicks(r, "Fail", "Reset");
        // Fail, then Reset, removes GameRoot's children, so Old is gone.
        Assert.Equal(0, game.childCount);
        new GameObject("Kept").transform.SetParent(game);
        Clicks(r, "Win", "Win", "Reset");
        Assert.Equal(1, game.childCount);
        // Two Win clicks still record a single clear after the earlier failure. Reset this time
        // leaves Kept in place.
        Assert.Equal(new[] { false, true }, results);
        var log = new StringWriter();
        var err = Console.Error;
        Console.SetError(log);
        // Console.Error is redirected only for the Misc click, and the finally puts it back even
        // if the click throws.
        try { Clicks(r, "Misc"); } finally { Console.SetError(err); }
        Assert.Contains("OpenURL https://example.com/x", log.ToString());
        Assert.False(Go(r, "Flag").activeSelf);
        // Flag stays off until the evaluate panel's OnClose runs. Closed is active after that
        // call.
        msgs.Single().OnClose();
        Assert.True(Go(r, "Closed").activeSelf);
        Clicks(r, "Leave");
        // Leave raises the leave event exactly once.
        Assert.Equal(1, left);
    }

    [Fact]
    public void Job38_ClickPositionToRectMovesToThePressedPoint()
    {
        var r = Level("Cursor");
        Harness.Frames();
        // 192 pixels right and 384 up from the screen centre.
        var at = new Vector2(Screen.width / 2 + 192, Screen.height / 2 + 384);
        Input.SetMouse(at, true);
        Harness.Frames();
        Input.SetMouse(at, false);
        // The press is held for one frame and then released. The test expects anchored position
        // (1, 2), which is 192 pixels per unit.
        Assert.Equal(new Vector2(1, 2), ((RectTransform)r.transform).anchoredPosition);
    }

    [Theory]
    [InlineData(true, "10", false)]
    [InlineData(true, "11", true)]
    [InlineData(false, "01", true)]
    [InlineData(false, "00", false)]
    [InlineData(true, "", true)]
    public void Job22_NodeIsCompleteByAllOrAnyOfItsChecks(bool all, string checks, bool complete)
    {
        Level(null);
        var go = new GameObject("N");
        // Each character of checks adds a CountCheck, where '1' sets Count 0 and '0' sets Count 9.
        // The cases use these as passing and failing checks.
        foreach (var c in checks) go.AddComponent<CountCheck>().Count = c == '1' ? 0 : 9;
        var nc = go.AddComponent<NodeController>();
        nc.NeedAllComplete = all;
        // With all required, "10" fails and "11" passes. With any, "01" passes and "00" fails.
        // With no checks and all required, the node still counts as complete.
        Assert.Equal(complete, nc.IsComplete);
    }

    [Fact]
    public void Job22_ChildrenWaitForActionsAndParallelNodesWhichRunTheirOwnBranch()
    {
        var r = Level("Branch");
        var s = Signals(r, "Main", "Slow", "Alt", "Kid", "Kid2");
        Harness.Frames();
        Nc(r, "Main").CheckCompletion();
        // The click starts Main and its parallel node Slow at once. After 0.7 s only A is active
        // and no signal has come.
        Assert.Equal(new[] { "Main+Start", "Slow+Start" }, Take(s));
        Harness.Seconds(0.7f);
        Assert.Equal("100", Active(r, "A", "S", "X"));
        Assert.Empty(s);
        Harness.Seconds(0.5f);
        // By 1.2 s Slow completes. Kid runs after that, and Main completes last, so children wait
        // for Slow.
        Assert.Equal(new[] { "Slow+Complete", "Kid+Start", "Kid+Complete", "Main+Complete" }, Take(s));
        Go(r, "A").SetActive(false);
        // Count 99 makes Main's check fail. The next run takes the incomplete branch through Alt
        // and Kid2, and S ends active.
        Go(r, "Main").GetComponent<CountCheck>().Count = 99;
        Nc(r, "Main").CheckCompletion();
        Harness.Seconds(1.2f);
        Assert.Equal(new[] { "Main-Start", "Alt-Start", "Alt-Complete", "Kid2+Start", "Kid2+Complete", "Main-Complete" }, Take(s));
        Assert.Equal("010", Active(r, "A", "S", "X"));
    }
}
