/*
 * Base for the xUnit game tests. The constructor points the save folder at a temp directory, wipes
 * it and resets the world without a Player, and Dispose resets the world again. A test then starts
 * play with Restart() for a fresh profile, or with StartWithSave, which writes save.json before
 * the Player is built. Parallel runs are turned off at assembly level because the save path, the
 * Random seed and the singleton fields are static and shared by every test.
 */
using System;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh scene and fresh game state: the stand-in's world, tweens and
/// Time.timeScale, the game's singletons and an empty save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Null until Restart(true) or StartWithSave builds a Player; Run, Screen and View all go
    /// through it.
    /// </summary>
    protected Player m_Player;

    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "carmerge-tests");
        if (Directory.Exists(Application.persistentDataPath))
        {
            Directory.Delete(Application.persistentDataPath, true);
        }
        // Passing false leaves no Player, so a test can still write a save before the game starts.
        Restart(false);
    }

    /// <summary>
    /// A new session of the game: a new world and new singletons; the save folder stays.
    /// </summary>
    protected void Restart(bool start = true)
    {
        PlayerLoop.Reset();
        // A fixed seed makes random choices repeat the same way in every run.
        UnityEngine.Random.InitState(7);
        foreach (Type type in typeof(GameView).Assembly.GetTypes())
        {
            for (Type base_ = type.BaseType; base_ != null; base_ = base_.BaseType)
            {
                // Open generic bases are skipped because a static field on a type with unbound
                // parameters can't be set; only closed Singleton<T> bases have a real s_Instance
                // to clear.
                if (!base_.ContainsGenericParameters && base_.IsGenericType && base_.GetGenericTypeDefinition() == typeof(Util.Singleton<>))
                {
                    base_.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
        }
        m_Player = start ? new Player() : null;
    }

    /// <summary>
    /// Writes a save file as the game would have left it, then starts the game.
    /// </summary>
    protected void StartWithSave(UserInfo user, params CarInfo[] cars)
    {
        if (user.BuyCarCount == null)
        {
            // Thirty purchase counters; ParkTests reads index 0 as the count after three level-1
            // buys.
            user.BuyCarCount = new int[30];
        }
        SaveDataManager.SaveData data = new SaveDataManager.SaveData();
        data.User = user;
        data.Cars = new System.Collections.Generic.List<CarInfo>(cars);
        Directory.CreateDirectory(Application.persistentDataPath);
        // The Player is created only after the file exists, so the game finds the save when it
        // loads.
        File.WriteAllText(Application.persistentDataPath + "/save.json", JsonMapper.ToJson(data));
        m_Player = new Player();
    }

    /// <summary>
    /// Guide step 7 is the default because the tutorial test shows the guide gone once the step
    /// reaches 7.
    /// </summary>
    protected static UserInfo Profile(int lv, int unlock, double gold, int guideStep = 7)
    {
        UserBaseModels user = new UserBaseModels();
        user.Lv = lv;
        user.UnlockCarLv = unlock;
        user.Gold = gold;
        user.GuideStep = guideStep;
        return user;
    }

    protected static CarInfo SavedCar(int id, int park, int lv, bool run = false)
    {
        CarInfo car = new CarInfo();
        car.Id = id;
        car.parkId = park;
        car.Lv = lv;
        // A saved price of 100 is what selling halves to the 50 that SellPaysHalfThePrice expects.
        car.price = 100;
        car.isRun = run;
        return car;
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            // The command text is the failure message, so a refused command names itself.
            Assert.True(m_Player.Run(command), command);
        }
    }

    protected string Screen => m_Player.Screen();

    protected GameView View => m_Player.m_View;

    protected UserBaseInfoControl User => ControlsBase<UserBaseInfoControl>.Instance;

    protected static Car CarIn(int space)
    {
        int id = ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[space].m_CarId;
        // A car id of 0 marks an empty space.
        return id == 0 ? null : ControlsBase<CarControl>.Instance.m_dictCarObj[id];
    }

    protected Transform Find(string path)
    {
        return View.transform.Find(path);
    }

    protected string Tip()
    {
        Transform tips = View.transform.Find("SecPage/Tips(Clone)");
        // Null when no Tips clone is under SecPage, which is how the fade test sees the tip end.
        return tips == null ? null : tips.Find("content").GetComponent<UnityEngine.UI.Text>().text;
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
    }
}
