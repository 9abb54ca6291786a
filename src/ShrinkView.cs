/*
 * Drives a slide-out settings menu with sound and vibration toggles. Start copies the stored sound
 * and vibration states into the switch sprites and knob positions. The click handlers flip a
 * stored state and redraw the same pair of visuals. ClickMenu alternates between opening and
 * closing, using m_IsShow to choose the direction. Opening or closing slides the background by 288
 * and fades the root overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShrinkView : ViewBase<ShrinkView> {

    public Image m_SoundSwitch;
    public Image m_VibrationSwitch;

    public Image m_SoundIcon;
    public Image m_VibrationIcon;

    public Image m_AdsBtn;

    /// <summary>
    /// Starts false, so the panel begins closed and the first ClickMenu opens it; the +288 and -288
    /// moves alternate only while this flag stays in step.
    /// </summary>
    bool m_IsShow;

    // Use this for initialization
    void Start () {
        // The root image acts as an overlay; raycasts stay off while closed so taps pass through
        // it.
        GetComponent<Image>().raycastTarget = false;

        // "On" pairs sprite _02 with the knob at x=40, and "off" pairs _01 with x=-40; the click
        // handlers use the same pairing.
        if (ControlsBase<UserBaseInfoControl>.Instance.getSoundState())
        {
            m_SoundSwitch.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/shrink/crm_voice_02");
            m_SoundSwitch.SetNativeSize();
            m_SoundIcon.transform.localPosition = new Vector3(40, 0);
        }
        else
        {
            m_SoundSwitch.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/shrink/crm_voice_01");
            m_SoundSwitch.SetNativeSize();
            m_SoundIcon.transform.localPosition = new Vector3(-40, 0);
        }

        if(ControlsBase<UserBaseInfoControl>.Instance.getVibrationState())
        {
            m_VibrationSwitch.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/shrink/crm_voice_02");
            m_VibrationSwitch.SetNativeSize();
            m_VibrationIcon.transform.localPosition = new Vector3(40, 0);
        }
        else
        {
            m_VibrationSwitch.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/shrink/crm_voice_01");
            m_VibrationSwitch.SetNativeSize();
            m_VibrationIcon.transform.localPosition = new Vector3(-40, 0);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // 点击菜单
    public void ClickMenu()
    {
        // The menu is locked until guide step 6, and any picked car is cleared.
        if(ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6)
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
            ViewBase<GameView>.Instance.m_PickCarId = 0;
            return;
        }

        if (m_IsShow)
        {
            m_IsShow = false;
            // Closing fades the overlay to transparent over 0.5 and stops it catching input; moves
            // are relative and blendable, so a click during a tween adds to the running move.
            GetComponent<Image>().DOFade(0, 0.5f);
            GetComponent<Image>().raycastTarget = false;
            transform.Find("background").DOBlendableLocalMoveBy(new Vector3(-288, 0), 0.5f * Time.timeScale);
        }
        else
        {
            // Ad placement "5" is requested only when opening.
            ControlsBase<AdControl>.Instance.ShowAd("5",null,null);

            m_IsShow = true;
            GetComponent<Image>().DOFade(0.7f, 0.5f);
            GetComponent<Image>().raycastTarget = true;
            transform.Find("background").DOBlendableLocalMoveBy(new Vector3(288, 0), 0.5f * Time.timeScale);
        }
    }

    // 点击广告
    public void ClickAds()
    {
    }

    // 点击声音
    public void ClickSound()
    {
        // Reads the stored state and writes its opposite, then redraws to match.
        if (ControlsBase<UserBaseInfoControl>.Instance.getSoundState())
        {
            ControlsBase<UserBaseInfoControl>.Instance.setSoundState(false);
            m_SoundSwitch.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/shrink/crm_voice_01");
            m_SoundSwitch.SetNativeSize();
            m_SoundIcon.transform.localPosition = new Vector3(-40, 0);
        }
        else
        {
            ControlsBase<UserBaseInfoControl>.Instance.setSoundState(true);
            m_SoundSwitch.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/shrink/crm_voice_02");
            m_SoundSwitch.SetNativeSize();
            m_SoundIcon.transform.localPosition = new Vector3(40, 0);
        }
    }

    // 点击震动
    public void ClcikVibration()
    {
        // Same toggle for vibration, using the same sprites and knob positions as sound.
        if (ControlsBase<UserBaseInfoControl>.Instance.getVibrationState())
        {
            ControlsBase<UserBaseInfoControl>.Instance.setVibrationState(false);
            m_VibrationSwitch.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/shrink/crm_voice_01");
            m_VibrationSwitch.SetNativeSize();
            m_VibrationIcon.transform.localPosition = new Vector3(-40, 0);
        }
        else
        {
            ControlsBase<UserBaseInfoControl>.Instance.setVibrationState(true);
            m_VibrationSwitch.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/shrink/crm_voice_02");
            m_VibrationSwitch.SetNativeSize();
            m_VibrationIcon.transform.localPosition = new Vector3(40, 0);
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshView()
    {

    }
}
