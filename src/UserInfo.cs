/// <summary>
/// The player's profile as it is saved.
/// </summary>
public class UserInfo
{
    public string UserId;
    public string UserName;
    public double Gold;
    public int Exp;
    public int Lv;
    public int UnlockCarLv;
    public double SecondGold;
    public int SpeedUpTime;
    public long RealTimeStamp;
    public int[] BuyCarCount;
    public bool AdsState;
    public bool SoundState;
    public bool VibrationState;
    public int GuideStep;
}
