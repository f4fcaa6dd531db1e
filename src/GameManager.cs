/*
 * Runs the game's global flow as a static hub. At startup it loads the GameSetting asset, starts
 * the save, asset, hangup and festival subsystems, and wires level-selection, in-game and
 * scene-change events to its handlers. Per-level progress lives in levelData and spLevelData,
 * which are filled only after save data, the setting and a seven-second timer have all fired, so
 * most members assume that point has passed. Entering any level, selection screen or hangup view
 * follows one pattern: pick the UI and game asset references to preload, list further references
 * as PendingAssets, set the current-level markers, and load the Loading scene. Key counts, daily
 * sign-ups and reward-ad gates for special levels are also kept here, stored through SaveHandler.
 */
using MyServerClient;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using FensaRex;


public static class GameManager
{
    #region Variables
    /// <summary>
    /// Keys under which SaveHandler stores the persisted values behind the properties below.
    /// </summary>
    const string LAST_LEVEL_TITLE = "LastLevel";
    const string LEVEL_DATA_TITLE = "LevelData";
    const string SP_LEVEL_DATA_TITLE = "SPLevelData";
    const string KEY_COUNT_TITLE = "KC";
    const string SIGNUP_DATE_TITLE = "su_d";
    const string SIGNUP_COUNT_TITLE = "su_c";
    const string SHOW_ENTER_SP_LEVEL_NOTICE_NCID = "wpDLCvb6qkoDS2MDp1VnQ";
    /// <summary>
    /// Keys granted per sign-up, indexed by SignupCount before it is incremented. Its seven entries
    /// cap sign-ups at seven: the first gives 1 key and the seventh gives 3.
    /// </summary>
    readonly static int[] signupKeyCount = { 1, 2, 2, 2, 2, 2, 3 };

    /// <summary>
    /// An AsyncSubject replays its single value to subscribers that arrive after completion, so the
    /// startup Zip and any later listener still see the setting load.
    /// </summary>
    readonly static AsyncSubject<Unit> onGameSettingLoad = new AsyncSubject<Unit>();

    static GameSetting setting;
    public static IReadOnlyList<MLT_Asset> MessageAssets;
    readonly static Subject<Unit> onEnterLoadingScene = new Subject<Unit>();
    readonly static Subject<Unit> onEnterMainScene = new Subject<Unit>();
    readonly static Subject<Unit> onEnterHangupScene = new Subject<Unit>();
    readonly static Subject<Unit> onLeaveHangupScene = new Subject<Unit>();
    readonly static Subject<int> onEnterLevel = new Subject<int>();
    readonly static Subject<int> onKeyCountChange = new Subject<int>();
    readonly static Subject<int> onSignup = new Subject<int>();
    /// <summary>
    /// Emits on a level clear. Extra levels send the index within their trunk on every clear, and
    /// festival levels send the festival index on every clear. Main levels send the level index,
    /// but only on a first clear.
    /// </summary>
    readonly static Subject<int> onLevelFirstClear = new Subject<int>();
    public static IObservable<int> OnLevelFirstClear = onLevelFirstClear.AsObservable();
    
    
    /// <summary>
    /// Fires once, when the startup state is built and InitDone has been set.
    /// </summary>
    readonly static Subject<Unit> onGameManagerReady = new Subject<Unit>();
    public static IObservable<Unit> OnGameManagerReady = onGameManagerReady.AsObservable();
    #endregion
    #region Properties
    public static IObservable<Unit> OnGameSettingLoad
    {
        get { return onGameSettingLoad.AsObservable(); }
    }
    public static IObservable<Unit> OnEnterLoadingScene
    {
        get { return onEnterLoadingScene.AsObservable(); }
    }
    public static IObservable<Unit> OnEnterMainScene
    {
        get { return onEnterMainScene.AsObservable(); }
    }
    public static IObservable<Unit> OnEnterHangupScene
    {
        get { return onEnterHangupScene.AsObservable(); }
    }
    public static IObservable<Unit> OnLeaveHangupScene
    {
        get { return onLeaveHangupScene.AsObservable(); }
    }
    public static IObservable<int> OnEnterLevel
    {
        get { return onEnterLevel.AsObservable(); }
    }
    public static IObservable<int> OnKeyCountChange
    {
        get { return onKeyCountChange.AsObservable(); }
    }
    public static IObservable<int> OnSignup
    {
        get { return onSignup.AsObservable(); }
    }

    /// <summary>
    /// Set true at the end of the startup Zip handler; CurrentTimeStamp returns a real value only
    /// after that.
    /// </summary>
    public static bool InitDone { get; private set; }

