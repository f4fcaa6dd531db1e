/*
 * Per-level asset with addressable game and added UI references, a UI replacement flag, localized
 * texts, an element flag and an IQ value. MLT_Asset wraps one MultiLanguageText as a shareable
 * asset.
 */
using System.Collections.Generic;
using UnityEngine.AddressableAssets;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelInfo", menuName = "LevelInfo")]

public class LevelInfo : ScriptableObject
{
	public List<AssetReference> GameAssetsRefernces;
	public List<AssetReference> AdditionUiAssetsReferences;

	public bool ReplaceOriginalUi;
	public MultiLanguageText InGameDescription;
	public MultiLanguageText SubTipMessage;
	public MultiLanguageText TipMessage;
	public MultiLanguageText LevelClearMessage;
	public bool HasElement;
	public int IQ;
}
[CreateAssetMenu(menuName = "MLT")]
public class MLT_Asset : ScriptableObject
{
	public MultiLanguageText MLT;
}
