/// <summary>
/// Names the default sound effects, one per member, from click to key-ready.
/// </summary>
public enum AudioTypeDefault
{
    Audio_Click,
    Audio_Success,
    Audio_Correct,
    Audio_Wrong,
    Audio_Bubble,
    Audio_LevelUp,
    Audio_SetPlant,
    Audio_GetKey,
    Audio_KeyReady,
}
