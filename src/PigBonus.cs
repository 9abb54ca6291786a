/*
 * Drives a clickable bonus pig that lives for a random time, from 11 to 17 timer seconds, and then
 * vanishes behind a cloud effect, or breaks after five clicks. Each click awards gold based on the
 * first price of the highest unlocked car level divided by a random rate. The click also shows a
 * floating amount and refreshes GameView. Effects are parented to the pig's parent rather than the
 * pig, so they survive its destruction, and separate DOTween sequences delete them later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PigBonus : MonoBehaviour
{
    //计时器
    float m_DeltaTime = 0;
    //金猪存活时间
    float m_AliveTime = 0;
    //当前点击猪的次数,总计5次
	int m_ClickCount = 5;

    /**
    * @brief : 初始化数据
    **/
    void Start ()
	{
        //为存活时间赋一个随机值
        m_AliveTime = UnityEngine.Random.Range(11f, 17f);

        //生成云朵特效并且设置父节点
        GameObject cloudEffect = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Bonus_Cloud_Effect_01"));
        // The cloud is placed under the parent at the pig's local position, so destroying the pig
        // does not take the cloud with it.
        cloudEffect.transform.SetParent(this.transform.parent, false);
        cloudEffect.transform.localPosition = this.transform.localPosition;
        DOTween.Sequence().AppendInterval(2f * Time.timeScale).AppendCallback(() =>
        {
            Destroy(cloudEffect);
        });
    }

    /**
    * @brief : 计时
    **/
    void Update ()
	{
        //计时器累加上一帧的时间
        m_DeltaTime += Time.deltaTime;

        //是否加速状态
        if (ViewBase<GameView>.Instance.m_IsSpeedUp)
        {
            //加速状态下计时减半
            m_DeltaTime -= (Time.deltaTime / 2);
        }

        //当前时间等于存活时间，自动消失并且重置倒计时时间
        if (m_DeltaTime >= m_AliveTime)
        {
            // Resetting the timer stops this branch from spawning a new cloud every frame during
            // the 2-second wait before destruction. Because speed-up takes back half of each
            // frame's time, a 14-second life lasts about 28 seconds while speed-up stays on.
            m_DeltaTime = 0;
            GameObject cloudEffect = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Bonus_Cloud_Effect_01"));
            cloudEffect.transform.SetParent(this.transform.parent, false);
            cloudEffect.transform.localPosition = this.transform.localPosition;
            DOTween.Sequence().AppendInterval(2f * Time.timeScale).AppendCallback(() =>
            {
                Destroy(cloudEffect);
                Destroy(this.gameObject);
            });
            // The pig is hidden at once because the object itself is only destroyed when the
            // delayed callback runs.
            this.transform.Find("Bonus_Body_Effect_01").gameObject.SetActive(false);
            this.GetComponent<Image>().DOFade(0, 0);
        }
    }

    /**
    * @brief : 点击金猪
    **/
    public void ClickBonus ()
	{
        //播放金猪声音
        AudioManager.PlayEffectAudio("bonus");

        //生成特效并且设置父节点
        GameObject effect = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Get_Coin_Effect_01"));
        effect.transform.SetParent(this.transform.parent, false);
        effect.transform.localPosition = this.transform.localPosition;
        DOTween.Sequence().AppendInterval(2f * Time.timeScale).AppendCallback(() =>
        {
            // The effect can already be gone, because the fifth click destroys it immediately
            // further down.
            if (effect != null)
            {
                Destroy(effect);
            }
        });

        //创建随机值
        int rate = UnityEngine.Random.Range(90, 110);
        //创建金币公式
        double gold = ControlsBase<CarControl>.Instance.m_FirstPrice[(ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv() - 1)] / rate;
        //增加金猪获得的金币
        ControlsBase<UserBaseInfoControl>.Instance.addGold(gold);

        //增加金币效果
        var go = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Goal/AddGold"));
        go.transform.Find("num").GetComponent<Text>().text = ViewBase<GameView>.Instance.GoldConversion(gold);

        // The first callback starts a rise of 50 to 99 units over 1 and, after 0.5, fades the
        // three children over 1. The outer sequence then waits 2 and destroys the label. All times
        // are scaled by Time.timeScale.
        DOTween.Sequence().AppendCallback(() =>
        {
            int y = UnityEngine.Random.Range(50, 100);
            go.transform.DOBlendableLocalMoveBy(new Vector3(0, y), 1f * Time.timeScale);
            DOTween.Sequence().AppendInterval(0.5f * Time.timeScale).AppendCallback(() =>
            {
                go.transform.Find("Text").GetComponent<Text>().DOFade(0, 1f * Time.timeScale);
                go.transform.Find("Image").GetComponent<Image>().DOFade(0, 1f * Time.timeScale);
                go.transform.Find("num").GetComponent<Text>().DOFade(0, 1f * Time.timeScale);
            });
        }).AppendInterval(2f * Time.timeScale).AppendCallback(() =>
        {
            Destroy(go);
        });
        //生成位置
        go.transform.SetParent(this.transform.parent, false);
        // The label is parented after its tweens are set up and placed 50 units above the pig.
        go.transform.localPosition = this.transform.localPosition + new Vector3(0, 50);
        ViewBase<GameView>.Instance.RefreshView();

        //点击猪的次数
        m_ClickCount--;
        // The counter starts at 5, so this branch runs on the fifth click. The ad is shown from
        // the broken effect's callback 2 later, after the pig is already gone.
        if (m_ClickCount <= 0)
        {
            Destroy(effect);
            GameObject brokenEffect = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Bonus_Broken_Effect_01"));
            brokenEffect.transform.SetParent(this.transform.parent, false);
            brokenEffect.transform.localPosition = this.transform.localPosition;
            DOTween.Sequence().AppendInterval(2f * Time.timeScale).AppendCallback(() =>
            {
                Destroy(brokenEffect);
                //播放广告
                ControlsBase<AdControl>.Instance.ShowAd("4");
            });
            this.transform.Find("Bonus_Body_Effect_01").gameObject.SetActive(false);
            this.GetComponent<Image>().DOFade(0, 0);
            Destroy(this.gameObject);
        }
    }
}
