/// <summary>
/// Dynamic is the index of the main level whose clear opens the park and the festival.
/// </summary>
public enum LevelSelectMode
{
    Dynamic = 4,
}
