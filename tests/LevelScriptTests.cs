// Tests of the level scripts and input helpers (JOBS.md jobs 39-63), each on a small prefab from tests/Data/Scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using H = Harness;

/// <summary>
/// Each test spawns a small level prefab through Harness, drives it with node runs, pointer input,
/// tilt or frame and time steps, then checks transforms, active flags and the level results
/// reported.
/// </summary>
public class LevelScriptTests
{
    static IDisposable sub;

    // A fresh scene with empty command queues, then the test prefab.
    static GameObject Level(string name)
    {
        // Fresh comes before the prefab spawns, so the new level starts with empty command queues.
        H.Fresh();
        // Results keeps its subscription in the static sub. Disposing it here stops a list from an
        // earlier test collecting results from this level.
        sub?.Dispose();
        // A null name gives just the fresh scene. The wander and tilt tests then build their one
        // component by hand.
        return name == null ? null : H.Spawn("Test/Scripts/" + name);
    }

    static GameObject Go(GameObject r, string p) => H.Find(r, p);
    static Transform Tr(GameObject r, string p) => Go(r, p).transform;
    static bool On(GameObject r, string p = "Done") => Go(r, p).activeSelf;

    // Runs a node as its click would, then two frames.
    static void Run(GameObject r, string p)
    {
        // CheckCompletion runs the node as a click would. The two frames let commands queued by
        // the node start before the test reads the scene.
        Go(r, p).GetComponent<NodeController>().CheckCompletion();
        H.Frames(2);
    }

    // The level results shown (IsClear of each).
    static List<bool> Results()
    {
        var l = new List<bool>();
        // The returned list stays live: a later Assert.Equal on it sees every result shown up to
        // that point, in order.
        sub = InGameEventsHandler.OnShowLevelResult.Subscribe(x => l.Add(x.IsClear));
        return l;
    }

    // Frames with a little wall time between, for the scripts that await Task.Delay.
    static void Until(Func<bool> done, int max = 400)
    {
        // The short sleep lets wall time pass between frames, since a Task.Delay wait would not
        // end on frame steps alone. The loop returns early once done holds, and gives up silently
        // after max rounds.
        for (int i = 0; i < max && !done(); i++) { H.Frames(); Thread.Sleep(3); }
    }

    static void Near(float want, float got, float eps = 0.02f) => Assert.InRange(got, want - eps, want + eps);
    /// <summary>
    /// Compares x and y only, each within the default 0.02, and ignores z.
    /// </summary>
    static void Near(float x, float y, Vector3 got) { Near(x, got.x); Near(y, got.y); }

    static void Drag(GameObject go, float dx, float dy) => PointerHost.Drag(go, new Vector2(dx, dy));

    [Fact]
    public void Job39_Lv6CardFlipsPairsBackOnMismatchAndClearsWithAllFaceUp()
    {
        var r = Level("Lv6Card");
        var res = Results();
        var lv = r.GetComponent<Lv6Card>();
        // Stop must be active right after each turn. The 0.6 s wait lets a flip or a flip-back
        // finish before the next card.
        void Flip(int i) { var c = lv.cardRoot.GetChild(i); lv.SetCurCard(c); lv.TurnCard(c); Assert.True(On(r, "Stop")); H.Seconds(0.6f); }
        bool Up(int i) => lv.cardRoot.GetChild(i).GetChild(0).gameObject.activeSelf;
        bool Tappable(int i) => lv.cardRoot.GetChild(i).GetComponent<Image>().raycastTarget;
        // Cards 0 and 1 form a pair and stay up. Cards 2 and 4 don't match, so both turn back down
        // after the wait, and only the matched pair becomes untappable.
        Flip(0); Flip(1);
        Flip(2); Flip(4);
        H.Seconds(0.6f);
        Assert.Equal(new[] { true, true, false, false, false, false }, Enumerable.Range(0, 6).Select(Up));
        Assert.Equal(new[] { false, false, true, true, true, true }, Enumerable.Range(0, 6).Select(Tappable));
        Assert.False(On(r, "Stop"));
        Assert.Empty(res);
        // Turning the four remaining cards as pairs 2-3 and 4-5 leaves all six face up, which
        // gives the single clear result.
        foreach (var i in new[] { 2, 3, 4, 5 }) Flip(i);
        Assert.Equal(new[] { true }, res);
    }

