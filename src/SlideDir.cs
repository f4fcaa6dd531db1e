/// <summary>
/// Axis of a slide, either X or Y.
/// </summary>
public enum SlideDir
{
    X,
    Y,
}
