/*
 * Computes offline earnings when the view starts and lets the player claim them once, either
 * plainly through ClickClose or doubled after an ad through ClickDouble. Start shows an ad and
 * then calls InitView. InitView turns the gap between the current timestamp and the stored one
 * into capped earning seconds, then prices boosted and normal seconds into m_CollectGold. Both
 * claim paths check and then set the shared GameView.m_IsCollect flag, add gold, save, and destroy
 * the view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectView : ViewBase<CollectView>
{
    public Text m_Gold;
    double m_CollectGold;

    // Use this for initialization
    void Start ()
	{
        ControlsBase<AdControl>.Instance.ShowAd("1");
        InitView();
    }

    // Update is called once per frame
    void Update ()
	{
		
	}

    /**
     * @brief : 初始化
     **/
    void InitView ()
    {
        //获取当前时间戳
        long timestamp = TimeUtil.GetTimeStamp(true);
        //获取时间戳的差值
        long count = timestamp - ControlsBase<UserBaseInfoControl>.Instance.getRealTimeStamp();
        //计算收益时长
        long collectTime = count / 10;
        //设置上限
        if (collectTime > 600)
        {
            // The timestamp gap is divided by 10 before the cap, so a gap of 4500 gives 450
            // seconds and any gap above 6000 is held at 600.
            collectTime = 600;
        }
        //获取加速时间
        int speedTime = ControlsBase<UserBaseInfoControl>.Instance.getSpeedUpTime();
        //每秒金币
        double goldSec = ControlsBase<UserBaseInfoControl>.Instance.getSecondGold();
        //获取回收的金币
        m_CollectGold = (speedTime * goldSec * 2) + ((collectTime - speedTime) * goldSec);
        // Boost seconds earn double, as speed-up does in play: 600 s with 100 s boost at 5 a
        // second gives 100 * 10 + 500 * 5 = 3500.
        m_Gold.text = ViewBase<GameView>.Instance.GoldConversion(m_CollectGold);
        //判断是否显示回收
        if (m_CollectGold == 0)
        {
            // A zero amount leaves nothing to claim, so the view removes itself at once.
            Destroy(this.gameObject);
        }
    }

    /**
     * @brief : 点击双倍
     **/
    public void ClickDouble ()
    {
        //判断防止重复点击
        if (!ViewBase<GameView>.Instance.m_IsCollect)
        {
            // The ad's success callback pays double. Its failure callback only shows a tip and
            // leaves m_IsCollect unset, so the player can still retry or close.
            ControlsBase<AdControl>.Instance.ShowAd("7", 
                () =>
                {
                    AudioManager.PlayEffectAudio("lvup");
                    //生成特效
                    GameObject effect = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Get_Coin_Effect_01"));
                    effect.transform.SetParent(this.transform, false);
                    effect.transform.localPosition = new Vector3(0, 20);
                    effect.transform.localScale = new Vector3(2, 2);
                    effect.transform.Find("coin_01").GetComponent<Renderer>().sortingOrder = 30002;

                    //加倍数量
                    ControlsBase<UserBaseInfoControl>.Instance.addGold(m_CollectGold * 2);
                    // The flag lives on GameView, so setting it here also turns ClickClose into a
                    // no-op for the rest of this view's life.
                    ViewBase<GameView>.Instance.m_IsCollect = true;
                    m_Gold.text = ViewBase<GameView>.Instance.GoldConversion(m_CollectGold * 2);
                    //保存
                    Util.Singleton<SaveDataManager>.Instance.SaveDate();
                    // The delay is scaled by Time.timeScale, so it is 2 at a scale of 1. It leaves
                    // time to see the coin effect and the doubled amount before the view is
                    // destroyed.
                    DOTween.Sequence().AppendInterval(2f * Time.timeScale).AppendCallback(() =>
                    {
                        Destroy(this.gameObject);
                    });
                },
                () =>
                {
                    ControlsBase<PopDialogControl>.Instance.popTipsView("广告加载失败,请稍后重试");
                });
        }
    }

    /**
     * @brief : 点击关闭
     **/
    public void ClickClose ()
    {
        // The same shared flag guards ClickDouble, so closing after a doubled claim adds no more
        // gold.
        if (!ViewBase<GameView>.Instance.m_IsCollect)
        {
            //状态修改
            ControlsBase<UserBaseInfoControl>.Instance.addGold(m_CollectGold);
            ViewBase<GameView>.Instance.m_IsCollect = true;
            //保存金币
            Util.Singleton<SaveDataManager>.Instance.SaveDate();
            Destroy(this.gameObject);
        }
    }
}
