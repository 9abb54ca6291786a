/*
 * Runs the main play screen of an idle car game. At startup it restores saved cars onto parking
 * spaces and the road, then grants offline gift cars. Afterwards, Update runs timers that spawn
 * pig bonuses and gift cars and that end speed-ups. CalculationSecondGold derives gold per second
 * from the cars on the road, adding 10% while every start light is lit and doubling during
 * speed-up. Buying, gifting and levelling up put new Car objects into the first empty ParkSpace,
 * register them with the shared CarControl and CarParkControl singletons, and then save. Speed-up
 * sets Time.timeScale to 2, so tween durations here are multiplied by Time.timeScale to keep their
 * real length under DOTween's default scaled timing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class GameView : ViewBase<GameView>
{
    public Canvas m_Canvas;
    public Image m_Recycl;
    public Image m_Goal;
    public GameObject m_Gold;
    public Text m_TotalGold;
    public Text m_SecondGold;
    public GameObject m_Brand_1;
    public GameObject m_Brand_2;
    GameObject m_BrandEffect;
    public Text m_BrandTxt;
    public Text m_Lv;
    public Image m_ExpFill;
    public Text m_BuyCarNeedGold;
    public GameObject m_BuyCarBtn;
    public GameObject m_ShopBtn;
    public GameObject m_SpeedUp;
    public GameObject m_SpeedUpVideo;
    public GameObject m_SpeedUpTimePanle;
    public Text m_SpeedUpTimeTxt;
    public GameObject m_SpeedUpEffect;
    public GameObject m_StartArea;
    /// <summary>
    /// One start light per player level, at most 10; the last lights in the list are lit for cars
    /// on the road, and the bonus holds once road cars reach the light count.
    /// </summary>
    public List<GameObject> m_StartList = new List<GameObject>();
    /// <summary>
    /// Parking spaces in display order; index i is registered as ParkSpace id i + 1 once it is
    /// opened.
    /// </summary>
    public GameObject[] m_CarPark;
    public GameObject m_CarRoad;
    public GameObject m_Shrink;

    public int m_PickCarId;
    public bool m_IsTouchCar;
    public bool m_IsDrag;
    /// <summary>
    /// Remaining speed-up time in real seconds, counted down in Update and extended by
    /// SpeedUpStart.
    /// </summary>
    public float m_SpeedUpTime;
    public bool m_IsSpeedUp;
    public bool m_IsCollect;
    /// <summary>
    /// Whether the all-lights bonus is on; written only through SetBonusState and read by
    /// CalculationSecondGold.
    /// </summary>
    bool m_IsBonus;
    /// <summary>
    /// Seconds gathered toward the next pig, compared with m_PigBonusInterval, which starts at 15
    /// and is redrawn after each pig.
    /// </summary>
    float m_PigBonusTime;
    float m_PigBonusInterval = 15f;
    /// <summary>
    /// Real seconds gathered toward the next gift car; the interval is recomputed in Start from the
    /// unlocked car level.
    /// </summary>
    float m_GifCarTime;
    float m_GiftCarInterval = 60f;

    void Start()
    {
        // InitGame runs first because it reads the saved data and fills the park-space dictionary
        // that ShowGuide looks up for its hints.
        InitGame();
        ShowGuide();
        // Example: with car level 5 unlocked the interval is 70 - 10 = 60 seconds, and each
        // further level takes off 2 seconds.
        m_GiftCarInterval = 70 - 2 * ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv();
    }


    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Exit();
        }
        // Both bonus timers run only once the guide has reached step 6. The gift timer divides by
        // timeScale, so it advances in real seconds even during speed-up.
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() >= 6) {
            m_PigBonusTime += Time.deltaTime;
            m_GifCarTime += Time.deltaTime / Time.timeScale;
        }
        
        // Under the timeScale of 2 that SpeedUpStart sets, deltaTime is twice the real frame time.
        // Halving it counts the speed-up down in real seconds. The pig timer gained a full
        // deltaTime above and gives back half here, so it also moves at the real-time rate.
        if (m_IsSpeedUp)
        {
            m_PigBonusTime -= Time.deltaTime / 2;
            if (m_SpeedUpTime > 0)
            {
                m_SpeedUpTime -= Time.deltaTime / 2;
                m_SpeedUpTimeTxt.text = TimeUtil.GetSecondStrings((long)m_SpeedUpTime);
            }
            else
            {
                SpeedUpEnd();
            }
        }
        // After the first pig at 15 seconds, each later interval is a whole number from 30 to 59,
        // because the int overload of Random.Range excludes its upper bound.
        if (m_PigBonusTime >= m_PigBonusInterval)
        {
            m_PigBonusTime = 0;
            m_PigBonusInterval = Random.Range(30, 60);
            PigBonus();
        }
        // The timer resets even when GiftCar places nothing, which happens before guide step 6 or
        // when no space is free.
        if (m_GifCarTime >= m_GiftCarInterval)
        {
            m_GifCarTime = 0;
            GiftCar();
        }

    }
    void InitGame()
    {
        // Controllers are initialised and saved data is read before anything below asks for the
        // level, the cars or the park spaces.
        ControlsBase<UserBaseInfoControl>.Instance.Init();
        ControlsBase<RoadControl>.Instance.LoadCarRgbDefine();
        Util.Singleton<SaveDataManager>.Instance.ReadData();
        
        ControlsBase<PopDialogControl>.Instance.popSecPageDialog("Prefab/Load/Loading");
        RefreshView();
        // The first level + 5 spaces are opened and the rest are hidden; at level 1 that is
        // indices 0 to 5, registered as ids 1 to 6.
        for (int i = 0; i < m_CarPark.Length; i++)
        {
            if (ControlsBase<UserBaseInfoControl>.Instance.getLv() + 5 > i)
            {
                m_CarPark[i].GetComponent<ParkSpace>().m_ParkSpaceId = i + 1;
                m_CarPark[i].transform.Find("CarShadow").gameObject.SetActive(false);
                ControlsBase<CarParkControl>.Instance.AddParkSpace(i + 1, m_CarPark[i].GetComponent<ParkSpace>());
            }
            else
            {
                m_CarPark[i].SetActive(false);
            }
        }
        // One light per level, capped at 10 lights.
        int startNum = ControlsBase<UserBaseInfoControl>.Instance.getLv();
        if (startNum >= 10)
        {
            startNum = 10;
        }
        for (int i = 0; i < startNum; i++)
        {
            GameObject start = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Start/start"));
            start.transform.SetParent(m_StartArea.transform, false);
            m_StartList.Add(start);
        }
        
        int car_i = 0;
        // Each saved car is rebuilt on the space whose id it stored, so every saved parkId must be
        // among the spaces opened above.
        foreach (KeyValuePair<int,CarInfo> kv in ControlsBase<CarControl>.Instance.m_dictCarInfo)
        {
            GameObject car = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Car/Car"));
            car.transform.SetParent(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[kv.Value.parkId].transform, false);
            car.transform.localPosition = new Vector3(0, 20);
            car.GetComponent<Car>().m_CarId = kv.Value.Id;
            car.GetComponent<Car>().m_ParkSpaceId = kv.Value.parkId;
            car.GetComponent<Car>().m_CarLv = kv.Value.Lv;
            car.GetComponent<Car>().m_CarPrice = kv.Value.price;
            car.GetComponent<Car>().InitCar();
            ControlsBase<CarControl>.Instance.AddCar(kv.Value.Id, car.GetComponent<Car>());
            ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[kv.Value.parkId].m_CarId = kv.Value.Id;
            // A running car stays on its space at half alpha with the recover marker shown. A
            // separate RoadCar of the same level drives on the road, keyed in RoadControl by the
            // same car id.
            if (kv.Value.isRun)
            {
                ControlsBase<CarControl>.Instance.m_dictCarObj[kv.Value.Id].m_IsRun = true;
                ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[kv.Value.parkId].m_IsRun = true;
                ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[kv.Value.parkId].transform.Find("recover").gameObject.SetActive(true);
                ControlsBase<CarControl>.Instance.m_dictCarObj[kv.Value.Id].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
                GameObject roadCar = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/RoadCar/RoadCar_" + kv.Value.Lv));
                roadCar.transform.SetParent(m_CarRoad.transform, false);
                roadCar.transform.localPosition = new Vector3(-270, -200);
                roadCar.transform.localScale = Vector3.one;
                roadCar.GetComponent<RoadCar>().m_CarId = ControlsBase<CarControl>.Instance.m_dictCarObj[kv.Value.Id].m_CarId;
                roadCar.GetComponent<RoadCar>().m_CarLv = ControlsBase<CarControl>.Instance.m_dictCarObj[kv.Value.Id].m_CarLv;
                roadCar.GetComponent<RoadCar>().m_ParkSpaceId = ControlsBase<CarControl>.Instance.m_dictCarObj[kv.Value.Id].m_ParkSpaceId;
                // car_i counts every saved car, not only running ones, so a car's road start waits
                // car_i times a random 0.3 to 0.5 s; the third car (car_i 2) waits 0.6 to 1.0 s.
                float interval = Random.Range(0.3f, 0.5f);
                DOTween.Sequence().AppendInterval(car_i * interval * Time.timeScale).AppendCallback(() => {
                    roadCar.transform.DOPlay();
                });
                ControlsBase<RoadControl>.Instance.m_dictRoadCarObj.Add(kv.Value.Id, roadCar.GetComponent<RoadCar>());
            }
            car_i++;
        }

        // With 4 lights, 4 road cars turn on the full sign and the 10% bonus, while 3 road cars
        // show "3/4" instead.
        List<RoadCar> roadCars = ControlsBase<RoadControl>.Instance.GetAllRoadCarObj();
        if (roadCars.Count >= m_StartList.Count)
        {
            m_Brand_1.SetActive(false);
            m_Brand_2.SetActive(true);
            SetBonusState(true);
        }
        else {
            m_Brand_1.SetActive(true);
            m_Brand_2.SetActive(false);
            SetBonusState(false);
            m_BrandTxt.text = roadCars.Count + "/" + m_StartList.Count;
        }
        CalculationSecondGold();
        // With 5 lights and 2 road cars, indices 3 and 4 get the lit sprite and indices 0 to 2 get
        // the unlit one.
        for (int i = 0; i < m_StartList.Count; i++)
        {
            if (i >= m_StartList.Count - roadCars.Count)
            {
                m_StartList[i].GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_start_2");
            }
            else
            {
                m_StartList[i].GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_start_1");
            }
        }

        //_离线收益计算
        long currentTimeStamp = TimeUtil.GetTimeStamp(true);
        // A stored stamp of 0 means there was no earlier session, so no offline time is credited;
        // the difference is compared below with speed-up seconds and 60-second steps.
        long offLineTime = currentTimeStamp - ControlsBase<UserBaseInfoControl>.Instance.getRealTimeStamp();
        if (ControlsBase<UserBaseInfoControl>.Instance.getRealTimeStamp() == 0)
        {
            offLineTime = 0;
        }

        // Speed-up left over from the last session resumes only if it outlasted the absence: 150 s
        // saved and 100 s away resumes 50 s.
        if (ControlsBase<UserBaseInfoControl>.Instance.getSpeedUpTime() - offLineTime > 0)
        {
            SpeedUpStart((int)(ControlsBase<UserBaseInfoControl>.Instance.getSpeedUpTime() - offLineTime));
        }

        // One gift car per full minute beyond the first. 150 s gives two (150→90→30), while
        // exactly 120 s gives one because the test is strictly greater than 60. Each call fills at
        // most one free space and does nothing before guide step 6.
        while (true)
        {
            if (offLineTime > 60)
            {
                offLineTime -= 60;
                GiftCar();
            }
            else {
                break;
            }
        }

        // m_Shrink is shown a tenth of a second after setup.
        DOTween.Sequence().AppendInterval(0.1f * Time.timeScale).AppendCallback(() => {
            m_Shrink.SetActive(true);
        });
    }

    /// <summary>
    /// The effect is destroyed and rebuilt under m_Brand_2 on every call, whatever the state. It is
    /// seen only while m_Brand_2 is active, since a child of an inactive object is inactive too.
    /// </summary>
    public void SetBonusState(bool state) {
        m_IsBonus = state;
        if (m_BrandEffect != null) {
            Destroy(m_BrandEffect);
        }
        m_BrandEffect = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Racing_Full_Effect_01"));
        m_BrandEffect.transform.SetParent(m_Brand_2.transform,false);
    }
    public void CalculationSecondGold()
    {
        // Each road car earns 25 × 2^(lv-1) divided by 6 - 0.25 × lv, with the divisor floored at
        // 1. Level 1 gives 25 / 5.75 ≈ 4.35, level 4 gives 200 / 5 = 40, and from level 20 on a
        // car earns the full 25 × 2^(lv-1).
        List<RoadCar> lstCar = ControlsBase<RoadControl>.Instance.GetAllRoadCarObj();
        double SecondGold = 0;
        for (int i = 0; i < lstCar.Count; i++)
        {
            double d = 25f * Mathf.Pow(2, lstCar[i].m_CarLv - 1);
            double f = -0.25 * lstCar[i].m_CarLv + 6;
            if (f < 1)
            {
                f = 1;
            }
            SecondGold += d / f;
        }
        // The stored rate is the base sum, taken before the display-only bonus and speed-up
        // multipliers below.
        ControlsBase<UserBaseInfoControl>.Instance.setSecondGold(SecondGold);
        if (m_IsBonus)
        {
            // The bonus adds 10% and speed-up then doubles, so a base of 100 shows as 220 with
            // both.
            SecondGold += SecondGold * 0.1;
        }
        if (m_IsSpeedUp)
        {
            SecondGold *= 2;
        }
        m_SecondGold.text = GoldConversion(SecondGold) + "  每秒";
    }
    /// <summary>
    /// Amounts up to 10^6 print in full with group separators. Above each threshold the amount is
    /// divided by a thousandth of that threshold, and the int cast drops the fraction. So 2,500,000
    /// is over 10^6, becomes 2,500 and prints "2,500K"; below the top branch four to six digits
    /// remain before the suffix.
    /// </summary>
    public string GoldConversion(double gold)
    {
        double savegold = gold;
        string ret = savegold.ToString("N0");
        if (gold > Mathf.Pow(10, 27))
        {
            savegold = gold / Mathf.Pow(10, 24);
            ret = ((int)savegold).ToString("N0") + "TT";
        }
        else if (gold > Mathf.Pow(10, 24))
        {
            savegold = gold / Mathf.Pow(10, 21);
            ret = ((int)savegold).ToString("N0") + "BT";
        }
        else if (gold > Mathf.Pow(10, 21))
        {
            savegold = gold / Mathf.Pow(10, 18);
            ret = ((int)savegold).ToString("N0") + "MT";
        }
        else if (gold > Mathf.Pow(10, 18))
        {
            savegold = gold / Mathf.Pow(10, 15);
            ret = ((int)savegold).ToString("N0") + "KT";
        }
        else if (gold > Mathf.Pow(10, 15))
        {
            savegold = gold / Mathf.Pow(10, 12);
            ret = ((int)savegold).ToString("N0") + "T";
        }
        else if (gold > Mathf.Pow(10, 12))
        {
            savegold = gold / Mathf.Pow(10, 9);
            ret = ((int)savegold).ToString("N0") + "B";
        }
        else if (gold > Mathf.Pow(10, 9))
        {
            savegold = gold / Mathf.Pow(10, 6);
            ret = ((int)savegold).ToString("N0") + "M";
        }
        else if (gold > Mathf.Pow(10, 6))
        {
            savegold = gold / Mathf.Pow(10, 3);
            ret = ((int)savegold).ToString("N0") + "K";
        }

        return ret;
    }
    public void LvUp()
    {
        //设置震动
        Vibration();
        AudioManager.PlayEffectAudio("lvup", false, false);
        // Up to level 10 each level-up opens one more space and adds one more light; past level 10
        // it pays gold instead.
        if (ControlsBase<UserBaseInfoControl>.Instance.getLv() <= 10)
        {
            ControlsBase<PopDialogControl>.Instance.popSecPageDialog("Prefab/LvUp/LvUp");
            List<ParkSpace> lstParkSpace = ControlsBase<CarParkControl>.Instance.GetAllParkSpaceObj();
            // The next space follows all registered ones: with 7 registered, m_CarPark[7] is
            // activated as id 8. m_CarPark must therefore hold an entry for every space opened
            // here.
            m_CarPark[lstParkSpace.Count].SetActive(true);
            m_CarPark[lstParkSpace.Count].GetComponent<ParkSpace>().m_ParkSpaceId = lstParkSpace.Count + 1;
            ControlsBase<CarParkControl>.Instance.AddParkSpace(lstParkSpace.Count + 1, m_CarPark[lstParkSpace.Count].GetComponent<ParkSpace>());


            GameObject start = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Start/start"));
            start.transform.SetParent(m_StartArea.transform, false);
            m_StartList.Add(start);

            List<RoadCar> roadCars = ControlsBase<RoadControl>.Instance.GetAllRoadCarObj();
            for (int i = 0; i < m_StartList.Count; i++)
            {
                // The last roadCars.Count lights are lit.
                if (i >= m_StartList.Count - roadCars.Count)
                {
                    m_StartList[i].GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_start_2");
                }
                else
                {
                    m_StartList[i].GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_start_1");
                }
            }
            // The bonus holds only while every light is lit, as everywhere else.
            bool isFull = roadCars.Count >= m_StartList.Count;
            m_Brand_1.SetActive(!isFull);
            m_Brand_2.SetActive(isFull);
            // Unlike InitGame, the count text is refreshed even when the row is full.
            m_BrandTxt.text = roadCars.Count + "/" + m_StartList.Count;
            SetBonusState(isFull);
            CalculationSecondGold();
        }
        else {
            // Above level 10 the reward is one twentieth of the first-purchase price of the
            // highest unlocked car level, capped at level 30; a first price of 2,000 pays 100.
            int max = ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv();
            if (max >= 30) {
                max = 30;
            }
            double gold = ControlsBase<CarControl>.Instance.m_FirstPrice[max - 1] / 20f;
            ControlsBase<UserBaseInfoControl>.Instance.addGold(gold);
            GameObject go = ControlsBase<PopDialogControl>.Instance.popSecPageDialog("Prefab/LvUp/LvUp_Gold");
            go.transform.Find("background").Find("gold").GetComponent<Text>().text = GoldConversion(gold);
        }
    }
    public void ClickBuyCar()
    {
        // Purchases are refused while the guide is at steps 2 to 5.
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() >= 2 && ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6)
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
        }
        else {

            // Every accepted click advances the guide step, even after the guide has ended.
            // ShowGuide reacts only to steps 0 and 2 to 6, so two purchases from step 0 lead to
            // the step 2 hint.
            ControlsBase<UserBaseInfoControl>.Instance.setGuideStep(ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() + 1);
            ShowGuide();
            
            GameObject effect = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Buy_Car_Effect_01"));
            effect.transform.SetParent(m_BuyCarNeedGold.transform.parent, false);
            // The purchase effect is removed after one second.
            DOTween.Sequence().AppendInterval(1f * Time.timeScale).AppendCallback(()=> {
                Object.Destroy(effect);
            });

            // This button always buys a level 1 car.
            BuyCar(1);
        }
    }

    public void BuyCar(int lv, bool isFree = false)
    {
        bool hasFreeSpace = false;
        // Only the first space the enumeration finds empty is tried; the loop breaks after it
        // whether or not the purchase goes through.
        foreach(KeyValuePair<int, ParkSpace> kv in ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj)
        {
            if (kv.Value.m_CarId == 0)
            {
                int carId = 0;

                // If the gold deduction fails, no "no space" tip appears and nothing is bought.
                hasFreeSpace = true;
                // The lowest id from 1 to 15 that no parked car holds is used; if all 15 are
                // taken, carId stays 0.
                for (int i = 1; i <= 15; i++)
                {
                    if (!ControlsBase<CarControl>.Instance.m_dictCarObj.ContainsKey(i))
                    {
                        carId = i;
                        break;
                    }
                }
                // The price depends on how many cars of this level were bought: F, then S, then F
                // × (S/F)^n for n ≥ 2, which the expression below reduces to. With F = 100 and S =
                // 110, the third purchase (n = 2) costs 100 × 1.21 = 121.
                int[] lstBuyCarCount = ControlsBase<UserBaseInfoControl>.Instance.getBuyCarCount();
                double price = 0;
                if (lstBuyCarCount[lv - 1] == 0)
                {
                    price = ControlsBase<CarControl>.Instance.m_FirstPrice[lv - 1];
                }
                else if (lstBuyCarCount[lv - 1] == 1)
                {
                    price = ControlsBase<CarControl>.Instance.m_SecondPrice[lv - 1];
                }
                else
                {
                    price = Mathf.Pow(ControlsBase<CarControl>.Instance.m_FirstPrice[lv - 1], 2) / ControlsBase<CarControl>.Instance.m_SecondPrice[lv - 1] * Mathf.Pow(ControlsBase<CarControl>.Instance.m_SecondPrice[lv - 1] / ControlsBase<CarControl>.Instance.m_FirstPrice[lv - 1], (lstBuyCarCount[lv - 1] + 1));
                }
                // Free cars still pass through addGold with 0, and they do not advance the
                // purchase count below.
                if (isFree)
                {
                    price = 0;
                }
                if (ControlsBase<UserBaseInfoControl>.Instance.addGold(-price))
                {
                    GameObject car = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Car/Car"));
                    car.transform.SetParent(kv.Value.transform, false);
                    car.transform.localPosition = new Vector3(0, 20);
                    car.GetComponent<Car>().m_CarId = carId;
                    car.GetComponent<Car>().m_ParkSpaceId = kv.Key;
                    car.GetComponent<Car>().m_CarLv = lv;
                    car.GetComponent<Car>().m_CarPrice = price;
                    car.GetComponent<Car>().InitCar();
                    car.GetComponent<Image>().DOFade(0.5f, 0);
                    GameObject itemCar = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Car/itemCar"));
                    itemCar.GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/Car_Parking/Car_Parking_" + lv);
                    // Parenting to the buy button first puts the flying icon there. Reparenting it
                    // with its world position kept then lets it move in the park area's local
                    // space to the target space.
                    itemCar.transform.SetParent(m_BuyCarBtn.transform, false);
                    itemCar.transform.SetParent(kv.Value.transform.parent, true);
                    itemCar.transform.localScale = new Vector3(0.35f, 0.35f);
                    itemCar.transform.DOLocalMove(kv.Value.transform.localPosition + new Vector3(0, 20), 0.4f * Time.timeScale);
                    // The real car stays half transparent until the icon lands at 0.4 s and then
                    // turns opaque; the icon is removed at 0.45 s.
                    DOTween.Sequence().AppendInterval(0.4f * Time.timeScale).AppendCallback(() => {
                        car.GetComponent<Image>().DOFade(1, 0);
                    });
                    DOTween.Sequence().AppendInterval(0.45f * Time.timeScale).AppendCallback(() => {
                        Destroy(itemCar);
                    });
                    ControlsBase<CarControl>.Instance.AddCar(carId, car.GetComponent<Car>());
                    kv.Value.m_CarId = carId;
                    if (!isFree)
                    {
                        lstBuyCarCount[lv - 1]++;
                        if (ViewBase<ShopView>.Instance)
                        {
                            ViewBase<ShopView>.Instance.RefreshView(lv - 1);
                        }
                        ControlsBase<UserBaseInfoControl>.Instance.setBuyCarCount(lstBuyCarCount);
                    }
                }

                break;
            }
        }
        if (!hasFreeSpace)
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("没有更多空间");
        }
        // The shop refresh, counter refresh and save run on every call, including when nothing was
        // bought.
        if (ViewBase<ShopView>.Instance)
        {
            ViewBase<ShopView>.Instance.RefreshView();
        }
        RefreshView();
        //保存数据
        Util.Singleton<SaveDataManager>.Instance.SaveDate();
    }
    public void PigBonus()
    {
        GameObject go = null;
        
        // The speed-up variant is chosen only at spawn time, so a pig already on the road keeps
        // its prefab when speed-up starts or ends.
        if (m_IsSpeedUp)
        {
            go = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/RoadCar/SpeedUpPig"));
        }
        else {
            go = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/RoadCar/Pig"));
        }
        go.transform.SetParent(m_CarRoad.transform, false);
        // The pig slides for one second from (-130, 350) down to (-270, -200), the same point
        // where restored road cars start. DOPlay then starts the tweens tied to its transform.
        go.transform.localPosition = new Vector3(-130, 350);
        go.transform.localScale = Vector3.one;

        go.transform.DOLocalMove(new Vector3(-270, -200), 1f * Time.timeScale).SetEase(Ease.Linear);
        DOTween.Sequence().AppendInterval(1f * Time.timeScale).AppendCallback(() => {
            go.transform.DOPlay();
        });
    }

    public void CarGoal(int lv)
    {
        // Scoring a car at guide step 4 moves the guide on to step 5.
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 4)
        {
            ControlsBase<UserBaseInfoControl>.Instance.setGuideStep(5);
            ShowGuide();
        }

        AudioManager.PlayEffectAudio("gold", false, false);
        

        // The payout doubles per level: level 1 pays 25 and level 3 pays 100.
        double gold = 25f * Mathf.Pow(2, lv - 1);
        ControlsBase<UserBaseInfoControl>.Instance.addGold(gold);
        
        GameObject go = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Goal/AddGold"));
        go.transform.Find("num").GetComponent<Text>().text = GoldConversion(gold);
        // The floating label rises by a random 50 to 99 units over one second, starts fading at
        // 0.5 s and is destroyed at 2 s.
        DOTween.Sequence().AppendCallback(()=> {
            int y = Random.Range(50, 100);
            go.transform.DOBlendableLocalMoveBy(new Vector3(0, y), 1f * Time.timeScale);
            DOTween.Sequence().AppendInterval(0.5f * Time.timeScale).AppendCallback(()=> {
                go.transform.Find("Text").GetComponent<Text>().DOFade(0, 1f * Time.timeScale);
                go.transform.Find("Image").GetComponent<Image>().DOFade(0, 1f * Time.timeScale);
                go.transform.Find("num").GetComponent<Text>().DOFade(0, 1f * Time.timeScale);
            });
        }).AppendInterval(2 * Time.timeScale).AppendCallback(()=> {
            Object.Destroy(go);
        });

        // The label appears 50 units above the goal icon.
        go.transform.SetParent(m_Goal.transform.parent, false);
        go.transform.localPosition = m_Goal.transform.localPosition + new Vector3(0, 50);
        RefreshView();
        // Each pulse first resets its start scale, so repeated scoring always pulses from the same
        // base. The gold icon goes 0.9→1→0.9 and the goal goes 1→1.3→1, each leg lasting 0.15 s.
        m_Gold.transform.localScale = new Vector3(0.9f, 0.9f);
        DOTween.Sequence().Append(m_Gold.transform.DOScale(new Vector3(1, 1), 0.15f * Time.timeScale)).Append(m_Gold.transform.DOScale(new Vector3(0.9f, 0.9f), 0.15f * Time.timeScale));
        m_Goal.transform.localScale = Vector3.one;
        DOTween.Sequence().Append(m_Goal.transform.DOScale(new Vector3(1.3f, 1.3f), 0.15f * Time.timeScale)).Append(m_Goal.transform.DOScale(Vector3.one, 0.15f * Time.timeScale));
        
        GameObject effect = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Get_Coin_Effect_01"));
        effect.transform.SetParent(m_Goal.transform, false);
        DOTween.Sequence().AppendInterval(2 * Time.timeScale).AppendCallback(() => {
            Object.Destroy(effect);
        });

        if (ViewBase<ShopView>.Instance) {
            ViewBase<ShopView>.Instance.RefreshView();
        }
        //保存数据
        Util.Singleton<SaveDataManager>.Instance.SaveDate();
    }
    public void ClickShop()
    {
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6)
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
        }
        else {
            // The shop opens only after the guide ends and once car level 6 is unlocked.
            if (ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv() < 6)
            {
                ControlsBase<PopDialogControl>.Instance.popTipsView("解锁6级车后开放");
            }
            else
            {
                ControlsBase<PopDialogControl>.Instance.popSecPageDialog("Prefab/Shop/Shop");
            }
        }
    }

    public void ClickSpeedUp()
    {
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6)
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
        }
        else {
            // A successful ad grants 150 s of speed-up; a failed load shows a retry tip instead.
            ControlsBase<AdControl>.Instance.ShowAd("6", () => {
                SpeedUpStart(150);
                AudioManager.PlayEffectAudio("start", false, false);
            }, () => {
                ControlsBase<PopDialogControl>.Instance.popTipsView("广告加载失败,请稍后重试");
            });
        }
    }

    /// <summary>
    /// Time is added to whatever remains, so repeated ads stack: 40 s left plus 150 gives 190 s.
    /// </summary>
    public void SpeedUpStart(int time) {
        Time.timeScale = 2f;
        m_SpeedUpTime += time;
        m_IsSpeedUp = true;
        m_SpeedUpEffect.SetActive(true);
        m_SpeedUpTimePanle.SetActive(true);
        m_SpeedUpVideo.SetActive(false);
        // Every road car switches to the speed-up trail, tinted from the RGB table for its car's
        // level. Each road car id must still exist in the parked-car dictionary, and its level
        // must exist in that table.
        foreach (KeyValuePair<int, RoadCar> kv in ControlsBase<RoadControl>.Instance.m_dictRoadCarObj) {
            kv.Value.transform.Find("trail").gameObject.SetActive(false);
            kv.Value.transform.Find("trailSpeedUp").gameObject.SetActive(true);
            int lv = ControlsBase<CarControl>.Instance.m_dictCarObj[kv.Key].m_CarLv;
            Color color = new Color(ControlsBase<RoadControl>.Instance.m_dictCarRgb[lv].R / 255f, ControlsBase<RoadControl>.Instance.m_dictCarRgb[lv].G / 255f, ControlsBase<RoadControl>.Instance.m_dictCarRgb[lv].B / 255f);
            kv.Value.transform.Find("trailSpeedUp").Find("Car_Faster_Effect_01").GetComponent<TrailRenderer>().startColor = color;
            kv.Value.transform.Find("trailSpeedUp").Find("Car_Faster_Effect_01").GetComponent<TrailRenderer>().endColor = color;
        }
        // Recomputed so the shown rate doubles.
        CalculationSecondGold();
    }
    /// <summary>
    /// Update calls this once the countdown reaches zero. It restores normal time and trails and
    /// recomputes the shown rate without the doubling; m_SpeedUpTime is left at zero or slightly
    /// below.
    /// </summary>
    public void SpeedUpEnd() {
        m_SpeedUpEffect.SetActive(false);
        m_SpeedUpTimePanle.SetActive(false);
        m_SpeedUpVideo.SetActive(true);
        Time.timeScale = 1;
        m_IsSpeedUp = false;
        foreach (KeyValuePair<int, RoadCar> kv in ControlsBase<RoadControl>.Instance.m_dictRoadCarObj)
        {
            kv.Value.transform.Find("trail").gameObject.SetActive(true);
            kv.Value.transform.Find("trailSpeedUp").gameObject.SetActive(false);
        }
        CalculationSecondGold();
    }

    public void GiftCar() {
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6) {
            return;
        }
        // The level is drawn from [unlocked / 3, unlocked / 2) with integer division, and the
        // bounds are raised to at least 1 and 2. Unlocked level 12 gives level 4 or 5, while any
        // unlocked level up to 5 gives level 1.
        int start = ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv() / 3;
        if (start < 1) {
            start = 1;
        }
        int end = ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv() / 2;
        if (end < 2)
        {
            end = 2;
        }
        int lv = Random.Range(start, end);
        foreach (KeyValuePair<int, ParkSpace> kv in ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj) {
            if (kv.Value.m_CarId == 0)
            {
                int carId = 0;

                for (int i = 1; i <= 15; i++)
                {
                    if (!ControlsBase<CarControl>.Instance.m_dictCarObj.ContainsKey(i))
                    {
                        carId = i;
                        break;
                    }
                }
                // The car is registered and its space filled at once, so later purchases see the
                // space as taken, but the car stays invisible until the gift box lands.
                GameObject car = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Car/Car"));
                car.transform.SetParent(kv.Value.transform, false);
                car.transform.localPosition = new Vector3(0, 20);
                car.GetComponent<Car>().m_CarId = carId;
                car.GetComponent<Car>().m_ParkSpaceId = kv.Key;
                car.GetComponent<Car>().m_CarLv = lv;
                car.GetComponent<Car>().m_CarPrice = ControlsBase<CarControl>.Instance.m_FirstPrice[lv - 1];
                car.GetComponent<Car>().InitCar();
                car.GetComponent<Image>().DOFade(0, 0);
                ControlsBase<CarControl>.Instance.AddCar(carId, car.GetComponent<Car>());
                kv.Value.m_CarId = carId;

                GameObject gift = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Gift/Gift"));
                gift.transform.SetParent(kv.Value.transform.parent, false);
                // The box drops from y = 1080 onto the space in one second; only then does the car
                // appear and the box start taking clicks.
                gift.transform.localPosition = new Vector3(0, 1080);
                gift.transform.DOLocalMove(kv.Value.transform.localPosition + new Vector3(0, 20), 1f * Time.timeScale);
                DOTween.Sequence().AppendInterval(1f * Time.timeScale).AppendCallback(() => {
                    car.GetComponent<Image>().DOFade(1, 0);
                    gift.GetComponent<Image>().raycastTarget = true;
                });
                break;
            }
            
        }
        // The save runs even when no space was free.
        Util.Singleton<SaveDataManager>.Instance.SaveDate();
    }
    public void Vibration() {
        // The device vibrates only on Android and only with the vibration setting on.
        if (ControlsBase<UserBaseInfoControl>.Instance.getVibrationState())
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Handheld.Vibrate();
            }
        }
    }
    public void RefreshView()
    {
        m_TotalGold.text = GoldConversion(ControlsBase<UserBaseInfoControl>.Instance.getGold());

        m_Lv.text = ControlsBase<UserBaseInfoControl>.Instance.getLv().ToString();
        // The experience bar needs level × 8 points, so at level 3 with 12 points it is half full.
        float needExp = ControlsBase<UserBaseInfoControl>.Instance.getLv() * 8;
        m_ExpFill.fillAmount = ControlsBase<UserBaseInfoControl>.Instance.getExp() / needExp;
        // The buy-button price uses the level 1 purchase count with the same progression as
        // BuyCar.
        int[] lstBuyCarCount = ControlsBase<UserBaseInfoControl>.Instance.getBuyCarCount();
        if (lstBuyCarCount[0] == 0)
        {
            m_BuyCarNeedGold.text = GoldConversion(ControlsBase<CarControl>.Instance.m_FirstPrice[0]);
        }
        else if (lstBuyCarCount[0] == 1)
        {
            m_BuyCarNeedGold.text = GoldConversion(ControlsBase<CarControl>.Instance.m_SecondPrice[0]);
        }
        else
        {
            double price = Mathf.Pow(ControlsBase<CarControl>.Instance.m_FirstPrice[0], 2) / ControlsBase<CarControl>.Instance.m_SecondPrice[0] * Mathf.Pow(ControlsBase<CarControl>.Instance.m_SecondPrice[0] / ControlsBase<CarControl>.Instance.m_FirstPrice[0], (lstBuyCarCount[0] + 1));
            m_BuyCarNeedGold.text = GoldConversion(price);
        }

    }

    public void ShowGuide() {
        // Each step removes the previous hint by its "(Clone)" name, which Instantiate gives to
        // copies, and adds the next hint; steps 1 and 7 or higher change nothing.
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 0)
        {
            GameObject go = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Guide/Guide"));
            go.transform.SetParent(m_BuyCarBtn.transform,false);
        }
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 2)
        {
            DestroyGuide(m_BuyCarBtn.transform, "Guide(Clone)");
            GameObject go = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Guide/GuideMove"));
            go.transform.SetParent(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[2].transform.parent, false);
            go.transform.localPosition = ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[2].transform.localPosition;
            // At the start of each endless loop the callback snaps the hint back to space 2, so
            // the relative 150-unit slide repeats from the same place instead of adding up.
            DOTween.Sequence().AppendCallback(()=> {
                go.transform.localPosition = ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[2].transform.localPosition;
            }).Append(go.transform.DOBlendableLocalMoveBy(new Vector3(-150,0), 2f * Time.timeScale)).SetLoops(-1);
        }
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 3)
        {
            DestroyGuide(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[2].transform.parent, "GuideMove(Clone)");
            GameObject go = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Guide/GuideMove"));
            go.transform.SetParent(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[1].transform.parent, false);
            go.transform.localPosition = ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[1].transform.localPosition;
            // The step 3 hint gets the same reset: it glides from space 1 to (-270, 20) and
            // repeats.
            DOTween.Sequence().AppendCallback(() => {
                go.transform.localPosition = ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[1].transform.localPosition;
            }).Append(go.transform.DOLocalMove(new Vector3(-270, 20), 2f * Time.timeScale)).SetLoops(-1);
        }
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 4)
        {
            DestroyGuide(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[1].transform.parent, "GuideMove(Clone)");
        }
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 5)
        {
            GameObject go = Object.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Guide/Guide"));
            go.transform.SetParent(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[1].transform.parent, false);
            go.transform.localPosition = ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[1].transform.localPosition;
        }
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 6) {
            DestroyGuide(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[1].transform.parent, "Guide(Clone)");
            // Step 6 is moved straight to step 7 and saved, so this cleanup runs only once.
            ControlsBase<UserBaseInfoControl>.Instance.setGuideStep(7);
            //保存数据
            Util.Singleton<SaveDataManager>.Instance.SaveDate();
        }
    }

    /// <summary>
    /// The hint of the step before, if this session shows it: after a restart it was never made.
    /// </summary>
    void DestroyGuide(Transform parent, string name)
    {
        // Find searches only the direct children of parent, so a hint placed anywhere else is left
        // alone.
        Transform guide = parent.Find(name);
        if (guide != null)
        {
            Destroy(guide.gameObject);
        }
    }

    public void Exit()
    {
        // This is reached from the Escape check in Update, which on Android also fires for the
        // back button.
        ControlsBase<AndroidControl>.Instance.CallAndroidExit("Exit", null, null);
    }
}