    /// <summary>
    /// The Enter methods reassign these three lists right before loading the Loading scene. They
    /// choose the next view's UI and game references and, in PendingAssets, references for views
    /// likely to follow.
    /// </summary>
    public static List<AssetReference> PreloadingUiAssets { get; set; } = new List<AssetReference>();
    public static List<AssetReference> PreloadingGameAssets { get; set; } = new List<AssetReference>();
    public static List<AssetReference> PendingAssets { get; set; } = new List<AssetReference>();
    /// <summary>
    /// Index of the main level last entered, stored persistently, with -1 as the default.
    /// ClearCurrentLevelIndex resets it, and the clear, next-level and skip handlers read it.
    /// </summary>
    static int lastLevel
    {
        get { return SaveHandler.GetSystemData(LAST_LEVEL_TITLE, -1); }
        set { SaveHandler.SetSystemData(LAST_LEVEL_TITLE, value); }
    }
    public static int KeyCount
    {
        get { return SaveHandler.GetSystemData(KEY_COUNT_TITLE, 0); }
        private set { SaveHandler.SetSystemData(KEY_COUNT_TITLE, value); }
    }
    /// <summary>
    /// Counts main-level clears where the level's state was not yet 2, as raised in the clear
    /// handler.
    /// </summary>
    public static int TreasureCounter
    {
        get { return SaveHandler.GetSystemData("__tc__", 0); }
        set { SaveHandler.SetSystemData("__tc__", value); }
    }
    public static int SignupCount
    {
        get { return SaveHandler.GetSystemData(SIGNUP_COUNT_TITLE, 0); }
        private set { SaveHandler.SetSystemData(SIGNUP_COUNT_TITLE, value); }
    }
    /// <summary>
    /// Local time of the last sign-up. It is MinValue until the first one, which lets CanSignup
    /// pass on first use.
    /// </summary>
    static System.DateTime SignupDate
    {
        get { return SaveHandler.GetSystemData(SIGNUP_DATE_TITLE, DateTime.MinValue); }
        set { SaveHandler.SetSystemData(SIGNUP_DATE_TITLE, value); }
    }


    /// <summary>
    /// 独立的关卡解锁状态
    /// </summary>
    static List<int> levelData = null;
    /// <summary>
    /// 特殊关卡
    /// </summary>
    static List<bool> spLevelData = null;
    /// <summary>
    /// Reads setting directly, so it is only valid after the GameSetting asset has loaded.
    /// </summary>
    public static HangUpSetting hangUpSetting
    { get { return setting.hangUpSetting; } }
    public static int TotalLevelCount
    {
        get
        {
            // Returns 0 while the setting has not loaded yet.
            if (!setting)
            {
                return 0;
            }

            return setting.LevelInfos.Count;
        }
    }

    public static int PassedLevelCount
    {
        get
        {
            if (levelData == null)
                return 0;
            // Counts states above InProcess, such as the 2 that the clear handler writes.
            return levelData.Where(n => n > (int)ModeStatus.InProcess).Count();
        }
    }

    /// <summary>
    /// Returns a copy, so callers can change it without touching levelData.
    /// </summary>
    public static List<int> CurrentLevelClearState { get { return levelData.ToList(); } }

    public static LevelInfo CurrentLevelInfo
    {
        get
        {
            // An active extra level takes priority over a festival level, which takes priority
            // over the main level.
            if (CurrentExtraLevel != null)
            {
                return setting.ExtraLevelInfos[CurrentExtraLevel[0]].levelInfos[CurrentExtraLevel[1]];
            }
            else if (CurrentFestivalLevel > -1)
            {
                return setting.FestivalLevelInfos[CurrentFestivalLevel];
            }
            return setting.LevelInfos[CurrentLevel];
        }
    }

    /// <summary>
    /// Resume point for ContinueGame and LeaveHangeupScene; unlike lastLevel, it is not reset by
    /// ClearCurrentLevelIndex.
    /// </summary>
    public static int CurrentLevel { get; private set; }
    /// <summary>
    /// While an extra level is active, holds the trunk index and the level index inside that trunk;
    /// otherwise it is null.
    /// </summary>
    public static int[] CurrentExtraLevel = null;

    /// <summary>
    /// Festival level index, or -1 when no festival level is active.
    /// </summary>
    public static int CurrentFestivalLevel { get; private set; }

    public static List<LevelInfo> FestivalLevelInfos { get { return setting.FestivalLevelInfos; } }
    #endregion


    #region Initialization

