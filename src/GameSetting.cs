/*
 * Editor-created settings asset that groups addressable UI references per screen, the main, extra
 * and festival level lists, message assets and hang-up settings. ParkDiaglogData pairs a name with
 * a list of dialog assets.
 */
using System.Collections.Generic;
using Unity.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "GameSetting", fileName = "GameSetting", order = 0)]
public class GameSetting : ScriptableObject
{
	public List<AssetReference> LevelSelectionUiReferences;
	public List<AssetReference> InGameUiReferences;
	public List<AssetReference> HangupUiReferences;
	public List<AssetReference> FestivalLevelSelectionUiReferences;

	[Space(10)]
	public List<LevelInfo> LevelInfos;
	public List<MLT_Asset> MessageAssets;
	[Space(10)]
	public List<ExtraLevelInfos> ExtraLevelInfos;
	[Space(10)]
	public List<LevelInfo> FestivalLevelInfos;
	public HangUpSetting hangUpSetting;

}
[System.Serializable]
public class ParkDiaglogData
{
	public string name;
	public List<MLT_Asset> dialogs;
	/// <summary>
	/// Starts dialogs as an empty list, so code adding dialogs to a new instance never meets null.
	/// </summary>
	public ParkDiaglogData()
	{
		dialogs = new List<MLT_Asset>();

	}
}