    [Fact]
    public void Job40_LianLianKanPairsFlipOrVanishAndAMismatchFails()
    {
        var r = Level("LianLianKan");
        var res = Results();
        // The selection is held in static fields, so each is cleared first; otherwise a selection
        // left over from another test would pair with K1.
        g100_LianLianKan.nowSele = null;
        g230_LianLianKan.nowSele = null;
        Run(r, "K1");
        Assert.True(On(r, "K1/S"));
        // K3 doesn't match the selected K1. The expected false shows that a wrong pair fails the
        // level at once.
        Run(r, "K3");
        Assert.Equal(new[] { false }, res);
        Run(r, "K2");
        H.Seconds(1.1f);
        // For each tuple, F, B and S mean: K1 and K2 end with only the B child shown, while K3
        // still shows its F child.
        foreach (var k in new[] { "K1", "K2" }) Assert.Equal((false, true, false), (On(r, k + "/F"), On(r, k + "/B"), On(r, k + "/S")));
        Assert.True(On(r, "K3/F"));
        Run(r, "M1");
        H.Seconds(0.4f);
        // Halfway through its move, M1 is expected at y 50.
        Near(50, Tr(r, "M1").localPosition.y);
        Run(r, "M2");
        H.Seconds(1);
        // Selecting M2 after M1 removes both, and the result list still holds only the earlier
        // failure.
        Assert.False(On(r, "M1") || On(r, "M2"));
        Assert.Equal(new[] { false }, res);
    }

    [Fact]
    public void Job41_G140HoldingFillsTheBodyAndCompletesOnlyWhenFull()
    {
        var r = Level("g140");
        var cup = Go(r, "Cup");
        // A 0.25 s hold, then a release and a wait, leaves the body at 0.7 of full height. That is
        // not full, so Done stays off.
        PointerHost.Press(cup);
        H.Seconds(0.25f);
        PointerHost.Release(null);
        H.Seconds(0.5f);
        Near(0.7f, Tr(r, "Body").localScale.y);
        Assert.False(On(r));
        // The second 0.5 s hold fills the body. Done then shows, and the Red image ends fully
        // opaque.
        PointerHost.Press(cup);
        H.Seconds(0.5f);
        PointerHost.Release(null);
        H.Frames(2);
        Assert.True(On(r));
        Assert.InRange(Go(r, "Red").GetComponent<Image>().color.a, 0.98f, 1.05f);
    }

    [Fact]
    public void Job42_G15BalloonInflatesThenLeaksBackDown()
    {
        var r = Level("g15");
        Run(r, "Inflate");
        // Inflate grows the ball to x-scale 1.3 in about a second. Leak then shrinks it to 0.7,
        // and Air is shown only while the leak runs.
        H.Seconds(1.1f);
        Near(1.3f, Tr(r, "Ball").localScale.x);
        Run(r, "Leak");
        Assert.True(On(r, "Air"));
        H.Seconds(0.7f);
        Near(0.7f, Tr(r, "Ball").localScale.x);
        Assert.False(On(r, "Air"));
    }

    [Fact]
    public void Job43_G187PullingOutAimsWithinLimitsAndSquashes()
    {
        var r = Level("g187");
        var arm = Tr(r, "Arm");
        PointerHost.Press(Go(r, "Grip"));
        H.Frames();
        // Pressing the grip alone leaves the arm at its starting angle of 0.
        Assert.Equal(0, arm.localEulerAngles.z);
        PointerHost.Move(new Vector2(-384, -384));
        H.Seconds(0.4f);
        Near(135, arm.localEulerAngles.z);
        Near(1.1f, arm.localScale.y);
        // A larger move in the opposite direction still reads 135, so the angle stays at its limit
        // instead of following the pointer. The squash back to y-scale 1 only comes after release.
        PointerHost.Move(new Vector2(768, 768));
        H.Frames();
        Near(135, arm.localEulerAngles.z);
        PointerHost.Release(null);
        H.Seconds(0.4f);
        Near(1, arm.localScale.y);
    }

