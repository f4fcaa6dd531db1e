// Game flow and screens (jobs 1-16): the booted game in its own process on a data folder (a save written before where a later state is needed), the notice panel in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests
{
    /// <summary>
    /// Nine seconds gets past the boot: Job01 still finds the feed screen at 6.5 s and the first
    /// screen by 9 s.
    /// </summary>
    const string Boot = "wait 9\n";
    readonly string dir = Harness.NewDir();
    string SavePath => Path.Combine(dir, "save.json");

    // Runs the game on this test's data folder; `system` (System keys of the save) is written first, `settings` overrides the platform switches.
    string Run(string script, string system = null, string settings = null)
    {
        // `system` is a list of JSON members without braces, e.g. "KC":3. When it is null, an
        // earlier run's save is kept; Job14 and the restart test rely on that.
        if (system != null) File.WriteAllText(SavePath, "{\"System\":{" + system + "}}");
        // Carriage returns are dropped so that line splits and matches do not depend on the
        // platform's line endings.
        return Harness.RunGame(script, dir, settings).Replace("\r", "");
    }

    /// <summary>
    /// Null when the game has written no save.
    /// </summary>
    JToken Saved(string key) => File.Exists(SavePath) ? JObject.Parse(File.ReadAllText(SavePath))["System"][key] : null;
    /// <summary>
    /// Level states are 0 locked, 1 open and 2 cleared: Job03 shows [2,1,0] as Cleared, Open,
    /// Locked.
    /// </summary>
    int[] Levels => Saved("LevelData").ToObject<int[]>();
    /// <summary>
    /// A save without KC counts as no keys.
    /// </summary>
    int Keys => (int?)Saved("KC") ?? 0;

    // The answers of the `screen` commands, in order ([0] is what came before the first).
    static string[] Screens(string o) => o.Split("> MainThreadDispatcher");

    // The screen shows these lines one after another (indents ignored).
    static bool Has(string screen, params string[] lines) =>
        ("|" + string.Join("|", screen.Split('\n').Select(l => l.Trim())) + "|").Contains("|" + string.Join("|", lines) + "|");

    /// <summary>
    /// E.g. "12" needs LevelTitle, D1 [num1] and D2 [num2] as consecutive lines, and no D3 digit
    /// anywhere, so a title of 123 does not pass for 12.
    /// </summary>
    static bool Title(string screen, string digits) => Has(screen, new[] { "LevelTitle" }.Concat(digits.Select((c, i) => "D" + (i + 1) + " [num" + c + "]")).ToArray()) && !screen.Contains("D" + (digits.Length + 1) + " [num");

    [Fact]
    public void Job01_BootShowsLevelSelectOnFirstRunSevenSecondsAfterStart()
    {
        // At 6.5 s the feed screen is still up; by 9 s level select has replaced it.
        var s = Screens(Run("wait 6.5\nscreen\nwait 2.5\nscreen"));
        Assert.True(Has(s[1], "UiRoot", "FeedRect"));
        Assert.True(Has(s[2], "UiRoot", "LevelSelect(Clone)"));
        Assert.DoesNotContain("ParkUI(Clone)", s[2]);
    }

    // GAPS C.8: leaving the park (Play) resumes the current level, the next one when it is cleared.
    [Theory]
    [InlineData("[2,2,2,2,2,1]", "6")]
    [InlineData("[2,2,2,2,2,2]", "7")]
    public void Job01_BootEntersParkAfterFirstVisitAndPlayResumesCurrentLevel(string levels, string title)
    {
        // With levels 1-5 cleared and 6 open, Play resumes 6; with all six cleared it goes on to
        // 7. save_hangup_firstin false sends the boot to the park.
        var s = Screens(Run(Boot + "screen\nclick PlayButton\nwait 1\nscreen", "\"LevelData\":" + levels + ",\"save_hangup_firstin\":false"));
        Assert.True(Has(s[1], "UiRoot", "ParkUI(Clone)"));
        Assert.DoesNotContain("LevelSelect(Clone)", s[1]);
        Assert.True(Title(s[2], title));
    }

    [Fact]
    public void Job02_ScreenSwitchLoadsUiThenGameAssetsIntoTheMainScene()
    {
        var s = Screens(Run(Boot + "click Cell1\nwait 1\nscreen\nclick Return\nwait 1\nscreen"));
        Assert.True(Has(s[1], "GameRoot", "Level1(Clone)"));
        Assert.True(Has(s[1], "UiRoot", "InGame(Clone)"));
        Assert.True(s[1].IndexOf("InGame(Clone)") < s[1].IndexOf("Common(Clone)"));
        Assert.DoesNotContain("LevelSelect(Clone)", s[1]);
        Assert.True(Has(s[2], "GameRoot", "UiRoot", "LevelSelect(Clone)"));
        Assert.Contains("Common(Clone)", s[2]);
        Assert.DoesNotContain("InGame(Clone)", s[2]);
        // A preload that fails is skipped and the rest still load; a loaded asset is held for the next screen.
        Harness.Fresh();
        AssetsHandler.Initialize();
        // The subject is private and static. Firing it by reflection runs the preload without
        // switching scenes.
        var enter = (Subject<Unit>)typeof(GameManager).GetField("onEnterLoadingScene", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var wrong = new AssetReference("UI/Wrong");
        GameManager.PreloadingUiAssets = new List<AssetReference> { new AssetReference("UI/None"), wrong };
        enter.OnNext(Unit.Default);
        Harness.Frames(9);
        // UI/None fails, yet progress still reaches 1 and only Wrong is held.
        Assert.Equal((1f, "Wrong"), (AssetsHandler.LoadingProgress, AssetsHandler.LoadedUiAssets.Single().name));
        GameManager.PreloadingUiAssets = new List<AssetReference> { wrong };
        enter.OnNext(Unit.Default);
        // Preloading a held reference again adds no second copy.
        Assert.Single(AssetsHandler.LoadedUiAssets);
    }

    [Fact]
    public void Job03_LevelMapShowsMarksAndGatesLockedAndSpecialCells()
    {
        // Level 10 is open while 3-9 are locked. It is entered only through a reward ad, after
        // which SPLevelData records it.
        var s = Screens(Run(Boot + "screen\nclick Cell3\nwait 0.3\nscreen\nclick NoticeOK\nwait 0.3\nclick Cell10\nwait 1.5\nscreen",
            "\"LevelData\":[2,1,0,0,0,0,0,0,0,1,1,0]"));
        Assert.True(Has(s[1], "Cell1 [cell]", "Number \"1\"", "Cleared", "Cell2 [cell]", "Number \"2\"", "Open", "Cell3 [cell]", "Number \"3\"", "Locked"));
        Assert.True(Has(s[1], "Number \"5\"", "Locked", "Element"));
        Assert.True(Has(s[1], "Number \"10\"", "Open"));
        Assert.Contains("Message \"关卡还没有解锁哦～\"", s[2]);
        Assert.Contains("reward ad special shown", s[2]);
        Assert.True(Title(s[3], "10"));
        Assert.Equal(new[] { true }, Saved("SPLevelData").ToObject<bool[]>());
    }

    [Fact]
    public void Job04_ClearingLevelShowsMarkersThenUnlocksAndSaves()
    {
        // Grape is the wrong pick and Watermelon the right one. The result text appears only about
        // a second after the correct marker.
        var o = Run(Boot + "click Cell1\nwait 1\nclick Grape\nwait 0.2\nscreen\nclick Watermelon\nwait 0.2\nscreen\nwait 1.2\nscreen");
        var s = Screens(o);
        Assert.True(Has(s[1], "Result", "Wrong(Clone) [wrong]"));
        Assert.Contains("Correct(Clone) [correct]", s[2]);
        Assert.DoesNotContain("答对了！", s[2]);
        Assert.Contains("Result \"答对了！\"", s[3]);
        // Clearing level 1 marks it 2 and opens level 2; __tc__ counts the clear.
        Assert.Equal(new[] { 2, 1, 0 }, Levels.Take(3));
        Assert.Equal(1, (int)Saved("__tc__"));
        // Level 1 is reported as 000, with a time bucket of 0-10.
        Assert.Contains("[TalkingData] 完成关卡 {关卡=000, 用时=0-10}", o);
    }

    [Theory]
    [InlineData("Yes", "10")]
    [InlineData("No", "11")]
    public void Job05_NextLevelAndSpecialLevelNotice(string answer, string title)
    {
        // Starting with level 8 open: Continue plays 8, Next plays 9, and clearing 9 brings the
        // notice for special level 10. Yes watches the ad and plays 10; No skips to 11.
        var s = Screens(Run(Boot + "click Continue\nwait 1\nclick Watermelon\nwait 2\nclick Next\nwait 1\nscreen\nclick One\nclick Two\nclick Three\nwait 2\nclick Next\nwait 0.5\nscreen\nclick " + answer + "\nwait 1.5\nscreen",
            "\"LevelData\":[2,2,2,2,2,2,2,1]"));
        Assert.True(Title(s[1], "9"));
        Assert.True(Has(s[2], "SPNotice", "SPText \"下一关是特殊关卡，看视频解锁？\""));
        Assert.True(Title(s[3], title));
        // Levels 10 and 11 are both opened either way; only Yes records the special level.
        Assert.Equal(new[] { 2, 2, 1, 1 }, Levels.Skip(7).Take(4));
        // Saved gives null for a missing key, hence the ?. for the No case.
        Assert.Equal(answer == "Yes" ? new[] { true } : null, Saved("SPLevelData")?.ToObject<bool[]>());
    }

    [Theory]
    [InlineData(null, null)]
    [InlineData("{\"incentive_ad_2\":false}", "暂未开放～")]
    [InlineData("{\"rewardAd\":false}", "暂无广告，请稍后重试～")]
    public void Job06_SkipLevelByRewardedAd(string settings, string notice)
    {
        // Each setting turns off one platform switch: incentive_ad_2 gives the not-open notice,
        // rewardAd the no-ad notice.
        var s = Screens(Run(Boot + "click Cell1\nwait 1\nclick Skip\nwait 1.5\nscreen", null, settings));
        Assert.Equal(notice == null, Title(s[1], "2"));
        if (notice != null) Assert.Contains("Message \"" + notice + "\"", s[1]);
        // A skip leaves level 1 open, not cleared, and opens level 2 only when the ad played.
        Assert.Equal(new[] { 1, notice == null ? 1 : 0 }, Levels.Take(2));
    }

    [Fact]
    public void Job07_InLevelButtons()
    {
        // KC 3 shows as X3. Box reveals the key and Reset closes the lid again. Head and AddKey
        // open the ranking and shop panels on the same screen.
        var s = Screens(Run(Boot + "click Cell2\nwait 1\nscreen\nclick Box\nwait 0.5\nscreen\nclick Reset\nwait 0.5\nclick Head\nwait 0.3\nclick AddKey\nwait 0.3\nscreen\nclick Return\nwait 1.5\nscreen",
            "\"LevelData\":[2,2,2,2,2,1],\"KC\":3"));
        Assert.Contains("Keys \"X3\"", s[1]);
        Assert.Matches("Title \"\\S+\"", s[1]);
        Assert.Contains("IQ [iq_bar] fill=", s[1]);
        Assert.True(Has(s[1], "Box [box]", "Lid [lid]"));
        Assert.True(Has(s[2], "Box [box]", "Key [key]"));
        Assert.True(Has(s[3], "Box [box]", "Lid [lid]"));
        Assert.True(Has(s[3], "Ranking") && s[3].Contains("RankIQ \"IQ:"));
        Assert.True(Has(s[3], "ShopVideo", "Video \"看视频得1把钥匙\""));
        // Return plays an interstitial before going back to the park.
        Assert.Contains("interstitial ad back", s[3]);
        Assert.True(Has(s[4], "UiRoot", "ParkUI(Clone)"));
    }

    [Fact]
    public void Job08_LevelTitleDigitsAndDescription()
    {
        // With all 12 levels open, Continue goes to the last one, giving a two-digit title.
        var s = Screens(Run(Boot + "click Continue\nwait 1\nscreen", "\"LevelData\":[1,1,1,1,1,1,1,1,1,1,1,1]"));
        Assert.True(Title(s[1], "12"));
        Assert.Contains("Question \"从小到大点击数字\"", s[1]);
    }

    [Fact]
    public void Job09_ContinueOnFirstOpenAndRestartFromFinishPanel()
    {
        // Continue shows on the first screen of a run. After Restart the level is fresh with no
        // result text, and Return goes to level select without the start panel.
        var s = Screens(Run(Boot + "screen\nclick Continue\nwait 1\nscreen\nclick One\nclick Two\nclick Three\nwait 2\nclick Restart\nwait 1\nscreen\nclick Return\nwait 1\nscreen",
            "\"LevelData\":[2,2,1]"));
        Assert.True(Has(s[1], "StartPanel", "Continue \"继续游戏\""));
        Assert.True(Title(s[2], "3") && s[2].Contains("Level3(Clone)"));
        Assert.True(Title(s[3], "3") && !s[3].Contains("答对了"));
        Assert.Contains("LevelSelect(Clone)", s[4]);
        Assert.DoesNotContain("StartPanel", s[4]);
    }

    [Fact]
    public void Job10_TipPanelSpendsKeyOrWatchesFreeAd()
    {
        // With one key, the first Tip spends it (X0). The second, with none left, plays a free ad
        // and still shows the tip.
        var s = Screens(Run(Boot + "click Cell1\nwait 1\nclick Tip\nwait 0.3\nscreen\nclick CloseTip\nwait 0.3\nscreen\nclick Tip\nwait 1\nscreen", "\"KC\":1"));
        Assert.True(Has(s[1], "TipPanel", "TipText \"西瓜最大。\""));
        Assert.Contains("Keys \"X0\"", s[1]);
        Assert.DoesNotContain("TipPanel", s[2]);
        Assert.Contains("reward ad free shown", s[2]);
        Assert.True(Has(s[3], "TipPanel", "TipText \"西瓜最大。\""));
        Assert.Equal(0, Keys);
    }

    [Fact]
    public void Job11_FinishPanelTreasureChestAndVideoKey()
    {
        var taps = string.Concat(Enumerable.Repeat("click ChestButton\n", 101));
        // With __tc__ at 7, this clear brings the chest. Taking it leaves 3 keys and resets the
        // counter to 0.
        var s = Screens(Run(Boot + "click Cell1\nwait 1\nclick Watermelon\nwait 2.5\nscreen\n" + taps + "wait 15\nscreen\nwait 1.2\nclick ChestButton\nwait 1\nscreen\nclick VideoTip\nwait 1",
            "\"__tc__\":7"));
        Assert.True(Has(s[1], "Chest", "Closed [chest_closed]"));
        Assert.True(Has(s[2], "ChestKeys \"x2\"", "VideoIcon [video]"));
        Assert.Contains("reward ad gift shown", s[2]);
        Assert.DoesNotContain("Chest", s[3]);
        Assert.Contains("reward ad end shown", s[3]);
        Assert.Equal(3, Keys);
        Assert.Equal(0, (int)Saved("__tc__"));
    }

    [Fact]
    public void Job12_KeysFromVideoAndUnpaidShop()
    {
        // The Shop path is given in full to pick the node under ShopVideo. Pack1 only opens the
        // pay page; no key is added without payment.
        var s = Screens(Run(Boot + "click Cell1\nwait 1\nclick AddKey\nwait 0.3\nclick Video\nwait 1\nscreen\nclick KeyOK\nclick AddKey\nwait 0.3\nclick Main/UiRoot/InGame(Clone)/ShopVideo/Shop\nwait 0.3\nscreen\nclick Pack1\nwait 1"));
        Assert.True(Has(s[1], "KeyCount \"X 1\"", "KeyOK \"好的\""));
        Assert.Contains("Keys \"X1\"", s[1]);
        Assert.True(Has(s[2], "Shop", "ShopKeys \"X 1\"", "Pack1 \"5把钥匙\""));
        Assert.Contains("pay page: product 1", s[2]);
        Assert.DoesNotContain("购买成功", s[2]);
        Assert.Equal(1, Keys);
        // The doubled park gift shows X 2, taking KC 1 to 3.
        s = Screens(Run(Boot + "click KeyGiftButton\nwait 0.5\nscreen\nclick DoubleKeyButton\nwait 1\nscreen", "\"LevelData\":[2,2,2,2,2,2],\"save_hangup_firstin\":false,\"KC\":1"));
        Assert.True(Has(s[1], "GetKeyButton [btn_get]", "DoubleKeyButton [btn_double]"));
        Assert.Contains("reward ad two shown", s[1]);
        Assert.True(Has(s[2], "KeySuccess [panel_key_ok]", "KeyCount \"X 2\""));
        Assert.Equal(3, Keys);
    }

    [Fact]
    public void Job13_EvaluatePanelGivesKeyOnReturnFromMarket()
    {
        // Rate opens the store page before the first screen (hence s[0]), and its label is gone
        // when the panel shows. Clearing level 2 brings the evaluate panel; coming back from the
        // market gives 1 key.
        var s = Screens(Run(Boot + "click Settings\nclick Rate\nwait 0.5\nscreen\nclick CloseSettings\nclick Cell2\nwait 1\nclick Box\nwait 0.5\nclick Key\nwait 0.5\nscreen\nclick GoRate\nwait 0.5\nclick CloseEvaluate\nwait 2",
            "\"LevelData\":[2,1]"));
        Assert.Contains("store page", s[0]);
        Assert.True(Has(s[1], "SettingsPanel") && !s[1].Contains("RateLabel"));
        Assert.True(Has(s[2], "Evaluate", "EvaluateText \"给我们好评，送1把钥匙\""));
        Assert.Equal(1, Keys);
        Assert.Equal(2, Levels[1]);
    }

    [Fact]
    public void Job14_DailySignInOncePerDayFirstFreeThenByAd()
    {
        // A fresh data folder opens sign-in on boot. The first sign-in is free, gives day 1's
        // single key, and sets su_c to 1.
        var s = Screens(Run(Boot + "screen\nclick FreeSignIn\nwait 0.5\nscreen"));
        Assert.True(Has(s[1], "SignInPanel", "SignInTitle \"每日签到：1,2,2,2,2,2,3 把钥匙\"", "Days", "FreeSignIn \"免费签到\""));
        Assert.True(Has(s[2], "Days", "Day1 [signed]"));
        Assert.Matches("Remain \"\\d\\d:\\d\\d:\\d\\d\"", s[2]);
        Assert.DoesNotContain("免费签到", s[2]);
        Assert.Equal((1, 1), (Keys, (int)Saved("su_c")));
        // A second boot on the same day shows no sign-in panel.
        Assert.DoesNotContain("SignInPanel", Screens(Run(Boot + "screen"))[1]);
        var save = JObject.Parse(File.ReadAllText(SavePath));
        // Moving the last sign-in back a day allows one more. This one is by video and gives day
        // 2's 2 keys: 1 + 2 = 3.
        save["System"]["su_d"] = DateTime.Now.AddDays(-1);
        File.WriteAllText(SavePath, save.ToString());
        s = Screens(Run(Boot + "screen\nclick VideoSignIn\nwait 1"));
        Assert.True(Has(s[1], "Day1 [signed]", "VideoSignIn \"看视频签到\""));
        Assert.Contains("reward ad signup shown", s[1]);
        Assert.Equal((3, 2), (Keys, (int)Saved("su_c")));
        // The countdown runs out with the panel open (a zone whose midnight comes two minutes after start): sign-in opens.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), off = ((86310 - now % 86400 + 86400) % 86400 / 60 * 60 + 43200) % 86400 - 43200;
        // now % 86400 is seconds since UTC midnight. The offset puts local time at 23:58:30,
        // rounded down to a whole minute, and is mapped into -12..+12 hours. E.g. at 01:00:00 UTC:
        // 86310 - 3600 = 82710, rounded to 82680, mapped to -3720, so local time is 23:58:00.
        File.WriteAllBytes(Path.Combine(dir, "tz"), "TZif"u8.ToArray().Concat(new byte[35]).Concat(new byte[] { 1, 0, 0, 0, 4, (byte)(off >> 24), (byte)(off >> 16), (byte)(off >> 8), (byte)off, 0, 0, 65, 65, 65, 0 }).ToArray());
        // TZ points the game process at this zone file, so its local clock uses that offset.
        Environment.SetEnvironmentVariable("TZ", Path.Combine(dir, "tz"));
        // The save marks day 1 signed on the local date, at midnight. Local midnight is 90-149 s
        // away, and 9 s of boot plus 150 s passes it. TZ is cleared afterwards so later games keep
        // the machine's zone.
        try { s = Screens(Run(Boot + "click SignIn\nwait 150\nscreen", "\"su_c\":1,\"su_d\":\"" + DateTimeOffset.FromUnixTimeSeconds(now + off).ToString("yyyy-MM-dd") + "T00:00:00\"")); }
        finally { Environment.SetEnvironmentVariable("TZ", null); }
        Assert.True(Has(s[1], "Day1 [signed]", "VideoSignIn \"看视频签到\""));
    }

    [Fact]
    public void Job15_NoticePanelShowsTextAndConfirmRunsItsAction()
    {
        Harness.Fresh();
        var ui = Harness.Spawn("UI/Common");
        Harness.Frames(2);
        bool done = false;
        MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "notice", ComfirmAction = () => done = true });
        Harness.Frames();
        Assert.True(Harness.Find(ui, "Notice").activeSelf);
        Assert.Equal("notice", Harness.Find(ui, "Notice/Message").GetComponent<Text>().text);
        Harness.Click(ui, "Notice/NoticeOK");
        // The confirm action waits for the 0.3 s close, not for the tap.
        Assert.False(done);
        Harness.Seconds(0.3f);
        Assert.False(Harness.Find(ui, "Notice").activeSelf);
        Assert.True(done);
        // A second tap while it closes is not kept: the next message stays until tapped.
        MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "again" });
        Harness.Frames();
        Harness.Click(ui, "Notice/NoticeOK");
        Harness.Click(ui, "Notice/NoticeOK");
        Harness.Seconds(0.3f);
        MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "last", ComfirmAction = () => done = false });
        Harness.Seconds(0.3f);
        // done stays true only if the extra tap did not also confirm "last".
        Assert.True(Harness.Find(ui, "Notice").activeSelf && done);
    }

    [Fact]
    public void Job16_SettingsPanelTogglesAreSaved()
    {
        var o = Run(Boot + "click Settings\nclick Music\nclick Music\nclick Effects\nclick Vibrate\nwait 0.5\nscreen\nclick CloseSettings\nwait 0.5");
        Assert.True(Has(Screens(o)[1], "Music \"音乐\"", "Effects \"音效\"", "Off [off]", "Vibrate \"振动\"", "Off [off]"));
        // Substring throws if the Vibrate click never shows in the output. No vibrate 20 follows
        // that tap, since it turns vibration off.
        Assert.DoesNotContain("vibrate 20", o.Substring(o.IndexOf("SettingsPanel/Vibrate")));
        // Music, tapped twice, is back on at 0.8; Effects is off at 0.
        Assert.Equal((0.8f, 0f, true), ((float)Saved("BackgroundMusicVolumeTitle"), (float)Saved("EffectSoundVolumeTitle"), (bool)Saved("VibrateClose")));
    }

    // Progress is kept after quitting and starting again on the same data folder.
    [Fact]
    public void Start_ProgressKeptAfterQuitAndRestart()
    {
        // The first run signs in for its key and clears level 1; the second starts on the same
        // save.
        Run(Boot + "click FreeSignIn\nclick Cell1\nwait 1\nclick Watermelon\nwait 2");
        var s = Screens(Run(Boot + "screen\nclick Continue\nwait 1\nscreen"));
        Assert.True(Has(s[1], "Number \"1\"", "Cleared", "Cell2 [cell]", "Number \"2\"", "Open"));
        Assert.True(Title(s[2], "2"));
        Assert.Contains("Keys \"X1\"", s[2]);
    }
}
