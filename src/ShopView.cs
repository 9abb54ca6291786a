/*
 * Builds the car shop as 30 list entries, one per car level, and keeps them in m_ShopItem at the
 * car's zero-based index. Each entry shows the car sprite and a black silhouette while it is
 * locked. It may also show a hint for the car unlocked four levels later, a free button for one
 * specific level, and a price that grows with the number of times that car was bought. Buy clicks
 * go straight to GameView.BuyCar, while free clicks go through an ad first. The two RefreshView
 * overloads update the gold label or a single entry's price after InitView has built the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopView : ViewBase<ShopView> {

    public VerticalLayoutGroup m_Layout;
    public Text m_Gold;

    /// <summary>
    /// Index i holds the entry for car level i+1; RefreshView(int) indexes this directly, so
    /// InitView must have run first.
    /// </summary>
    List<GameObject> m_ShopItem;

    // Use this for initialization
    void Start () {
        // 请求广告
        ControlsBase<AdControl>.Instance.ShowAd("2",null,null);

        // Ad placement "2" is requested before the list is built.
        InitView();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void InitView()
    {
        // 货币
        m_Gold.text = ViewBase<GameView>.Instance.GoldConversion(ControlsBase<UserBaseInfoControl>.Instance.getGold());

        //初始化UI
        m_ShopItem = new List<GameObject>();
        // Clears entries from an earlier build and keeps only objects named "Content"; Destroy
        // takes effect at frame end, so old and new entries coexist until then.
        RectTransform[] tArray = m_Layout.GetComponentsInChildren<RectTransform>();
        foreach(RectTransform temp in tArray)
        {
            if (temp.name != "Content")
                Destroy(temp.gameObject);
        }

        // Each element counts purchases of one car level; the loop reads indices 0 to 29.
        int[] tBuyNumArray = ControlsBase<UserBaseInfoControl>.Instance.getBuyCarCount();

        // The count of 30 is fixed, so tBuyNumArray, m_FirstPrice and m_SecondPrice must each hold
        // at least 30 entries.
        for (int i=0;i< 30;i++)
        {
            // Copies i because C# lambdas capture the loop variable itself; without the copy,
            // every button would receive the final value.
            int tId = i;

            GameObject go = Instantiate<GameObject>(ResourcesLoad.Load<GameObject>("Prefab/Shop/shop_item"));
            go.transform.SetParent(m_Layout.transform, false);

            // 汽车
            go.transform.Find("car").GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/Car_Parking/Car_Parking_" + (i+1));
            go.transform.Find("car").GetComponent<Image>().SetNativeSize();

            // 解锁
            if (i + 1 > ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv())
            {
                go.transform.Find("car").GetComponent<Image>().color = Color.black;
            }

            // Only car level unlockLv-6 gets the free button (unlock level 10 means car 4), and it
            // is hidden again when no parking space has car id 0.
            if(i+1 == ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv()-6)
            {
                go.transform.Find("freeBtn").gameObject.SetActive(true);

                bool tHaveFree = false;
                foreach (var item in ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj)
                {
                    if (item.Value.m_CarId == 0)
                    {
                        tHaveFree = true;
                        break;
                    }
                }
                if(!tHaveFree)
                    go.transform.Find("freeBtn").gameObject.SetActive(false);
            }
            else
            {
                go.transform.Find("freeBtn").gameObject.SetActive(false);
            }

            // 解锁提示
            if (i + 1 > ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv() - 4)
            {
                if (i+1+4 >= 30)
                {
                    go.transform.Find("unlockCar").GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/Car_Parking/Car_Parking_" + 30);
                }
                else
                {
                    go.transform.Find("unlockCar").GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/Car_Parking/Car_Parking_" + (i+1+4));
                }

                if (i >= 26)
                {
                    go.transform.Find("unlockLv").GetComponent<Text>().text = "?";
                }
                else
                {
                    go.transform.Find("unlockLv").GetComponent<Text>().text = (i + 1 + 4).ToString();
                }
            }
            else
            {
                // The remaining entries hide all four hint and lock objects.
                go.transform.Find("disBtn").gameObject.SetActive(false);
                go.transform.Find("lock").gameObject.SetActive(false);
                go.transform.Find("unlockCar").gameObject.SetActive(false);
                go.transform.Find("unlockLv").gameObject.SetActive(false);
            }

            // 购买
            go.transform.Find("buy").GetComponent<Button>().onClick.AddListener(delegate () {ClickBuyCar(tId);});
            // 免费
            go.transform.Find("freeBtn").GetComponent<Button>().onClick.AddListener(delegate () {ClickFreeCar(tId);});

            // 价格
            if (tBuyNumArray[i] == 0)
            {
                // With no purchases the price is the first price, and with one purchase it is the
                // second.
                go.transform.Find("num").GetComponent<Text>().text = ViewBase<GameView>.Instance.GoldConversion(ControlsBase<CarControl>.Instance.m_FirstPrice[i]);
            }
            else if (tBuyNumArray[i] == 1)
            {
                go.transform.Find("num").GetComponent<Text>().text = ViewBase<GameView>.Instance.GoldConversion(ControlsBase<CarControl>.Instance.m_SecondPrice[i]);
            }
            else
            {
                // F²/S·(S/F)^(n+1) reduces to F·(S/F)^n, extending the series F, S; for example,
                // F=100, S=120 and n=2 give 10000/120·1.728 = 144.
                double tNext3 = Mathf.Pow(ControlsBase<CarControl>.Instance.m_FirstPrice[i], 2) / ControlsBase<CarControl>.Instance.m_SecondPrice[i] 
                    * Mathf.Pow(ControlsBase<CarControl>.Instance.m_SecondPrice[i] / ControlsBase<CarControl>.Instance.m_FirstPrice[i],tBuyNumArray[i]+1);
                go.transform.Find("num").GetComponent<Text>().text = ViewBase<GameView>.Instance.GoldConversion(tNext3);
            }

            m_ShopItem.Add(go);
        }
        // Resets the layout's local y to 0 and keeps x.
        m_Layout.transform.localPosition = new Vector3(m_Layout.transform.localPosition.x, 0);
    }

    /// <summary>
    /// 刷新货币
    /// </summary>
    public void RefreshView()
    {
        // Guards against the label being unassigned or already destroyed.
        if (m_Gold != null)
        {
            m_Gold.text = ViewBase<GameView>.Instance.GoldConversion(ControlsBase<UserBaseInfoControl>.Instance.getGold());
        }
    }
    /// <summary>
    /// Recomputes one entry's price with the same three cases as InitView; item is the zero-based
    /// index, so the car level minus one.
    /// </summary>
    public void RefreshView(int item)
    {
        int[] tBuyNumArray = ControlsBase<UserBaseInfoControl>.Instance.getBuyCarCount();

        if (tBuyNumArray[item] == 0)
        {
            m_ShopItem[item].transform.Find("num").GetComponent<Text>().text = ViewBase<GameView>.Instance.GoldConversion(ControlsBase<CarControl>.Instance.m_FirstPrice[item]);
        }
        else if (tBuyNumArray[item] == 1)
        {
            m_ShopItem[item].transform.Find("num").GetComponent<Text>().text = ViewBase<GameView>.Instance.GoldConversion(ControlsBase<CarControl>.Instance.m_SecondPrice[item]);
        }
        else
        {
            double tNext3 = Mathf.Pow(ControlsBase<CarControl>.Instance.m_FirstPrice[item], 2) / ControlsBase<CarControl>.Instance.m_SecondPrice[item]
                * Mathf.Pow(ControlsBase<CarControl>.Instance.m_SecondPrice[item] / ControlsBase<CarControl>.Instance.m_FirstPrice[item], tBuyNumArray[item] + 1);
            m_ShopItem[item].transform.Find("num").GetComponent<Text>().text = ViewBase<GameView>.Instance.GoldConversion(tNext3);
        }
    }

    /// <summary>
    /// 关闭商店
    /// </summary>
    public void ClickClose()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 购买汽车
    /// </summary>
    void ClickBuyCar(int id)
    {
        // Converts the zero-based index to a car level (entry 0 buys level 1); false marks it as a
        // normal purchase.
        ViewBase<GameView>.Instance.BuyCar(id+1,false);
    }

    /// <summary>
    /// 免费汽车
    /// </summary>
    void ClickFreeCar(int id)
    {
        // The first callback grants the car with the free flag set, and the second shows the
        // failure tip.
        ControlsBase<AdControl>.Instance.ShowAd("3", () =>
        {
            ViewBase<GameView>.Instance.BuyCar(id + 1, true);
        },
        () =>
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("广告加载失败,请稍后重试");
        });
    }
}
