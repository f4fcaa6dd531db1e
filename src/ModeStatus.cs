/// <summary>
/// A level's state in the level data; a cleared level is stored as 2.
/// </summary>
public enum ModeStatus
{
    Locked = 0,
    InProcess = 1,
}
