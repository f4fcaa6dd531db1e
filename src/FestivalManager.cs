/*
 * Tracks progress through a fixed list of festival levels and saves it through SaveHandler.
 * Initialize waits for GameManager to be ready, builds the level list, then listens for
 * first-clear events. While a festival level is current, the cleared index is set to 2 and the
 * next index is raised to 1. The levels open once 300 real seconds have passed since startup. The
 * timer panel and the all-clear reward are each gated by a saved flag.
 */
using System;
using UniRx;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public static class FestivalManager
{
    const string SAVE_SF_LEVELDATA = "save_sf_leveldata";
    const string SAVE_SF_FIRSTSHOWTIMERPANEL = "save_sf_firstshowtimerpanel";
    const string SAVE_SF_GETREWARD = "save_sf_alllevelclear";

    public const float SecondToOpenFestivalLevel = 300f;
    public static List<int> FestivalLevelData = new List<int>();

    public static bool bFirstShowTimerPanel
    {
        get => SaveHandler.GetSystemData(SAVE_SF_FIRSTSHOWTIMERPANEL, true);
        private set => SaveHandler.SetSystemData(SAVE_SF_FIRSTSHOWTIMERPANEL, value);
    }
    /// <summary>
    /// Counts down from app start, so at 120 seconds since startup this gives 180, and it is
    /// clamped so it stays at 0 afterwards.
    /// </summary>
    public static float RemainSecondToOpenFestivalLevl =>
        Mathf.Clamp(SecondToOpenFestivalLevel - Time.realtimeSinceStartup, 0f, SecondToOpenFestivalLevel);

    /// <summary>
    /// All returns true on an empty list, so this is also true before InitData has run.
    /// </summary>
    public static bool AllLevelClear =>
        FestivalLevelData.All(a => a == 2);

    public static bool ReadyToOpen =>
        Mathf.Approximately(RemainSecondToOpenFestivalLevl, 0f);

    public static void Initialize()
    {
        GameManager.OnGameManagerReady.Subscribe(_ =>
        {
            InitData();
            GameManager.OnLevelFirstClear.Subscribe(n =>
            {
                if (GameManager.CurrentFestivalLevel > -1)
                {
                    // A treasure is counted only when the level moves to 2 for the first time, so
                    // repeat events for the same index add nothing.
                    if (FestivalLevelData[n] != 2)
                    {
                        GameManager.TreasureCounter += 1;
                    }
                    FestivalLevelData[n] = 2;
                    // The bounds check skips the last level, and "< 1" keeps a successor already
                    // at 1 or 2 from being lowered.
                    if (n + 1 < FestivalLevelData.Count && FestivalLevelData[n + 1] < 1)
                    {
                        FestivalLevelData[n + 1] = 1;
                    }
                    SaveHandler.SetSystemData(SAVE_SF_LEVELDATA, FestivalLevelData);
                }
            });
        });
    }

    public static void InitData()
    {
        foreach (var info in GameManager.FestivalLevelInfos)
        {
            FestivalLevelData.Add(0);
        }
        FestivalLevelData[0] = 1;
        // The freshly built list, with index 0 set to 1, is passed as the default for the saved
        // lookup.
        FestivalLevelData = SaveHandler.GetSystemData(SAVE_SF_LEVELDATA, FestivalLevelData);
    }

    public static void ShowTimerPanel(bool bFirstIn, bool bShowOpen)
    {
        if (!bFirstIn)
        {
            MessageBroker.Default.Publish(new ShowSpringFestivalOpenMsg()
            {
                bShowOpen = bShowOpen
            });
        }
        else
        {
            // On first entry the panel appears only once, and the flag is cleared before the
            // message is published.
            if (bFirstIn && bFirstShowTimerPanel)
            {
                bFirstShowTimerPanel = false;
                MessageBroker.Default.Publish(new ShowSpringFestivalOpenMsg()
                {
                    bShowOpen = bShowOpen
                });
            }
        }
    }

    public static void GetAllLevelClearReward()
    {
        // The saved flag defaults to true and is set false before the key panel opens, so the
        // reward is granted only once.
        if (AllLevelClear && SaveHandler.GetSystemData(SAVE_SF_GETREWARD, true))
        {
            GameAnalysis.SendEvent("春节关卡通关");
            SaveHandler.SetSystemData(SAVE_SF_GETREWARD, false);
            GameManager.ShowGetKeyPanel(2);
        }
    }
}
