using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Saves the profile and every car to save.json under Application.persistentDataPath and reads
/// them back on start.
/// </summary>
public class SaveDataManager : Util.Singleton<SaveDataManager>
{
    public class SaveData
    {
        public UserInfo User;
        public List<CarInfo> Cars;
    }

    string GetPath()
    {
        return Application.persistentDataPath + "/save.json";
    }

    /// <summary>
    /// Without a save file the new player's profile stays.
    /// </summary>
    public void ReadData()
    {
        if (!File.Exists(GetPath()))
        {
            return;
        }
        SaveData data = JsonMapper.ToObject<SaveData>(File.ReadAllText(GetPath()));
        ControlsBase<UserBaseInfoControl>.Instance.setUserData(data.User);
        ControlsBase<CarControl>.Instance.m_dictCarInfo = new Dictionary<int, CarInfo>();
        foreach (CarInfo info in data.Cars)
        {
            ControlsBase<CarControl>.Instance.m_dictCarInfo[info.Id] = info;
        }
    }

    /// <summary>
    /// Writes the file only: the profile in memory keeps the stamp and boost time it was loaded
    /// with.
    /// </summary>
    public void SaveDate()
    {
        SaveData data = new SaveData();
        data.User = ControlsBase<UserBaseInfoControl>.Instance.getUserData();
        data.User.RealTimeStamp = TimeUtil.GetTimeStamp(true);
        data.User.SpeedUpTime = (int)ViewBase<GameView>.Instance.m_SpeedUpTime;
        data.Cars = new List<CarInfo>();
        foreach (Car car in ControlsBase<CarControl>.Instance.m_dictCarObj.Values)
        {
            CarInfo info = new CarInfo();
            info.Id = car.m_CarId;
            info.parkId = car.m_ParkSpaceId;
            info.Lv = car.m_CarLv;
            info.price = car.m_CarPrice;
            info.isRun = car.m_IsRun;
            data.Cars.Add(info);
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetPath(), JsonMapper.ToJson(data));
    }
}
