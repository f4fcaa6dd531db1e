/*
 * Static UniRx subjects carry in-game events from publishers calling OnNext to any subscribers,
 * with no state kept between events.
 */
using System;
using UniRx;
using UnityEngine;

public static class InGameEventsHandler
{
    /// <summary>
    /// Read-only view of the main return-button subject.
    /// </summary>
    public static IObservable<Unit> OnReturn => OnReturnButtonClick_Main.AsObservable();

    public static readonly Subject<Unit> OnLevelClear = new Subject<Unit>();

    public static readonly Subject<Unit> OnLevelSkip = new Subject<Unit>();

    public static readonly Subject<Unit> OnReset = new Subject<Unit>();

    public static readonly Subject<Unit> OnReturnButtonClick_Main = new Subject<Unit>();

    public static readonly Subject<Unit> OnSignupButtonClick = new Subject<Unit>();

    public static readonly Subject<Unit> OnEnterNextLevel = new Subject<Unit>();

    public static readonly Subject<LevelResult> OnShowLevelResult = new Subject<LevelResult>();

    /// <summary>
    /// Result payload; Serializable lets Unity store it in serialized fields.
    /// </summary>
    [Serializable]
    public class LevelResult
    {
        public Vector3 ShowPosition;
        public bool IsClear;
    }

    public static readonly Subject<Unit> OnTipButtonClick = new Subject<Unit>();
    public static readonly Subject<Unit> OnTitleButtonClick = new Subject<Unit>();

    public static readonly Subject<Unit> OnEnterShop = new Subject<Unit>();
    
}