    /// <summary>
    /// Unity calls this once before the first scene loads, so every subscription below exists
    /// before any scene event fires.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void onGameStart()
    {
        Application.targetFrameRate = 60;
        // Starts an asynchronous load whose result arrives through onGameSettingLoad; the Zip at
        // the end waits for it.
        loadGameSetting();
        SaveHandler.Initialize();
        AssetsHandler.Initialize();
        HangupManager_New.Initialize();
        FestivalManager.Initialize();
        // A failure here is only logged, so the rest of startup still runs.
        try
        {
            FensaRexController.Init();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        IAPController.Init();

        // Takes the wall-clock baseline on a pool thread; CurrentTimeStamp adds elapsed real time
        // to it.
        System.Threading.Tasks.Task.Run(()=>
        {
            TryGetTime();
        });

        // Maps Unity scene switches to the loading and main-scene streams by build index; other
        // scenes emit nothing.
        SceneManager.activeSceneChanged += (previousScene,activeScene) =>
        {
            if (activeScene.buildIndex == (int)SceneBuildOrder.Loading)
                onEnterLoadingScene.OnNext(new Unit());
            else if (activeScene.buildIndex == (int)SceneBuildOrder.MainScene)
            {
                onEnterMainScene.OnNext(new Unit());
            }
        };

        // Once the asset loading reports finished, the main scene is loaded, and the OnReady
        // handler below instantiates the loaded assets.
        AssetsHandler.OnAssetsLoadingFinish.Subscribe(_ => SceneManager.LoadScene((int)SceneBuildOrder.MainScene));

        LevelSelectionEventsHandler.OnLevelSelected.Subscribe(level =>
        {
            // Any state above Locked can be entered. Special levels go through the reward-ad gate
            // in the private EnterSpLevel, and locked levels show message asset 0.
            if (levelData[level] > (int)ModeStatus.Locked)
            {
                if (IsSPLevel(level))
                {
                    EnterSpLevel(level);
                }
                else
                {
                    MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(level));
                }
            }
            else
            {
                MessageBroker.Default.Publish(new ShowNoticeMessage() { Message = MessageAssets[0].MLT.Text });
            }
        });

        //指定类触发
        InGameEventsHandler.OnReset.Subscribe(_ =>
        {
            // Resets, clears and next-level moves each give checkFullscreen a chance to show an
            // interstitial.
            checkFullscreen(VellenixAdSdkController.AdEvent.resetlevel);
        });

        InGameEventsHandler.OnLevelClear.Subscribe(_ =>
        {
            checkFullscreen(VellenixAdSdkController.AdEvent.success);
            // Extra and festival clears only report analytics and emit the first-clear stream;
            // levelData is not touched in those branches.
            if(CurrentExtraLevel != null)
            {
                GameAnalysis.SendEvent("完成公园隐藏关卡", 
                new KeyValuePair<string, string>("关卡", string.Format("{0:00}-{1:00}", CurrentExtraLevel[0], CurrentExtraLevel[1])),
                new KeyValuePair<string, string>("用时", GetEnterTimeString()));
                onLevelFirstClear.OnNext(CurrentExtraLevel[1]);
            }
            else if(CurrentFestivalLevel > -1)
            {
                GameAnalysis.SendEvent("完成春节关卡", 
                new KeyValuePair<string, string>("关卡", string.Format("{0:00}", CurrentFestivalLevel + 1)),
                new KeyValuePair<string, string>("用时", GetEnterTimeString()));
                onLevelFirstClear.OnNext(CurrentFestivalLevel);
            }
            else
            {
                GameAnalysis.SendEvent("完成关卡", 
                new KeyValuePair<string, string>("关卡", string.Format("{0:000}", lastLevel)),
                new KeyValuePair<string, string>("用时", GetEnterTimeString()));

                // Opens the next main level only if it exists and is still Locked, so replaying a
                // level never lowers a later state.
                if (levelData.Count > (lastLevel + 1) && levelData[lastLevel + 1] == (int)ModeStatus.Locked)
                {
                    levelData[lastLevel + 1] = (int)ModeStatus.InProcess;
                }
                // When the next level is special, the one after it is opened too, so the special
                // level can be passed over. For example, clearing level 8 opens levels 9 and 10.
                if (IsSPLevel(lastLevel + 1) && levelData.Count > (lastLevel + 2) && levelData[lastLevel + 2] == (int)ModeStatus.Locked)
                {
                    levelData[lastLevel + 2] = (int)ModeStatus.InProcess;
                }
                // The old state is read before it is overwritten with 2, so the treasure counter
                // and the first-clear event react only when the old state was below 2.
                var lastLevelState = levelData[lastLevel];
                if (levelData[lastLevel] != 2)
                {
                    TreasureCounter += 1;
                }

                levelData[lastLevel] = 2;
                // 第一次过关
                if (lastLevelState < 2)
                {
                    onLevelFirstClear.OnNext(lastLevel);
                }
                // Persists the updated states; the extra and festival branches save nothing here.
                SaveHandler.SetSystemData(LEVEL_DATA_TITLE, levelData);
            }
            
        });

        InGameEventsHandler.OnEnterNextLevel.Subscribe(_ =>
        {
            // Extra and festival modes step to the next index, and their Enter methods fall back
            // to a selection view once that index passes the end.
            if(CurrentExtraLevel != null)
            {
                EnterExtraLevel(CurrentExtraLevel[0], CurrentExtraLevel[1] + 1);
            }
            else if(CurrentFestivalLevel > -1)
            {
                EnterFestivalLevel(CurrentFestivalLevel + 1);
            }
            else
            {
                // A special next level loads only if its spLevelData slot is true. Otherwise a
                // node signal with the fixed id is published and nothing loads.
                if (IsSPLevel(lastLevel + 1))
                {
                    // Same slot mapping as EnterSpLevel: the next level is special, and
                    // lastLevel+2 over 10, minus 1, gives its spLevelData slot.
                    int index = (lastLevel + 2) / 10 - 1;
                    if (spLevelData.Count <= index || spLevelData[index] == false)
                    {
                        MessageBroker.Default.Publish(new NodeController.NodeSignal()
                        {
                            Id = SHOW_ENTER_SP_LEVEL_NOTICE_NCID,
                            IsComplete = true,
                            SignalType = NodeController.NodeSignal.Type.Complete,
                        });
                        return;
                    }
                    else
                    {
                        MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(lastLevel + 1));
                        return;
                    }
                }
                else
                {
                    MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(lastLevel + 1));
                }
                // Reached only for a non-special next level, because both special branches return
                // first.
                checkFullscreen(VellenixAdSdkController.AdEvent.nextlevel);
            }
        });

        InGameEventsHandler.OnLevelSkip.Subscribe(_ =>
        {
            // Skipping needs both incentive-ad flags. Without them, or without a ready reward ad,
            // a notice is shown and nothing is unlocked.
            if (!FensaRexController.GetIncentiveAd() || !VellenixAdSdkController.IsIncludeAd)
            {
                MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂未开放～" });
                return;
            }
            if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.skip))
            {
                // The unlock work is handed over before ShowRewardAd is called. It opens the same
                // levels a clear would, saves, and then fires OnEnterNextLevel so the handler
                // above performs the entry.
                LorroFenEventMgr.InvokeAdRewardEvent(() =>
                {
                    if (levelData.Count > (lastLevel + 1) && levelData[lastLevel + 1] == (int)ModeStatus.Locked)
                    {
                        levelData[lastLevel + 1] = (int)ModeStatus.InProcess;
                    }
                    if (IsSPLevel(lastLevel + 1) && levelData.Count > (lastLevel + 2) && levelData[lastLevel + 2] == (int)ModeStatus.Locked)
                    {
                        levelData[lastLevel + 2] = (int)ModeStatus.InProcess;
                    }
                    SaveHandler.SetSystemData(LEVEL_DATA_TITLE, levelData);
                    InGameEventsHandler.OnEnterNextLevel.OnNext(new Unit());
                });
                VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.skip);
                return;
            }
            MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂无广告，请稍后重试～" });
        });

        // Goes to the hangup view for extra levels, to festival select for festival levels, and to
        // the hangup view once levelData's Dynamic slot is past InProcess; otherwise it goes to
        // level select. An interstitial is requested in every case.
        InGameEventsHandler.OnReturn.Subscribe(_ =>
        {
            if(CurrentExtraLevel != null)
            {
                MainSceneController.Instance.FadeOut(0.2f, () => EnterHangupScene());
            }
            else if(CurrentFestivalLevel > -1)
            {
                MainSceneController.Instance.FadeOut(0.2f, () => EnterFestivalLevelSelectScene());
            }
            else if (levelData[(int)LevelSelectMode.Dynamic] > (int)ModeStatus.InProcess)//动态模式解锁了
            {
                MainSceneController.Instance.FadeOut(0.2f, () => EnterHangupScene());
            }
            else
            {
                MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelSelectScene());
            }
            VellenixAdSdkController.ShowInterstitialAd(VellenixAdSdkController.AdEvent.back);
        });

        // Once the main scene controller is ready, instantiates everything AssetsHandler lists as
        // loaded, UI assets before game assets.
        MainSceneController.OnReady += () =>
        {
            foreach (var ui in AssetsHandler.LoadedUiAssets)
            {
                MainSceneController.Instance.InstantiateUiAsset(ui);
            }
            foreach (var game in AssetsHandler.LoadedGameAssets)
            {
                MainSceneController.Instance.InstantiateGameAsset(game);
            }
        };

        // Zip waits until save data, the setting and a seven-second timer have each emitted, so
        // the startup state is built no sooner than seven seconds after launch.
        Observable.Zip(SaveHandler.OnSystemDataLoad, OnGameSettingLoad, Observable.Timer(TimeSpan.FromSeconds(7)).AsUnitObservable()).Subscribe(_ =>
        {
            levelData = SaveHandler.GetSystemData(LEVEL_DATA_TITLE, new List<int>());
            spLevelData = SaveHandler.GetSystemData(SP_LEVEL_DATA_TITLE, new List<bool>());
            MessageAssets = setting.MessageAssets.AsReadOnly();
            // A fresh save gets one Locked state per configured level, with level 0 set to
            // InProcess. For example, 30 configured levels give 30 entries.
            if (levelData.Count == 0 && setting.LevelInfos.Count != 0)
            {
                levelData = setting.LevelInfos.Select(n => (int)ModeStatus.Locked).ToList();
                levelData[0] = (int)ModeStatus.InProcess;
                CurrentLevel = 0;
                SaveHandler.SetSystemData(LEVEL_DATA_TITLE, levelData, false);
            }
            else
            {
                // An existing save is trimmed or padded with Locked to match the configured count.
                // A save of 25 entries with 30 configured levels gains 5 Locked entries, and a
                // save of 35 entries loses its last 5.
                if (levelData.Count > setting.LevelInfos.Count)
                {
                    levelData.RemoveRange(setting.LevelInfos.Count, levelData.Count - setting.LevelInfos.Count);
                }
                else
                {
                    while (levelData.Count < setting.LevelInfos.Count)
                    {
                        levelData.Add((int)ModeStatus.Locked);
                    }
                }
                SaveHandler.SetSystemData(LEVEL_DATA_TITLE, levelData, false);
                // The resume point is the last level above Locked; FindLastIndex yields -1 when no
                // level qualifies.
                CurrentLevel = levelData.FindLastIndex(i => i > (int)ModeStatus.Locked);
            }

            // Clears the backing save key lastLevel to -1 at every start. Only the public
            // CurrentLevel keeps the resume point found above.
            ClearCurrentLevelIndex();
            // Picks the first screen once the hangup manager is ready: the hangup view when
            // FirstIn is false, otherwise level select.
            HangupManager_New.OnHangupManagerReady.Subscribe(n => 
            {
                if(!HangupManager_New.FirstIn)
                {
                    EnterHangupScene();
                }
                else
                {
                    EnterLevelSelectScene();
                }
            });
            // InitDone is set before the ready event fires, so its listeners already see it as
            // true.
            InitDone = true;
            onGameManagerReady.OnNext(new Unit());
        });
    }
    /// <summary>
    /// Unix seconds, estimated as the TryGetTime baseline plus real time elapsed since then; a
    /// baseline of 1000 taken at 5 s and read at 65 s gives 1060. Before InitDone it returns
    /// Int64.MaxValue.
    /// </summary>
    public static long CurrentTimeStamp
    {
        get 
        { 
            if(InitDone)
                return TimeStamp + Convert.ToInt64(Time.realtimeSinceStartup - TimeSinceStartUp); 
            else
                return Int64.MaxValue;
        }
    }
    static long TimeStamp;
    static float TimeSinceStartUp;
    /// <summary>
    /// Real-time second of the last interstitial from checkFullscreen. Because it starts at 0, the
    /// first interstitial needs 60 s since startup.
    /// </summary>
    static float lastAdTime = 0;
    /// <summary>
    /// Set on each level entry, and GetEnterTimeString measures from it.
    /// </summary>
    public static float EnterTime = 0;
    /// <summary>
    /// Buckets the seconds spent in the current level for analytics. For example, 45 s gives 30-60,
    /// and exactly 60 s gives 60-120.
    /// </summary>
    public static string GetEnterTimeString()
    {
        float elapsed = Time.realtimeSinceStartup - EnterTime;
        if(elapsed < 10f)
            return "0-10";
        if(elapsed < 30f)
            return "10-30";
        if(elapsed < 60f)
            return "30-60";
        if(elapsed < 120f)
            return "60-120";
        if(elapsed < 300f)
            return "120-300";
        return "300+";
    }

    /// <summary>
    /// Raised by one on entering any main level above index 9 and lowered by one for each
    /// interstitial shown; checkFullscreen uses it as the chance to show one.
    /// </summary>
    public static float AdCounter = 0;
    public static void TryGetTime()
    {
        TimeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        TimeSinceStartUp = UnityEngine.Time.realtimeSinceStartup;
    }
    /// <summary>
    /// On failure only an error is logged and onGameSettingLoad never emits, so the startup Zip
    /// never fires.
    /// </summary>
    static void loadGameSetting()
    {
        AsyncOperationHandle<GameSetting> handle = Addressables.LoadAssetAsync<GameSetting>("GameSetting");
        handle.Completed += (AsyncOperationHandle<GameSetting> asset) =>
        {
            if (asset.Status == AsyncOperationStatus.Succeeded)
            {
                setting = asset.Result;
                // OnCompleted after OnNext makes the AsyncSubject publish its value to current and
                // later subscribers.
                onGameSettingLoad.OnNext(new Unit());
                onGameSettingLoad.OnCompleted();
            }
            else
            {
                Debug.LogError("Fail to load GameSetting");
            }
        };
    }

    static void checkFullscreen(VellenixAdSdkController.AdEvent adEvent)
    {
        // Needs a random draw below AdCounter and more than 60 s since the last interstitial.
        // AdCounter 0.3 gives about a 30% chance, and a value of 1 or more makes it near certain.
        if(UnityEngine.Random.value < AdCounter && Time.realtimeSinceStartup - lastAdTime > 60f)
        {
            AdCounter --;
            lastAdTime = Time.realtimeSinceStartup;
            VellenixAdSdkController.ShowInterstitialVideoAd(adEvent);
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Drops the current-level markers; CurrentLevel is left alone, so it still serves as the
    /// resume point.
    /// </summary>
    static void ClearCurrentLevelIndex()
    {
        lastLevel = -1;
        CurrentExtraLevel = null;
        CurrentFestivalLevel = -1;
    }
    /// <summary>
    /// 进入挂机场景，不加载关卡Asset
    /// </summary>
    public static void EnterHangupScene()
    {
        // The hangup view opens only once levelData's Dynamic slot is past InProcess; otherwise
        // message asset 1 is shown.
        if (levelData[(int)LevelSelectMode.Dynamic] > (int)ModeStatus.InProcess)
        {
            onEnterHangupScene.OnNext(new Unit());
            ClearCurrentLevelIndex();
            // Keeps the assets of the view being left as PendingAssets. ToList makes a new list,
            // so the Clear below does not empty it.
            PendingAssets = PreloadingGameAssets.Union(PreloadingUiAssets).ToList();
            PreloadingUiAssets = setting.HangupUiReferences.ToList();
            PreloadingGameAssets.Clear();
            VellenixAdSdkController.HideBannerAd();
            SceneManager.LoadScene((int)SceneBuildOrder.Loading);
        }
        else
        {
            MessageBroker.Default.Publish(new ShowNoticeMessage { Message = MessageAssets[1].MLT.Text });
        }
    }
    public static void EnterFestivalLevelSelectScene()
    {
        // Uses the same Dynamic-slot gate as the hangup view, but shows message asset 4 instead.
        if(levelData[(int)LevelSelectMode.Dynamic] <= (int)ModeStatus.InProcess)
        {
            MessageBroker.Default.Publish(new ShowNoticeMessage { Message = MessageAssets[4].MLT.Text });
            return;
        }
        PreloadingUiAssets = setting.FestivalLevelSelectionUiReferences.ToList();
        PreloadingGameAssets.Clear();
        
        PendingAssets.Clear();

        // Pending assets are the in-game and hangup UI plus the assets of every InProcess level,
        // with each Union dropping repeats.
        PendingAssets = setting.InGameUiReferences.Union(setting.HangupUiReferences).ToList();
        for (int i = 0; i < levelData.Count; i++)
        {
            if (levelData[i] == (int)ModeStatus.InProcess)
            {
                PendingAssets = PendingAssets.Union(setting.LevelInfos[i].AdditionUiAssetsReferences).Union(setting.LevelInfos[i].GameAssetsRefernces).ToList();
            }
        }
        ClearCurrentLevelIndex();
        // Emits -1 because no level is being entered.
        onEnterLevel.OnNext(-1);
        VellenixAdSdkController.HideBannerAd();
        SceneManager.LoadScene((int)SceneBuildOrder.Loading);
    }

    public static void LeaveHangeupScene()
    {
        onLeaveHangupScene.OnNext(new Unit());
        // Resumes at the next level if the remembered level is cleared, otherwise retries it.
        // It reads CurrentLevel, as ContinueGame does, since ClearCurrentLevelIndex sets the saved
        // lastLevel to -1.
        MainSceneController.Instance.FadeOut(0.2f,
        () => EnterLevelScene(CurrentLevel >= (int)ModeStatus.Locked && levelData[CurrentLevel] > (int)ModeStatus.InProcess ? CurrentLevel + 1 : CurrentLevel));
    }
    /// <summary>
    /// Re-enters whichever mode is current; the main branch uses CurrentLevel, not the saved
    /// lastLevel.
    /// </summary>
    public static void ContinueGame()
    {
        if(CurrentExtraLevel != null)
        {
            MainSceneController.Instance.FadeOut(0.2f, () => EnterExtraLevel(CurrentExtraLevel[0], CurrentExtraLevel[1]));
        }
        else if(CurrentFestivalLevel > -1)
        {
            MainSceneController.Instance.FadeOut(0.2f, () => EnterFestivalLevel(CurrentFestivalLevel));
        }
        else
        {
            MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(CurrentLevel));
        }
    }

    /// <summary>
    /// A positive diff is logged as keys gained and a negative one as keys used, with its absolute
    /// value; 0 logs nothing. Listeners always receive the raw diff.
    /// </summary>
    public static void ChangeKeyCount(string location, int diff)
    {
        if (diff > 0) GameAnalysis.SendEvent("get_key", 
        new KeyValuePair<string, string>("location", location),
        new KeyValuePair<string, string>("count", diff.ToString()));
        else if (diff < 0) GameAnalysis.SendEvent("use_key", 
        new KeyValuePair<string, string>("location", location),
        new KeyValuePair<string, string>("count", (-diff).ToString()));
        KeyCount += diff;
        onKeyCountChange.OnNext(diff);
    }

    public static void ShowGetKeyPanel(int nKey) 
    {
        MessageBroker.Default.Publish(new ShowGetKeyPanelMsg { BaseKeyCount = nKey });
    }


    /// <summary>
    /// Open while fewer than seven sign-ups are done and local time is past midnight of the day
    /// after the last sign-up; signing at 23:00 reopens just after the following midnight. Depends
    /// on CurrentTimeStamp, so it needs InitDone.
    /// </summary>
    public static bool CanSignup()
    {
        if (SignupCount < signupKeyCount.Length)
        {
            System.DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            dt = dt.AddSeconds(CurrentTimeStamp);
            var dateNow = dt.ToLocalTime();
            var dateThen = SignupDate.AddDays(1);
            return dateNow.CompareTo(dateThen.Date) > 0;
        }
        return false;
    }

    /// <summary>
    /// The first sign-up grants its keys at once. Later ones need a reward ad, and their grant runs
    /// in the callback handed over before ShowRewardAd.
    /// </summary>
    public static void SignUp()
    {
        if (CanSignup())
        {
            GameAnalysis.SendEvent("点击签到", new KeyValuePair<string, string>("天数", SignupCount.ToString()));
            if (SignupCount == 0)
            {
                // The reward is read before the count is incremented, so sign-up 0 grants
                // signupKeyCount[0], which is 1 key, and the count then becomes 1.
                ChangeKeyCount("签到", signupKeyCount[SignupCount]);

                SignupCount++;
                System.DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                dt = dt.AddSeconds(CurrentTimeStamp);
                SignupDate = dt.ToLocalTime();
                // Listeners receive the count after the increment.
                onSignup.OnNext(SignupCount);
                return;
            }
            if (!FensaRexController.GetIncentiveAd() || !VellenixAdSdkController.IsIncludeAd)
            {
                MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂未开放～" });
                return;

            }
            if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.signup))
            {
                LorroFenEventMgr.InvokeAdRewardEvent(() =>
                {
                    ChangeKeyCount("daily_sign_up", signupKeyCount[SignupCount]);
                    
                    SignupCount++;
                    System.DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    dt = dt.AddSeconds(CurrentTimeStamp);
                    SignupDate = dt.ToLocalTime();
                    onSignup.OnNext(SignupCount);
                });
                VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.signup);
                return;
            }
            MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂无广告，请稍后重试～" });
        }
    }

    /// <summary>
    /// Targets the level after lastLevel and does nothing unless that level is special.
    /// </summary>
    public static void EnterSpLevel()
    {
        if (IsSPLevel(lastLevel + 1))
        {
            // Here the special level is lastLevel+1, so the same slot formula uses
            // lastLevel+2. lastLevel 8 gives (10)/10-1 = slot 0.
            int index = (lastLevel + 2) / 10 - 1;
            if (spLevelData.Count <= index || spLevelData[index] == false)
            {
                if (!FensaRexController.GetIncentiveAd() || !VellenixAdSdkController.IsIncludeAd)
                {
                    MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂未开放～" });
                    return;
                }
                if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.special))
                {
                    // The callback pads spLevelData with false up to the slot, marks the slot
                    // true, saves, and then enters the level.
                    LorroFenEventMgr.InvokeAdRewardEvent(() =>
                    {
                        while (spLevelData.Count <= index)
                        {
                            spLevelData.Add(false);
                        }
                        spLevelData[index] = true;
                        SaveHandler.SetSystemData(SP_LEVEL_DATA_TITLE, spLevelData);
                        MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(lastLevel + 1));
                    });
                    VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.special);
                    return;
                }
                MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂无广告，请稍后重试～" });
                return;
            }
            else
            {
                MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(lastLevel + 1));
            }
        }
    }

    /// <summary>
    /// Every tenth index is special, namely 9, 19, 29 and so on, because level + 1 is then
    /// divisible by 10.
    /// </summary>
    public static bool IsSPLevel(int level)
    {
        return ((level + 1) % 10 == 0);
    }
    public static bool IsSPLevelUnlocked(int level)
    {
        if (!IsSPLevel(level))
        {
            return false;
        }
        // Slot for a special level: 9 maps to 0 and 19 maps to 1.
        int index = (level + 1) / 10 - 1;
        return spLevelData.Count > index && spLevelData[index];
    }

    /// <summary>
    /// Applies the same reward-ad gate as the public EnterSpLevel, but for an explicit level; the
    /// level-selection handler calls it, and non-special levels are ignored.
    /// </summary>
    private static void EnterSpLevel(int level)
    {
        if (IsSPLevel(level))
        {
            int index = (level + 1) / 10 - 1;
            if (spLevelData.Count <= index || spLevelData[index] == false)
            {
                if (!FensaRexController.GetIncentiveAd() || !VellenixAdSdkController.IsIncludeAd)
                {
                    MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂未开放～" });
                    return;
                }
                if (VellenixAdSdkController.HasRewardAd(VellenixAdSdkController.AdEvent.special))
                {
                    LorroFenEventMgr.InvokeAdRewardEvent(() =>
                    {
                        while (spLevelData.Count <= index)
                        {
                            spLevelData.Add(false);
                        }
                        spLevelData[index] = true;
                        SaveHandler.SetSystemData(SP_LEVEL_DATA_TITLE, spLevelData);
                        MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(level));
                    });
                    VellenixAdSdkController.ShowRewardAd(VellenixAdSdkController.AdEvent.special);
                    return;
                }
                else
                {
                    MessageBroker.Default.Publish(new ShowNoticeMessage { Message = "暂无广告，请稍后重试～" });
                    return;
                }
            }
            else
            {
                MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(level));
            }
        }
    }
    /// <summary>
    /// Jumps over a special next level to the one after it; otherwise nothing happens.
    /// </summary>
    public static void SkipSpLevel()
    {
        if (IsSPLevel(lastLevel + 1))
        {
            MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelScene(lastLevel + 2));
        }
    }
    /// <summary>
    /// Past the last index of trunk 0 it falls back to the hangup view. A state of 0 in
    /// ExtraLevelDataState is treated as locked and shows message asset 0.
    /// </summary>
    public static void EnterExtraLevel(int nExtraTrunkIndex, int nExtraLevelIndex)
    {
        if(nExtraLevelIndex > setting.ExtraLevelInfos[0].levelInfos.Count() - 1)
        {
            EnterHangupScene();
            return;
        }

        if(HangupManager_New.ExtraLevelDataState[nExtraTrunkIndex][nExtraLevelIndex] == 0)
        {
            MessageBroker.Default.Publish(new ShowNoticeMessage { Message = MessageAssets[0].MLT.Text });
        }
        else
        {   
            MainSceneController.Instance.FadeOut(0.2f, () => EnterExtraLevelScene(nExtraTrunkIndex, nExtraLevelIndex));
        }
    }
    /// <summary>
    /// Past the last festival level it returns to festival select, and a state of 0 is treated as
    /// locked. All entry work runs in the callback passed to FadeOut.
    /// </summary>
    public static void EnterFestivalLevel(int nLevelIndex)
    {
        if(nLevelIndex > setting.FestivalLevelInfos.Count() - 1)
        {
            EnterFestivalLevelSelectScene();
            return;
        }
        if(FestivalManager.FestivalLevelData[nLevelIndex] == 0)
        {
            MessageBroker.Default.Publish(new ShowNoticeMessage { Message = MessageAssets[0].MLT.Text });
            return;
        }
        MainSceneController.Instance.FadeOut(0.2f, () => 
        {
            GameAnalysis.SendEvent("进入春节关卡", new KeyValuePair<string, string>("关卡", string.Format("{0:00}", nLevelIndex + 1)));

            EnterTime = Time.realtimeSinceStartup;

            CurrentFestivalLevel = nLevelIndex;

            LevelInfo levelInfo = setting.FestivalLevelInfos[nLevelIndex];
            // ReplaceOriginalUi swaps the standard in-game UI for the level's own; otherwise the
            // two are merged.
            if (levelInfo.ReplaceOriginalUi)
            {
                PreloadingUiAssets = levelInfo.AdditionUiAssetsReferences.ToList();
            }
            else
            {
                PreloadingUiAssets = setting.InGameUiReferences.Union(levelInfo.AdditionUiAssetsReferences).ToList();
            }
            
            PreloadingGameAssets = levelInfo.GameAssetsRefernces.ToList();

            PendingAssets = setting.InGameUiReferences.Union(setting.HangupUiReferences).ToList();
            VellenixAdSdkController.ShowBanner(VellenixAdSdkController.AdEvent.main);
            SceneManager.LoadScene((int)SceneBuildOrder.Loading);
        });
    }

    /// <summary>
    /// Seconds left until midnight of the day after the last sign-up, or 0 while sign-up is open.
    /// </summary>
    public static double GetSignUpDateDiff()
    {
        if (!CanSignup())
        {
            var dateThen = SignupDate.AddDays(1).Date;
            System.DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            dt = dt.AddSeconds(CurrentTimeStamp);
            return dateThen.Subtract(dt.ToLocalTime()).TotalSeconds;
        }
        return 0;
    }

    /// <summary>
    /// Preloads the level-select UI and queues the in-game and hangup UI plus the assets of each
    /// InProcess level. It then resets the level markers and loads the Loading scene.
    /// </summary>
    static void EnterLevelSelectScene()
    {
        PreloadingUiAssets = setting.LevelSelectionUiReferences.ToList();
        PreloadingGameAssets.Clear();
        PendingAssets.Clear();

        PendingAssets = setting.InGameUiReferences.Union(setting.HangupUiReferences).ToList();
        for (int i = 0; i < levelData.Count; i++)
        {
            if (levelData[i] == (int)ModeStatus.InProcess)
            {
                PendingAssets = PendingAssets.Union(setting.LevelInfos[i].AdditionUiAssetsReferences).Union(setting.LevelInfos[i].GameAssetsRefernces).ToList();
            }
        }
        ClearCurrentLevelIndex();
        onEnterLevel.OnNext(-1);
        VellenixAdSdkController.HideBannerAd();
        SceneManager.LoadScene((int)SceneBuildOrder.Loading);
    }

    static void EnterLevelScene(int level)
    {
        // An index out of range, such as one past the last level, leads to level select instead.
        if(level >= setting.LevelInfos.Count || level < 0)
        {
            MainSceneController.Instance.FadeOut(0.2f, () => EnterLevelSelectScene());
            return;
        }
        VellenixAnalyticsSdkController.StartLevel("level_"+level.ToString());
        VellenixAnalyticsSdkController.currentLevel = level;
        EnterTime = Time.realtimeSinceStartup;
        LevelInfo levelInfo = setting.LevelInfos[level];
        

        if (levelInfo.ReplaceOriginalUi)
        {
            PreloadingUiAssets = levelInfo.AdditionUiAssetsReferences.ToList();
        }
        else
        {
            PreloadingUiAssets = setting.InGameUiReferences.Union(levelInfo.AdditionUiAssetsReferences).ToList();
        }

        PreloadingGameAssets = levelInfo.GameAssetsRefernces.ToList();
        PendingAssets = setting.InGameUiReferences.Union(setting.HangupUiReferences).ToList();
        // Queues the next level's assets when that level exists.
        if (level + 1 < setting.LevelInfos.Count)
        {
            LevelInfo nextLevel = setting.LevelInfos[level + 1];
            PendingAssets = PendingAssets.Union(setting.InGameUiReferences).Union(nextLevel.AdditionUiAssetsReferences).Union(nextLevel.GameAssetsRefernces).ToList();
        }

        // Also queues the level two ahead when its index is a multiple of 10; for example,
        // entering level 8 adds level 10.
        if (level + 2 < setting.LevelInfos.Count && (level + 2) % 10 == 0)
        {
            LevelInfo spLevel = setting.LevelInfos[level + 2];
            PendingAssets = PendingAssets.Union(setting.InGameUiReferences).Union(spLevel.AdditionUiAssetsReferences).Union(spLevel.GameAssetsRefernces).ToList();
        }
        
        
        // Both the saved index and the public property are set, because handlers read the saved
        // lastLevel while ContinueGame reads CurrentLevel.
        lastLevel = level;
        CurrentLevel = level;

        onEnterLevel.OnNext(level);
        // Each level from index 10 on adds one to AdCounter, raising the chance of an
        // interstitial.
        if (level > 9) 
        {
            AdCounter ++;
        }
        VellenixAdSdkController.ShowBanner(VellenixAdSdkController.AdEvent.main);
        SceneManager.LoadScene((int)SceneBuildOrder.Loading);
    }
    static void EnterExtraLevelScene(int nExtraTrunkIndex, int nExtraLevelIndex)
    {
        GameAnalysis.SendEvent("进入公园隐藏关卡", new KeyValuePair<string, string>("关卡", string.Format("{0:00}-{1:00}", nExtraTrunkIndex, nExtraLevelIndex)));

        EnterTime = Time.realtimeSinceStartup;
        
        // CurrentLevelInfo checks this marker first, so it takes priority over any festival index
        // still set.
        CurrentExtraLevel = new[] { nExtraTrunkIndex, nExtraLevelIndex };

        LevelInfo levelInfo = setting.ExtraLevelInfos[nExtraTrunkIndex].levelInfos[nExtraLevelIndex];
        if (levelInfo.ReplaceOriginalUi)
        {
            PreloadingUiAssets = levelInfo.AdditionUiAssetsReferences.ToList();
        }
        else
        {
            PreloadingUiAssets = setting.InGameUiReferences.Union(levelInfo.AdditionUiAssetsReferences).ToList();
        }
        
        PreloadingGameAssets = levelInfo.GameAssetsRefernces.ToList();

        PendingAssets = setting.InGameUiReferences.Union(setting.HangupUiReferences).ToList();
        VellenixAdSdkController.ShowBanner(VellenixAdSdkController.AdEvent.main);
        SceneManager.LoadScene((int)SceneBuildOrder.Loading);
    }
    /// <summary>
    /// levelInfo must be an entry of setting.LevelInfos, because its position there indexes
    /// levelData.
    /// </summary>
    public static int GetLevelState(LevelInfo levelInfo)
    {
        return levelData[setting.LevelInfos.IndexOf(levelInfo)];
    }

    public static int GetLevelIndex(LevelInfo levelInfo)
    {
        return setting.LevelInfos.IndexOf(levelInfo);
    }

    public static LevelInfo GetLevelInfo(int LevelIndex)
    {
        return setting.LevelInfos[LevelIndex];
    }

    #endregion
}