    [Fact]
    public void Job44_G191RotatesAndStretchesTowardThePointerThenResets()
    {
        var r = Level("g191");
        var arm = (RectTransform)Tr(r, "Arm");
        PointerHost.Press(Go(r, "Grip"));
        PointerHost.Move(new Vector2(384, 384));
        H.Frames();
        // 384 pixels each way is a (2, 2) offset at the 192 pixels per unit that the cursor test
        // also relies on. That gives the expected 45 degrees, and a width of 2.83, the length of
        // (2, 2).
        Near(45, arm.localEulerAngles.z);
        Near(2.83f, arm.rect.width);
        PointerHost.Move(new Vector2(-768, -768));
        H.Frames();
        // Moving back past the grip leaves angle 45 unchanged. This is the limit the test name
        // refers to.
        Near(45, arm.localEulerAngles.z);
        PointerHost.Release(null);
        // reset is called directly after release. It must put back both angle 0 and width 1.
        Go(r, "Grip").GetComponent<g191_drag>().reset();
        Assert.Equal((0f, 1f), (arm.localEulerAngles.z, arm.rect.width));
    }

    [Theory]
    [InlineData("肉,汉堡上", "Done")]
    [InlineData("汉堡上", "Lost")]
    public void Job45_G193CaughtStackIsJudgedAgainstTheTargetBurger(string caught, string marker)
    {
        var r = Level("g193");
        var food = r.GetComponent<g193_createFood>();
        // The target burger is shown under Start as one clone of each of the two names, in this
        // order.
        Assert.Equal(new[] { "肉(Clone)", "汉堡上(Clone)" }, Tr(r, "Start").Cast<Transform>().Select(t => t.name));
        food.create();
        H.Seconds(0.2f);
        Assert.True(Tr(r, "Fall").childCount >= 3);
        foreach (var n in caught.Split(','))
            food.getFood(UnityEngine.Object.Instantiate(Go(r, "Foods/" + n), Tr(r, "Fall")).transform);
        Assert.False(On(r, "Fall"));
        // Done or Lost appears after an awaited delay, so this polls with wall time. Exactly one
        // of the two must show, and the stack can no longer be dragged.
        Until(() => On(r, "Done") || On(r, "Lost"));
        Assert.True(On(r, marker));
        Assert.False(On(r, marker == "Done" ? "Lost" : "Done"));
        Assert.True(Go(r, "Stack").GetComponent<UIDragTriggerLocal>().bStopDrag);
    }

    [Fact]
    public void Job46_G208SpawnsFliesFromThePoolAtTheEdgesUntilStopped()
    {
        var r = Level("g208");
        H.Seconds(0.6f);
        var flys = Tr(r, "Flys").Cast<Transform>().ToList();
        // After 0.6 s, Flys holds the pre-placed Spare and one clone, and the pool still has one
        // spare.
        Assert.Equal(new[] { "Spare", "Fly(Clone)" }, flys.Select(t => t.name));
        Assert.Equal(1, Tr(r, "Pool").childCount);
        // Every fly sits on a side edge at x = ±400, with y within ±100.
        Assert.All(flys, f => { Assert.Equal(400, Math.Abs(f.localPosition.x)); Assert.InRange(f.localPosition.y, -100, 100); });
        r.GetComponent<g208_fly>().Stop();
        H.Seconds(1);
        // Stop halts spawning: a further second adds no third fly.
        Assert.Equal(2, Tr(r, "Flys").childCount);
    }

    [Fact]
    public void Job47_G20MazeMovesCellByCellResetsOnAWrongTargetAndWinsOnTheRightOne()
    {
        var r = Level("g20");
        var res = Results();
        var item = Tr(r, "0/Item");
        Run(r, "Right");
        H.Seconds(0.6f);
        // Each move reparents the item into the next cell, at local position zero. "Right" takes
        // it from cell 0 to cell 1.
        Assert.Equal(("1", Vector3.zero), (item.parent.name, item.localPosition));
        Run(r, "Up");
        H.Seconds(1.2f);
        // Up from cell 1 is a wrong target. It reports one failure and sends the item back to cell
        // 0.
        Assert.Equal(new[] { false }, res);
        Assert.Equal(("0", Vector3.zero), (item.parent.name, item.localPosition));
        Run(r, "Right");
        H.Seconds(0.6f);
        Run(r, "Right");
        H.Seconds(1.1f);
        Assert.Equal(("Home", Vector3.zero), (item.parent.name, item.localPosition));
        // Two Rights from cell 0 bring the item into Home, and the result list still holds only
        // the one earlier failure.
        Assert.Single(res);
    }

