/*
 * A ScriptableObject asset that holds the per-level IQ thresholds and player art. It also holds,
 * for each element, its level info and a list of dress sprites with unlock and in-use flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "LevelUpsetting")]
public class HangUpSetting : ScriptableObject
{
    public List<LevelUpData> levelUpDatas;

    [Space(10)]
    public List<ElementDressDataSetting> elementDressDataSettings;
}


[Serializable]
public class LevelUpData
{
    public int IQToThisLevel;
    public MLT_Asset PlayerTitle;
    
    public Sprite PlayerSprite;
    public Sprite PlayerHeadSprite;
}

[Serializable]
public class ElementDressDataSetting
{
    [HideInInspector]
    public string name;
    public MLT_Asset ElementName;
    public LevelInfo LevelInfo;
    public List<DressDataSetting> dressDataSettings;
}

[Serializable]
public class DressDataSetting
{
    public Sprite sprite;
    public bool bUnlock;
    public bool bUsing;
}
