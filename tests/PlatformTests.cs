// Platform jobs (JOBS.md 17-21, 81-91): sound, vibrate, texts, dispatcher, translate helper, SDK, ads, pay, codes, analytics, iOS ads.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using FensaRex;
using GDT.IOS;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlatformTests : IDisposable
{
    readonly TextWriter stderr = Console.Error;
    readonly StringWriter log = new StringWriter();
    string Log => log.ToString();
    static readonly Type Dispatcher = typeof(GameManager).Assembly.GetType("UnityDispatcher");

    // A fresh scene, the log captured, and the game's dispatcher made by its start-up method, as a booted game has it.
    void Start()
    {
        Harness.Fresh();
        Console.SetError(TextWriter.Synchronized(log));
        Dispatcher.GetMethod("CheckInstance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }

    public void Dispose() => Console.SetError(stderr);

    // Frames until done, letting the platform's threads answer in between (they answer in wall-clock time).
    static void Until(Func<bool> done, int ms = 10000)
    {
        for (var sw = Stopwatch.StartNew(); !done() && sw.ElapsedMilliseconds < ms;)
        {
            SpinWait.SpinUntil(() => Android.Java.Idle, 1000);
            Harness.Frames();
            Thread.Sleep(1);
        }
    }

    int Count(string s) => Regex.Matches(Log, Regex.Escape(s)).Count;

    static List<string> Notices()
    {
        var l = new List<string>();
        MessageBroker.Default.Receive<ShowNoticeMessage>().Subscribe(m => l.Add(m.Message));
        return l;
    }

    // One of the stand-in servers (stubs/KeyServer, stubs/TranslateServer) on a free port, until disposed.
    sealed class Server : IDisposable
    {
        readonly Process p;
        public readonly int Port;
        bool gone;
        public Server(string name)
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            p = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { Path.Combine(AppContext.BaseDirectory, name + ".dll"), "--port", Port.ToString() }, RedirectStandardOutput = true });
            Assert.Contains("127.0.0.1:" + Port, p.StandardOutput.ReadLine());
            _ = p.StandardOutput.ReadToEndAsync();
        }
        public void Dispose() { if (gone) return; gone = true; p.Kill(); p.WaitForExit(); p.Dispose(); }
    }

    [Fact]
    public void Job17_SoundManagerStartsMusicAfterDelayAndPlaysButtonClicks()
    {
        Start();
        SoundManager.Instance = null;
        SaveHandler.SetSystemData("BackgroundMusicVolumeTitle", 0.5f);
        SaveHandler.SetSystemData("EffectSoundVolumeTitle", 0.7f);
        var root = Harness.Spawn("Test/Platform/Sound");
        var copy = Harness.Spawn("Test/Platform/Sound");
        Harness.Frames(2);
        var sm = SoundManager.Instance;
        Assert.Same(root.GetComponent<SoundManager>(), sm);
        Assert.True(copy == null);
        Assert.False(sm.BackgroundMusic.isPlaying);
        Harness.Seconds(1);
        Assert.True(sm.BackgroundMusic.isPlaying);
        Assert.Equal("bgm", sm.BackgroundMusic.clip.name);
        Assert.Equal(0.5f, sm.BackgroundMusicVolume);
        Harness.Find(root, "Btn").SetActive(true);
        Harness.Click(root, "Btn");
        var fx = root.GetComponents<AudioSource>().Single(a => a != sm.BackgroundMusic);
        Assert.True(fx.isPlaying);
        Assert.Equal("click", fx.clip.name);
        Assert.Equal(0.7f, fx.volume);
        sm.Mute();
        sm.BackgroundMusicVolume = 0.9f;
        sm.Undo();
        Assert.Equal(0f, sm.BackgroundMusicVolume);
        Assert.Equal(0f, fx.volume);
        sm.Mute();
        Assert.Equal(1f, SaveHandler.GetSystemData("EffectSoundVolumeTitle", 0f));
    }

    [Fact]
    public void Job18_NewTouchVibratesOnceUnlessVibrateIsClosed()
    {
        Start();
        VibrateController.IsVibrateClose = false;
        new GameObject("Vibrate").AddComponent<VibrateController>();
        Harness.Frames(2);
        foreach (bool closed in new[] { false, true })
        {
            VibrateController.IsVibrateClose = closed;
            Input.SetTouches(new Touch { phase = TouchPhase.Began });
            Harness.Frames(3);
            Input.SetTouches();
            Harness.Frames(2);
        }
        VibrateController.IsVibrateClose = false;
        Assert.Equal(1, Count("[Android] vibrate 20 ms"));
    }

    [Fact]
    public void Job19_MultiLanguageTextsAreAppliedAndReappliedOnLanguageChange()
    {
        Start();
        var root = Harness.Spawn("Test/Platform/Texts");
        var text = Harness.Find(root, "Text").GetComponent<Text>();
        var tmp = Harness.Find(root, "Tmp").GetComponent<TMPro.TMP_Text>();
        Assert.Equal(GameLanguageManager.SupportedLanguage.Chinese, GameLanguageManager.CurrentLanguage);
        Assert.Equal("你好", text.text);
        Assert.Equal("再见", tmp.text);
        text.text = tmp.text = "";
        GameLanguageManager.OnLanguageChange.OnNext(Unit.Default);
        Assert.Equal("你好", text.text);
        Assert.Equal("再见", tmp.text);
    }

    [Fact]
    public void Job20_DispatcherRunsPlatformAnswersOnTheMainThreadAndPassesFocus()
    {
        Start();
        int thread = -1;
        Action<string> failed = _ => thread = Environment.CurrentManagedThreadId;
        FensaRexController.OnCheckPaymentFail += failed;
        FensaRexController.CheckPayment();
        Assert.True(SpinWait.SpinUntil(() => Android.Java.Idle, 5000));
        Assert.Equal(-1, thread);
        Harness.Frames();
        FensaRexController.OnCheckPaymentFail -= failed;
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        // Its one game subscriber (AttendanceController) needs the booted game's clock, so the stream is read directly.
        var focus = new List<bool>();
        using (((IObservable<bool>)Dispatcher.GetProperty("OnAppFocusChange").GetValue(null)).Subscribe(focus.Add))
        {
            EngineHost.Focus(false);
            EngineHost.Focus(true);
        }
        Assert.Equal(new[] { false, true }, focus);
    }

    [Fact]
    public void Job21_TranslateHelperGetsTokenAndTranslationFromTheService()
    {
        using var server = new Server("TranslateServer");
        void PointAt(int port) => Environment.SetEnvironmentVariable("WWW_HOSTS", "translate.google.cn=127.0.0.1:" + port);
        PointAt(server.Port);
        try
        {
            Start();
            var tu = new GameObject("Translate").AddComponent<TranslateUtility>();
            string Translate()
            {
                string result = null;
                tu.TranslateAsObservable("你好朋友", "zh-CN", "en").Subscribe(r => result = r);
                Until(() => result != null);
                return result;
            }
            Until(() => Log.Contains("bonjour mon ami"));
            Assert.Matches(@"\[log\] tkk=\d+\.\d+\n", Log.Replace("\r", ""));
            Assert.Equal("hello friend", Translate());
            Assert.DoesNotContain("[exception]", Log);
            Assert.DoesNotContain("[error]", Log);
            // With the token page out of reach at start the token key stays empty; a later translation still goes out.
            PointAt(1);
            tu = new GameObject("Translate").AddComponent<TranslateUtility>();
            Until(() => Log.Replace("\r", "").Contains("tkk=\n"));
            PointAt(server.Port);
            Assert.Equal("hello friend", Translate());
            // A translation that gets no answer reaches the caller as an error.
            PointAt(1);
            Exception error = null;
            tu.TranslateAsObservable("你好朋友", "zh-CN", "en").DoOnError(e => error = e).Subscribe(_ => { });
            Until(() => error != null);
            Assert.NotNull(error);
        }
        finally { Environment.SetEnvironmentVariable("WWW_HOSTS", null); }
    }

    [Fact]
    public void Job81_SdkInitReportsSuccessAddsLifecycleFragmentThenLogsIn()
    {
        Start();
        string init = null, ad = null;
        Action<string> a = m => init = m, b = m => ad = m;
        FensaRexController.OnInitSuccess += a;
        VellenixAdSdkController.OnInitSuccess += b;
        FensaRexController.Init();
        Until(() => init != null && ad != null);
        FensaRexController.OnInitSuccess -= a;
        VellenixAdSdkController.OnInitSuccess -= b;
        Assert.NotNull(init);
        Assert.NotNull(ad);
        int i = Log.IndexOf("[Android] platform init"), f = Log.IndexOf("fragment added: SDKLifeCycle"), l = Log.IndexOf("[Android] platform login");
        Assert.True(i >= 0 && f > i && l > f, Log);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void Job82_PrivacyDialogAtBootKefuByItsSwitchAndProtocolPagesInSettings(bool kefu)
    {
        var o = Harness.RunGame("wait 9\nscreen\nclick Settings\nclick Agreement\nclick Privacy\nclick AgreePrivacy\nwait 0.5", null,
            "{\"kefu\":" + (kefu ? "true" : "false") + "}");
        Assert.Single(Regex.Matches(o, "privacy policy dialog: http"));
        Assert.Equal(kefu, o.Contains("Service \"客服\""));
        foreach (var line in new[] { "user agreement page: http", "privacy policy page: http", "privacy policy agreed: True" })
            Assert.Contains(line, o);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void Job83_EntriesFollowTheirSwitches(bool on)
    {
        Start();
        foreach (var k in new[] { "kefu", "showMarket", "pay_estimate", "more" }) Android.Settings.Set(k, on);
        try
        {
            var root = Harness.Spawn("Test/Platform/Switches");
            Harness.Frames(3);
            Assert.Equal(on, Harness.Find(root, "About/Us").activeSelf);
            Assert.Equal(on, Harness.Find(root, "Eva/Rate").activeSelf);
            Assert.Equal(!on, Harness.Find(root, "Store/Shop").activeSelf);
            Assert.Equal(!on, Harness.Find(root, "Store/Pack").activeSelf);
            Assert.Equal(on, Harness.Find(root, "More").activeSelf);
            if (on) Harness.Click(root, "More");
            Assert.Equal(on ? 1 : 0, Count("more games page"));
        }
        finally { Android.Settings.Reset(); }
    }

    [Fact]
    public void Job84_BackKeyShowsExitDialogAndQuits()
    {
        Start();
        new GameObject("Quit").AddComponent<QuitThisGame>();
        Harness.Frames(2);
        Assert.DoesNotContain("Application.Quit", Log);
        Input.PressKey(KeyCode.Escape);
        Harness.Frames(3);
        Assert.Contains("exit dialog", Log);
        Assert.True(EngineHost.Quit);
    }

    [Fact]
    public void Job85_RewardedAdDeliversTheLatestRewardOnceAndNoneWithoutAd()
    {
        Start();
        FensaRexController.Init();
        Until(() => Log.Contains("platform login"));
        int first = 0, second = 0;
        try
        {
            LorroFenEventMgr.InvokeAdRewardEvent(() => first++);
            LorroFenEventMgr.InvokeAdRewardEvent(() => second++);
            VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.skip);
            Until(() => second > 0);
            Harness.Frames(5);
            Assert.Equal((0, 1), (first, second));
            Assert.Contains("[TalkingData] 展示激励视频 {广告源=skip", Log);
            Android.Settings.Set("rewardAd", false);
            Assert.False(VellenixAdSdkController.HasRewardAd("skip"));
            VellenixAdSdkController.ShowRewardAd("skip");
            Until(() => false, 300);
            Assert.Equal(1, second);
            Assert.Equal(1, Count("展示激励视频"));
        }
        finally { Android.Settings.Reset(); LorroFenEventMgr.InvokeAdRewardEvent(null); }
    }

    [Fact]
    public void Job86_InterstitialNativeAndBannerCallsReachTheSdk()
    {
        Start();
        VellenixAdSdkController.ShowInterstitialAd(VellenixAdSdkController.AdEvent.back);
        VellenixAdSdkController.ShowInterstitialVideoAd(VellenixAdSdkController.AdEvent.nextlevel);
        VellenixAdSdkController.ShowNativeAd(VellenixAdSdkController.AdEvent.main, null);
        VellenixAdSdkController.HideNativeAd();
        VellenixAdSdkController.ShowBanner(VellenixAdSdkController.AdEvent.main);
        VellenixAdSdkController.HideBannerAd();
        foreach (var line in new[] { "interstitial ad back", "[TalkingData] 展示插屏 {广告源=back, 用户ID=", "interstitial video ad nextlevel",
            "[TalkingData] 展示插屏视频 {广告源=nextlevel", "native ad main at 0,-1152 size 1080x480", "[TalkingData] 展示原生广告 {广告源=main",
            "native ad hidden", "banner ad main position 0", "close ad BANNER" })
            Assert.Contains(line, Log);
    }

    [Fact]
    public void Job87_UnpaidOrderGivesNothingPaidOrderAndLostOrderGiveKeys()
    {
        Start();
        FensaRexController.Init();
        Until(() => Log.Contains("platform login"));
        var notices = Notices();
        int keys = GameManager.KeyCount;
        IAPController.Buy(1, "5 keys", "pack 1");
        Until(() => false, 300);
        Assert.Equal(keys, GameManager.KeyCount);
        Assert.Contains("pay page: product 1", Log);
        Android.Billing.PayAnswersPaid = true;
        try
        {
            IAPController.Buy(2, "10 keys", "pack 2");
            Until(() => GameManager.KeyCount != keys);
        }
        finally { Android.Billing.PayAnswersPaid = false; }
        Assert.Equal(keys + 10, GameManager.KeyCount);
        Assert.Contains("order delivered: ORDER", Log);
        Android.Billing.LostOrders.Enqueue("3");
        new GameObject("CheckPay").AddComponent<LorrofenCheckPay>();
        Until(() => GameManager.KeyCount != keys + 10);
        Assert.Equal(keys + 13, GameManager.KeyCount);
        Assert.Equal(new[] { "购买成功！", "购买成功！" }, notices);
    }

    [Fact]
    public void Job88_RateButtonOpensStoreAndHidesThePanelOnReturn()
    {
        Start();
        var root = Harness.Spawn("Test/Platform/Evaluate");
        Harness.Frames();
        Harness.Click(root, "Go");
        Assert.Contains("[Android] store page", Log);
        Until(() => !root.activeSelf);
        Assert.False(root.activeSelf);
    }

    [Fact]
    public void Job89_RedeemCodeAgainstTheKeyServer()
    {
        Start();
        var notices = Notices();
        var root = Harness.Spawn("Test/Platform/Redeem");
        var field = Harness.Find(root, "Code").GetComponent<InputField>();
        int keys = GameManager.KeyCount;
        string Redeem(string code)
        {
            int n = notices.Count;
            field.text = code;
            Harness.Click(root, "Ok");
            Until(() => notices.Count > n && notices.Last() != "购买成功！");
            return notices.Last();
        }
        Assert.Equal("兑换码不能为空！", Redeem(""));
        var server = new Server("KeyServer");
        Environment.SetEnvironmentVariable("KEY_SERVER", "127.0.0.1:" + server.Port);
        try
        {
            Assert.Equal("此兑换码不存在！", Redeem("NO-SUCH-CODE"));
            Assert.Equal("兑换成功！", Redeem("gift-b2-0001"));
            Assert.Equal(keys + 10, GameManager.KeyCount);
            Assert.Equal("此兑换码已经被使用！", Redeem("GIFT-B2-0001"));
            server.Dispose();
            Assert.Equal("兑换失败，请检查网络！", Redeem("GIFT-B1-0001"));
            Assert.Equal(keys + 10, GameManager.KeyCount);
        }
        finally { server.Dispose(); Environment.SetEnvironmentVariable("KEY_SERVER", null); }
    }

    [Fact]
    public void Job90_AnalyticsEventsReachTalkingDataAndTheSdk()
    {
        Start();
        GameAnalysis.SendEvent("click", new KeyValuePair<string, string>("button", "tip"), new KeyValuePair<string, string>("level", "3"));
        VellenixAnalyticsSdkController.StartLevel("level_3");
        VellenixAnalyticsSdkController.FinishLevel("level_3");
        VellenixAnalyticsSdkController.Use("key", 1, 1);
        VellenixAnalyticsSdkController.Pay(5, "2", 10, 0.5);
        foreach (var line in new[] { "[TalkingData] click {button=tip, level=3}", "analytics startLevel level_3", "analytics finishLevel level_3",
            "analytics use key x1 price 1", "analytics pay 5 product 2 x10 coin 0.5" })
            Assert.Contains(line, Log);
    }

    [Fact]
    public void Job91_IosAdsLoadShowAndReportThroughTheNativeLibrary()
    {
        Start();
        var ev = new List<string>();
        var banner = GDT_Banner_IOS.Load("b1", "app", 0, 0, 100, 10);
        banner.OnReady += () => ev.Add("banner ready");
        banner.OnShow += () => ev.Add("banner shown");
        var inter = GDT_Interstitial_IOS.Load("i1", "app");
        inter.OnReady += () => ev.Add("interstitial ready");
        inter.OnClose += () => ev.Add("interstitial closed");
        var native = GDT_Native_IOS.Load("n1", "app", 0, 0, 100, 10, 2);
        native.OnReady += n => ev.Add("native ready " + n);
        native.OnError += c => ev.Add("native error " + c);
        var video = GDT_RewardVideo_IOS.Load("r1", "app");
        video.OnReady += () => ev.Add("video ready");
        video.OnReward += () => ev.Add("video reward");
        video.OnClose += () => ev.Add("video closed");
        Until(() => ev.Count == 4);
        Assert.True(video.IsReady);
        banner.Show();
        inter.Show();
        native.Show(1);
        native.Show(5);
        video.Show();
        Assert.False(video.IsReady);
        Until(() => ev.Count == 9);
        Assert.Equal(new[] { "banner ready", "interstitial ready", "native ready 2", "video ready", "banner shown", "interstitial closed",
            "native error 1", "video reward", "video closed" }, ev);
    }
}
