/*
 * Rebuilds the level when its node completes by clearing the scene roots and creating every loaded
 * UI and game asset again. Nothing is reset once the level is marked cleared.
 */
using UnityEngine;

[NodeAttribute(NodeAttribute.NodeType.Action, "重置关卡(重新载入预物体)")]
public class ForceResetLevelAction : NodeCompleteAction
{
    public override void OnComplete()
    {
        if (LevelFinishAction.bCleared)
        {
            FinishActing = true;
            return;
        }

        MainSceneController.Instance.ClearRoots();

        foreach (var ui in AssetsHandler.LoadedUiAssets)
        {
            MainSceneController.Instance.InstantiateUiAsset(ui);
        }

        foreach (var game in AssetsHandler.LoadedGameAssets)
        {
            MainSceneController.Instance.InstantiateGameAsset(game);
        }

        FinishActing = true;
    }
}