    [Fact]
    public void Job48_G23WandersInsideItsAreaUntilStopped()
    {
        Level(null);
        var m = new GameObject("Pie").AddComponent<g23_randomMove>();
        // Width 100 and height 50 give an area of ±50 by ±25 around the origin, and each of the
        // 120 frames is checked against it.
        m.width = 100; m.height = 50; m.speed = 0.005f;
        for (int i = 0; i < 120; i++)
        {
            H.Frames();
            var p = m.transform.localPosition;
            Assert.True(Math.Abs(p.x) <= 50 && Math.Abs(p.y) <= 25, p.ToString());
        }
        // A position still at zero would mean the object never moved.
        Assert.NotEqual(Vector3.zero, m.transform.localPosition);
        m.stopMove();
        var at = m.transform.localPosition;
        H.Seconds(0.5f);
        // After stopMove, half a second of frames leaves the position exactly where it was.
        Assert.Equal(at, m.transform.localPosition);
    }

    [Fact]
    public void Job49_G25ItemsAimAtTheTargetWithinTheirLimits()
    {
        var r = Level("g25");
        Run(r, "Aim");
        // One Aim run turns A to 45 degrees and B only to 30, which the name attributes to B's
        // limit.
        Near(45, Tr(r, "A").localEulerAngles.z);
        Near(30, Tr(r, "B").localEulerAngles.z);
    }

    [Fact]
    public void Job50_G43BirdClimbsMatchingBranchesAndFallsOnAWrongJump()
    {
        var r = Level("g43");
        var res = Results();
        // Jump count and jumping flag are static, so they are reset here, otherwise values from an
        // earlier test would carry over.
        g43_birdMoveAction.jumpCount = 0;
        g43_birdMoveAction.isJumping = false;
        var bird = Tr(r, "Bird");
        H.Frames();
        Run(r, "JR");
        H.Seconds(0.6f);
        // A right jump lands on a branch at (101.5, -340). A left jump followed by FallOrAdsorb
        // lands at (-98.5, -180) and counts as the second jump.
        Near(101.5f, -340, bird.localPosition);
        Run(r, "JL");
        H.Seconds(0.6f);
        r.GetComponent<g43_bird>().FallOrAdsorb();
        Near(-98.5f, -180, bird.localPosition);
        Assert.Equal(2, g43_birdMoveAction.jumpCount);
        Assert.Empty(res);
        Run(r, "JR");
        // The second right jump is wrong. Within 2.5 s the bird falls to y -282, the level fails
        // once, the jump state is cleared, and the bird is tappable again.
        H.Seconds(2.5f);
        Assert.Equal(new[] { false }, res);
        Near(-282, bird.localPosition.y);
        Assert.Equal((0, false, true), (g43_birdMoveAction.jumpCount, g43_birdMoveAction.isJumping, bird.GetComponent<Image>().raycastTarget));
    }

    [Fact]
    public void Job51_G80RotationsCompleteTheCheckOnlyWhenEveryPieceFits()
    {
        var r = Level("g80");
        H.Frames();
        // A starts at 270 degrees. After RA alone, Win still finds a piece that doesn't fit.
        Near(270, Tr(r, "A").localEulerAngles.z);
        Run(r, "RA");
        H.Seconds(0.6f);
        Run(r, "Win");
        Assert.False(On(r));
        Run(r, "RB");
        H.Seconds(0.6f);
        // RB turns B to 90. Only once both pieces are turned does the Win check pass.
        Near(90, Tr(r, "B").localEulerAngles.z);
        Run(r, "Win");
        Assert.True(On(r));
    }

    [Fact]
    public void Job52_G8SlidesByTheTargetAngleAndFadesByActiveShare()
    {
        var r = Level("g8");
        Run(r, "Slide");
        // With T where the prefab puts it, Slide moves Item to x 100. With T moved to (100, 50),
        // Slide leaves Item at x 0 and sets Img's alpha to 0.75.
        Near(100, Tr(r, "Item").localPosition.x);
        Tr(r, "T").localPosition = new Vector3(100, 50);
        Run(r, "Slide");
        Near(0, Tr(r, "Item").localPosition.x);
        Near(0.75f, Go(r, "Img").GetComponent<Image>().color.a);
    }

