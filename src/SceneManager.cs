/// <summary>
/// Singleton holding the current scene tag, which starts as SceneMain, its only value.
/// </summary>
public class SceneManager : Util.Singleton<SceneManager>
{
    public enum SCENETAG
    {
        SceneMain
    }

    public SCENETAG SceneTag = SCENETAG.SceneMain;
}
