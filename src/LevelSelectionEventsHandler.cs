/*
 * Broadcasts a selected level number through one static subject.
 */
using UniRx;
using UnityEngine;

public static class LevelSelectionEventsHandler
{
    public static readonly Subject<int> OnLevelSelected = new Subject<int>();
}
