/*
 * Wraps one UserBaseModels instance that Init creates and exposes get/set pairs over its fields.
 * Every accessor dereferences m_UserBase, so Init must run first. getUserData copies the fields
 * into a new UserInfo, and setUserData writes one back through the setters. A few setters do more
 * than store a value: addGold refuses to spend below zero, addExp raises the level, and
 * setSoundState also sets audio volumes.
 */
using UnityEngine;
using LitJson;

public class UserBaseInfoControl : ControlsBase<UserBaseInfoControl>
{
    UserBaseModels m_UserBase;
    /// <summary>
    /// Guards Init, so repeated calls keep the existing model and do not register listeners again.
    /// </summary>
    bool m_IsInit = false;


    public void Init()
    {
        if (!m_IsInit)
        {
            m_IsInit = true;
            m_UserBase = new UserBaseModels();
            InitEventListener();

        }
    }

    public void InitEventListener()
    {
    }

    public void RemoveEventListener()
    {
    }
    public UserInfo getUserData()
    {
        UserInfo info = new UserInfo();
        info.UserId = getUserId();
        info.UserName = getName();
        info.Gold = getGold();
        info.Exp = getExp();
        info.Lv = getLv();
        info.UnlockCarLv = getUnlockCarLv();
        info.SecondGold = getSecondGold();
        info.SpeedUpTime = getSpeedUpTime();
        info.RealTimeStamp = getRealTimeStamp();
        info.BuyCarCount = getBuyCarCount();
        info.AdsState = getAdsState();
        info.SoundState = getSoundState();
        info.VibrationState = getVibrationState();
        info.GuideStep = getGuideStep();
        return info;

    }
    /// <summary>
    /// Because this goes through the setters, setSoundState applies volumes as a side effect. Gold
    /// is set directly with no range check.
    /// </summary>
    public void setUserData(UserInfo info)
    {
        setUserId(info.UserId);
        setName(info.UserName);
        setGold(info.Gold);
        setLv(info.Lv);
        setExp(info.Exp);
        setUnlockCarLv(info.UnlockCarLv);
        setSecondGold(info.SecondGold);
        setSpeedUpTime(info.SpeedUpTime);
        setRealTimeStamp(info.RealTimeStamp);
        setBuyCarCount(info.BuyCarCount);
        setAdsState(info.AdsState);
        setSoundState(info.SoundState);
        setVibrationState(info.VibrationState);
        setGuideStep(info.GuideStep);

    }
    public void setName(string name)
    {
        m_UserBase.UserName = name;
    }
    public string getName()
    {
        return m_UserBase.UserName;
    }
    public void setUserId(string id)
    {
        m_UserBase.UserId = id;
    }
    public string getUserId()
    {
        return m_UserBase.UserId;
    }

    /// <summary>
    /// Spending is checked and gains are not. With Gold 100, num -30 gives 70 and returns true. num
    /// -150 would give -50, so a tip is shown, false is returned and Gold stays 100. Zero or
    /// positive amounts are always added.
    /// </summary>
    public bool addGold(double num)
    {
        if (num < 0)
        {
            if (m_UserBase.Gold + num >= 0)
            {
                m_UserBase.Gold += num;
                return true;
            }
            else
            {
                ControlsBase<PopDialogControl>.Instance.popTipsView("金币不足");
                return false;
            }
           
        }
        else
        {
            m_UserBase.Gold += num;
        }
        return true;
    }
    public void setGold(double num)
    {
        m_UserBase.Gold = num;
    }
    public double getGold()
    {
        return m_UserBase.Gold;
    }
    /// <summary>
    /// The threshold is the current level times 8, and at most one level is gained per call. From
    /// Lv 3 (threshold 24) with Exp 20, adding 10 gives 30, which becomes Lv 4 with Exp 6. From Lv
    /// 1, adding 30 gives Lv 2 with Exp 22. RefreshView runs either way.
    /// </summary>
    public void addExp(int num)
    {
        m_UserBase.Exp += num;
        int lvNum = getLv() * 8;
        if (m_UserBase.Exp >= lvNum)
        {
            setLv(getLv() + 1);
            m_UserBase.Exp = m_UserBase.Exp - lvNum;
            GameView.Instance.LvUp();
        }
        GameView.Instance.RefreshView();
    }
    public void setExp(int num)
    {
        m_UserBase.Exp = num;
    }
    public int getExp()
    {
        return m_UserBase.Exp;
    }
    public void setLv(int num)
    {
        m_UserBase.Lv = num;
    }
    public int getLv()
    {
        return m_UserBase.Lv;
    }
    public void setUnlockCarLv(int num)
    {
        m_UserBase.UnlockCarLv = num;
    }
    public int getUnlockCarLv()
    {
        return m_UserBase.UnlockCarLv;
    }
    public void setSecondGold(double num)
    {
        m_UserBase.SecondGold = num;
    }
    public double getSecondGold()
    {
        return m_UserBase.SecondGold;
    }
    public void setSpeedUpTime(int num)
    {
        m_UserBase.SpeedUpTime = num;
    }
    public int getSpeedUpTime()
    {
        return m_UserBase.SpeedUpTime;
    }

    public void setRealTimeStamp(long num)
    {
        m_UserBase.RealTimeStamp = num;
    }
    public long getRealTimeStamp()
    {
        return m_UserBase.RealTimeStamp;
    }
    public void setBuyCarCount(int[] array)
    {
        m_UserBase.BuyCarCount = array;
    }
    public int[] getBuyCarCount()
    {
        return m_UserBase.BuyCarCount;
    }
    public void setAdsState(bool state)
    {
        m_UserBase.AdsState = state;
    }
    public bool getAdsState()
    {
        return m_UserBase.AdsState;
    }
    public void setSoundState(bool state)
    {
        m_UserBase.SoundState = state;
        // On sets both volumes and GameSet.m_toggleMusicEffect to 1, and off sets them all to 0.
        if (state)
        {
            AudioManager.SetBGMVolume(1f);
            AudioManager.SetEffectVolum(1f);
            GameSet.m_toggleMusicEffect = 1f;
        }
        else
        {
            AudioManager.SetBGMVolume(0f);
            AudioManager.SetEffectVolum(0f);
            GameSet.m_toggleMusicEffect = 0f;
        }
    }
    public bool getSoundState()
    {
        return m_UserBase.SoundState;
    }
    public void setVibrationState(bool state)
    {
        m_UserBase.VibrationState = state;
    }
    public bool getVibrationState()
    {
        return m_UserBase.VibrationState;
    }
    public void setGuideStep(int step)
    {
        m_UserBase.GuideStep = step;

    }
    public int getGuideStep()
    {
        return m_UserBase.GuideStep;

    }

}
