/// <summary>
/// The profile in memory, starting with a new player's values.
/// </summary>
public class UserBaseModels : UserInfo
{
    public UserBaseModels()
    {
        Lv = 1;
        UnlockCarLv = 1;
        BuyCarCount = new int[30];
        SoundState = true;
        VibrationState = true;
        Gold = 300;
    }
}
