/*
 * Preloads Addressable GameObjects for each loading scene and reports progress. On entering the
 * loading scene, background loads are settled and assets no longer listed by GameManager are
 * released. A coroutine chain then loads the UI list and then the game list, one asset per step,
 * reusing anything already in AssetDic. Each step updates the counters read by LoadingProgress,
 * and OnAssetsLoadingFinish fires when the chain ends. Initialize has to run before the scene
 * events fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public static class AssetsHandler
{
    /// <summary>
    /// Per-round views of the assets loaded for UI and game, emptied by ReleaseAssets and refilled
    /// by the loading chain.
    /// </summary>
    private static Dictionary<AssetReference, GameObject> UiAssetsDic =
        new Dictionary<AssetReference, GameObject>();

    private static Dictionary<AssetReference, GameObject> GameAssetsDic =
        new Dictionary<AssetReference, GameObject>();

    private static readonly Subject<Unit> onAssetsLoadingFinish = new Subject<Unit>();

    private static int totalLoadingAssetsCount;

    private static int currentLoadedAssetsCount;

    private static float currentAssetsLoadingProgress;

    /// <summary>
    /// Every asset held across rounds, keyed by reference; the cache checks and both views read
    /// from it.
    /// </summary>
    private static Dictionary<AssetReference, GameObject> AssetDic =
        new Dictionary<AssetReference, GameObject>();

    /// <summary>
    /// Background loads for GameManager.PendingAssets, settled and replaced on the next loading
    /// scene.
    /// </summary>
    private static Dictionary<AssetReference, AsyncOperationHandle<GameObject>> PendingDic =
        new Dictionary<AssetReference, AsyncOperationHandle<GameObject>>();

    /// <summary>
    /// Finished assets plus the current one's fraction, over the total. Example: 4 total, 2
    /// finished, current at 0.5 gives (0.5 + 2) / 4 = 0.625. With nothing to load it reports 1.
    /// </summary>
    public static float LoadingProgress
    {
        get
        {
            if (totalLoadingAssetsCount != 0)
                return (currentAssetsLoadingProgress + currentLoadedAssetsCount) / totalLoadingAssetsCount;

            return 1;
        }
    }

    public static List<GameObject> LoadedGameAssets => GameAssetsDic.Values.ToList();
    public static List<GameObject> LoadedUiAssets => UiAssetsDic.Values.ToList();

    public static IObservable<Unit> OnAssetsLoadingFinish => onAssetsLoadingFinish.AsObservable();

    public static void Initialize()
    {
        GameManager.OnEnterLoadingScene.Subscribe(_ =>
        {
            totalLoadingAssetsCount = GameManager.PreloadingUiAssets.Count +
                                      GameManager.PreloadingGameAssets.Count;

            //釋放reletive 的 asset
            foreach (var pending in PendingDic.Where(n => !AssetDic.ContainsKey(n.Key)))
            {
                // Finished background loads join the cache before ReleaseAssets decides what to
                // keep; unfinished ones are released, not waited on.
                if (pending.Value.IsDone)
                    AssetDic.Add(pending.Key, pending.Value.Result);
                else
                    Addressables.Release(pending.Value);
            }

            ReleaseAssets();

            // New background loads start only for references not already cached.
            PendingDic = GameManager
                .PendingAssets
                .Where(n => !AssetDic.ContainsKey(n))
                .ToDictionary(n => n,
                    n => n.LoadAssetAsync<GameObject>());

            // The finish event is raised once the whole coroutine, UI then game assets, has ended.
            Observable.FromCoroutine(
                    (_ => LoadUiAsset())
                )
                .Subscribe(_ => onAssetsLoadingFinish.OnNext(new Unit()));
        });

        GameManager.OnEnterMainScene.Subscribe(_ =>
        {
            // Counters reset on the main scene, so the next loading round counts from zero.
            currentLoadedAssetsCount = 0;
            currentAssetsLoadingProgress = 0;
        });
    }

    private static void ReleaseAssets()
    {
        // Keeps any asset still named in one of the three GameManager lists; the ToList snapshot
        // lets entries be removed while looping.
        foreach (var asset in AssetDic.Where(n =>
                     !GameManager.PreloadingGameAssets.Contains(n.Key) &&
                     !GameManager.PreloadingUiAssets.Contains(n.Key) &&
                     !GameManager.PendingAssets.Contains(n.Key)).ToList())
        {
            asset.Key.ReleaseInstance(asset.Value);
            AssetDic.Remove(asset.Key);
        }

        // Emptied because the chain re-adds every listed asset, and Dictionary.Add would throw on
        // a leftover key.
        UiAssetsDic.Clear();
        GameAssetsDic.Clear();
    }

    /// <summary>
    /// Walks the UI list recursively, one index per nested coroutine, then hands over to the game
    /// list.
    /// </summary>
    private static IEnumerator LoadUiAsset(int index = 0)
    {
        if (index >= GameManager.PreloadingUiAssets.Count)
        {
            yield return LoadGameAsset();
            yield break;
        }

        // Drops the previous asset's fraction so it is not added on top of the new count.
        currentAssetsLoadingProgress = 0;

        // A cached asset counts as loaded at once, without waiting a frame.
        if (AssetDic.ContainsKey(GameManager.PreloadingUiAssets[index]))
        {
            currentLoadedAssetsCount++;
            UiAssetsDic.Add(GameManager.PreloadingUiAssets[index], AssetDic[GameManager.PreloadingUiAssets[index]]);

            yield return LoadUiAsset(index + 1);
            yield break;
        }

        var handle = GameManager.PreloadingUiAssets[index].LoadAssetAsync<GameObject>();
        // Polled once per frame so LoadingProgress follows the handle.
        while (!handle.IsDone)
        {
            currentAssetsLoadingProgress = handle.PercentComplete;
            yield return null;
        }

        // A loaded asset is held for later screens; a failed load is released and skipped, and the
        // chain goes on with the next asset.
        currentLoadedAssetsCount++;
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            currentAssetsLoadingProgress = 0;
            UiAssetsDic.Add(GameManager.PreloadingUiAssets[index], handle.Result);
            AssetDic.Add(GameManager.PreloadingUiAssets[index], handle.Result);
        }
        else
        {
            Addressables.Release(handle);
        }
        yield return LoadUiAsset(index + 1);
    }

    /// <summary>
    /// Same step as LoadUiAsset for the game list; its end finishes the whole chain.
    /// </summary>
    private static IEnumerator LoadGameAsset(int index = 0)
    {
        if (index >= GameManager.PreloadingGameAssets.Count)
            yield break;

        currentAssetsLoadingProgress = 0;

        if (AssetDic.ContainsKey(GameManager.PreloadingGameAssets[index]))
        {
            currentLoadedAssetsCount++;
            GameAssetsDic.Add(GameManager.PreloadingGameAssets[index], AssetDic[GameManager.PreloadingGameAssets[index]]);

            yield return LoadGameAsset(index + 1);
            yield break;
        }

        var handle = GameManager.PreloadingGameAssets[index].LoadAssetAsync<GameObject>();
        while (!handle.IsDone)
        {
            currentAssetsLoadingProgress = handle.PercentComplete;
            yield return null;
        }

        // On failure the handle is released and the next game asset loads.
        currentLoadedAssetsCount++;
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            currentAssetsLoadingProgress = 0;
            GameAssetsDic.Add(GameManager.PreloadingGameAssets[index], handle.Result);
            AssetDic.Add(GameManager.PreloadingGameAssets[index], handle.Result);
        }
        else
        {
            Addressables.Release(handle);
        }
        yield return LoadGameAsset(index + 1);
    }
}
