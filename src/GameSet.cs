/// <summary>
/// Holds one shared, settable float that starts at 1.
/// </summary>
public static class GameSet
{
    public static float m_toggleMusicEffect = 1f;
}
