/// <summary>
/// Build indices of the scenes, as SceneManager.LoadScene takes them.
/// </summary>
public enum SceneBuildOrder
{
    Loading = 0,
    MainScene = 1,
}