    [Fact]
    public void Job53_G90GridTakesFittingBlocksAndCountsTriggers()
    {
        var r = Level("g90");
        var grid = Go(r, "Win").GetComponent<g90_grid>();
        // Drop places an item by world position, asks the grid to take it, then runs one frame.
        void Drop(string n, float x) { Tr(r, n).position = new Vector3(x, 0.1f); grid.Adsorbent(Go(r, n).GetComponent<g90_Item>()); H.Frames(); }
        Drop("P", 0.1f);
        // P at x 0.1 fits and snaps to the origin. Q at x 1.1 doesn't fit and is left where it was
        // dropped.
        Assert.Equal(Vector3.zero, Tr(r, "P").position);
        Drop("Q", 1.1f);
        Assert.Equal(new Vector3(1.1f, 0.1f), Tr(r, "Q").position);
        Run(r, "Win");
        Assert.False(On(r));
        Drop("Q", 2.1f);
        // Q fits at x 2.1. The grid then records two cells each for P and Q.
        Assert.Equal(new[] { "P", "P", "Q", "Q" }, grid.posItem);
        int[] Counts() => Enumerable.Range(0, 4).Select(i => Go(r, "C" + i).GetComponent<g90_triggerCount>().Count).ToArray();
        Tr(r, "X").position = Vector3.zero;
        H.Frames();
        // X at the origin raises the first counter to 2, and Win fails while any counter is above
        // 1 in this case. Moving X away brings every count to 1, and Win passes.
        Assert.Equal(new[] { 2, 1, 1, 1 }, Counts());
        Run(r, "Win");
        Assert.False(On(r));
        Tr(r, "X").position = new Vector3(0, 3);
        H.Frames();
        Assert.Equal(new[] { 1, 1, 1, 1 }, Counts());
        Run(r, "Win");
        Assert.True(On(r));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Job54_WuShiZiRepeatingTheShownPosesWinsAndAWrongOneFails(bool right)
    {
        var r = Level("WuShiZi");
        var game = r.GetComponent<WuShiZiSetOrder>();
        // Starts a round and records each pose from when one of P/0 to P/4 becomes active after
        // none was, until In shows or 600 frames pass.
        List<int> Shown()
        {
            game.RandomPOS();
            var seq = new List<int>();
            int last = -1;
            for (int i = 0; i < 600 && !On(r, "In"); i++)
            {
                // This FirstOrDefault overload returns -1 when no pose is active, so the next
                // active pose counts as a new entry.
                var now = Enumerable.Range(0, 5).FirstOrDefault(k => On(r, "P/" + k), -1);
                if (now >= 0 && last < 0) seq.Add(now);
                last = now;
                H.Frames();
            }
            return seq;
        }
        var seq = Shown();
        Assert.Equal(3, seq.Count);
        Assert.Contains(4, seq);
        Assert.True(On(r, "Bar") && !On(r, "Go"));
        // For the wrong case the first pose is shifted by one, wrapping 4 to 0 through % 5. Only
        // that pose is played.
        if (!right) seq[0] = (seq[0] + 1) % 5;
        foreach (var n in seq) { game.WuShi(n); H.Seconds(0.8f); if (!right) break; }
        // The result appears only after the level's own leaveTime, so the test waits exactly that
        // long.
        H.Seconds(game.leaveTime);
        Assert.Equal((right, !right), (On(r, "Done"), On(r, "Lost")));
        // A new round checks its first pose against its own first slot: neither won nor lost yet.
        foreach (var p in new[] { "Done", "Lost", "In" }) Go(r, p).SetActive(false);
        game.WuShi(Shown()[0]);
        H.Seconds(0.8f);
        Assert.False(On(r, "Done") || On(r, "Lost"));
    }

    [Fact]
    public void Job55_HuaHuoChaiStrikesOnlyWhenEndFollowsStartInTime()
    {
        var r = Level("HuaHuoChai");
        var head = Tr(r, "Head");
        void To(float x) { head.position = new Vector3(x, 0); H.Frames(); }
        // Head moves 0 → 3 with 0.6 s between, then jumps to -5. Neither pairing strikes.
        To(0); H.Seconds(0.6f); To(3); To(-5);
        Assert.False(On(r));
        // 0 then 3 on the next frame strikes, so end must follow start quickly.
        To(0); To(3); H.Frames();
        Assert.True(On(r));
    }

    [Fact]
    public void Job56_Lv87RoadUnlinksTheWatermelonAndArmsTheCars()
    {
        var r = Level("Lv87");
        var road = r.GetComponent<Lv87_Road>();
        // After the unlink, moving the woman no longer moves the melon, which stays at (3, 0).
        road.UnlinkWatermelon();
        Tr(r, "Street/Woman").position = new Vector3(-5, 0);
        var melon = Tr(r, "Street/Melon");
        Assert.Equal(new Vector3(3, 0), melon.position);
        road.EnableBoxColliders();
        Assert.True(Go(r, "Car").GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void Job57_SelectedBtnQuizShowsWrongForABadChoiceAndPassesTheRightOne()
    {
        var r = Level("Quiz");
        var mgr = r.GetComponent<selectedBtnMgr>();
        var wrong = Go(r, "Wrong").GetComponent<Image>();
        H.Frames();
        // Both 7 and 1 are picked, and each shows its t child.
        foreach (var i in new[] { 7, 1 }) H.Click(r, "B/" + i);
        Assert.True(On(r, "B/7/t") && On(r, "B/1/t"));
        mgr.Answer2();
        // With 7 picked, Answer2 rejects the choice. Wrong fades in to full alpha by 0.5 s and out
        // again by 1.1 s, and Done stays off.
        H.Seconds(0.5f);
        Near(1, wrong.color.a);
        H.Seconds(0.6f);
        Near(0, wrong.color.a);
        Assert.False(On(r));
        // Answering with 1 passes. Afterwards 7 is no longer marked or selected.
        H.Click(r, "B/1");
        mgr.Answer2();
        H.Frames(2);
        Assert.True(On(r));
        Assert.False(On(r, "B/7/t"));
        Assert.False(mgr.seles[7].state);
    }

    [Fact]
    public void Job58_DragHelpersMoveWithinLimitsAndSwapOnDrop()
    {
        var r = Level("Drag");
        H.Frames();
        // W ends at (0.5, 3) after this drag, and Done shows.
        Drag(Go(r, "W"), 384, 192);
        Assert.Equal(new Vector3(0.5f, 3), Tr(r, "W").position);
        Assert.True(On(r));
        var l = Tr(r, "Panel/L");
        Drag(l.gameObject, 384, 0);
        // A drag right stops L at x 50, and the following drag left also leaves it at 50.
        Near(50, l.localPosition.x, 0.01f);
        Drag(l.gameObject, -384, 0);
        Near(50, l.localPosition.x, 0.01f);
        Drag(Go(r, "S"), -576, 0);
        // S ends at (-1, -3) after a 576-pixel drag left.
        Near(-1, -3, Tr(r, "S").position);
        Drag(Go(r, "A"), 768, 0);
        // Dropping A on B swaps them: A ends at (2, -6) and B at (-2, -6).
        Assert.Equal((new Vector3(2, -6), new Vector3(-2, -6)), (Tr(r, "A").position, Tr(r, "B").position));
    }

    [Fact]
    public void Job59_SwipeJudgesCompleteOnTheRightDirectionOnly()
    {
        var r = Level("Swipe");
        // Press, one frame, move by the offset, one frame, release, then two frames for the judge
        // to act.
        void Swipe(string p, float dx, float dy) { PointerHost.Press(Go(r, p)); H.Frames(); PointerHost.Move(new Vector2(dx, dy)); H.Frames(); PointerHost.Release(null); H.Frames(2); }
        Swipe("P", -300, 0);
        Swipe("J", 0, 300);
        // P is swiped left and J up first. Neither completes; they need right and down.
        Assert.False(On(r, "DoneP") || On(r, "DoneJ"));
        Swipe("P", 300, 0);
        Swipe("J", 0, -300);
        Assert.True(On(r, "DoneP") && On(r, "DoneJ"));
    }

    [Fact]
    public void Job60_TiltMobileMoveFollowsTheTiltUpToItsLimits()
    {
        Level(null);
        var m = new GameObject("Car").AddComponent<TiltMobileMove>();
        // The 0.1 tilt is below minAngle 0.2, so the car stays at x 0 for half a second.
        m.speed = 2; m.minX = -1; m.MaxX = 1; m.minAngle = 0.2f;
        try
        {
            Input.SetAcceleration(new Vector3(0.1f, 0, -1));
            H.Seconds(0.5f);
            Assert.Equal(0, m.transform.position.x);
            Input.SetAcceleration(new Vector3(0.5f, 0, -1));
            // Three seconds at tilt 0.5 would carry it past x 1, so it stops at MaxX. Tilt -0.5
            // for 0.5 s brings it back to about 0.5, which fits 2 × 0.5 = 1 unit per second.
            H.Seconds(3);
            Assert.InRange(m.transform.position.x, 1, 1.02f);
            Input.SetAcceleration(new Vector3(-0.5f, 0, -1));
            H.Seconds(0.5f);
            Near(0.5f, m.transform.position.x, 0.03f);
        }
        finally { Input.SetAcceleration(new Vector3(0, 0, -1)); }
    }

    [Fact]
    public void Job61_PressAndHoldImageCompletesAfterTheHoldTime()
    {
        var r = Level("Hold");
        H.Frames();
        PointerHost.Press(Go(r, "H"));
        // Releasing after 0.6 s and pressing again starts a new hold. 0.6 s into that hold, Done
        // is still off; after 1.1 s in total and a release, it shows.
        H.Seconds(0.6f);
        PointerHost.Release(null);
        PointerHost.Press(Go(r, "H"));
        H.Seconds(0.6f);
        Assert.False(On(r));
        H.Seconds(0.5f);
        PointerHost.Release(null);
        H.Frames(2);
        Assert.True(On(r));
    }

    [Fact]
    public void Job62_CollisionsRaiseTargetEventsDestroyAndClick()
    {
        var r = Level("Collide");
        void Put(string n, float x, float y) { Tr(r, n).position = new Vector3(x, y); H.Frames(); }
        Put("Ball", 0, 0);
        // Ball at the origin turns Hit on, and moving it away turns Hit off again.
        Assert.True(On(r, "Hit"));
        Put("Ball", 0, 5);
        Assert.False(On(r, "Hit"));
        Put("Rock", 0, 0);
        // Rock at the origin doesn't turn Hit on. Moved to x 10, it is destroyed after the frames.
        Assert.False(On(r, "Hit"));
        Put("Rock", 10, 0);
        H.Frames();
        Assert.True(r.transform.Find("Rock") == null);
        int clicks = 0;
        // The Floor collider's click stream must fire once for one Harness click.
        Go(r, "Floor").GetComponent<BoxCollider2D>().OnPointerClickAsObservable().Subscribe(_ => clicks++);
        H.Click(r, "Floor");
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void Job63_FollowShuffleRelativeMoveAndAlphaHitTest()
    {
        // stopAll is static, so it is cleared before the level spawns; otherwise followers would
        // not move.
        FollowMove.stopAll = false;
        var r = Level("Misc");
        var xs = new[] { 0f, 1, 2 };
        H.Seconds(1);
        // After a second, F holds 4 units from T. After setCanMove(false), the same distance
        // remains half a second later.
        Near(4, Vector3.Distance(Tr(r, "F").position, Tr(r, "T").position));
        Go(r, "F").GetComponent<FollowMove>().setCanMove(false);
        H.Seconds(0.5f);
        Near(4, Vector3.Distance(Tr(r, "F").position, Tr(r, "T").position));
        // A step longer than the distance lands on the target rather than past it.
        var f = Go(r, "F").GetComponent<FollowMove>();
        f.speed = 300; f.setCanMove(true);
        H.Seconds(0.1f);
        Near(0, Vector3.Distance(Tr(r, "F").position, Tr(r, "T").position));
        // R0, R1 and R2 end with their x values a permutation of 0, 1 and 2.
        Assert.Equal(xs, xs.Select(x => Tr(r, "R" + x).position.x).OrderBy(x => x));
        var m = Go(r, "M").GetComponent<RelativeMoveAniControl>();
        // A second DoAni straight after the first, and a third after 0.6 s, leave M at y 4.
        m.DoAni(); m.DoAni();
        H.Seconds(0.6f);
        m.DoAni();
        H.Seconds(0.6f);
        Near(4, Tr(r, "M").position.y);
        Assert.Equal(0.5f, Go(r, "Img").GetComponent<Image>().alphaHitTestMinimumThreshold);
    }
}
