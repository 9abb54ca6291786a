/*
 * Handles a car dropped onto the recycle target by selling it. It first clears every parking
 * space's drop hint, restores the recycle icon and ends the drag. Only when a car is picked and
 * the guide has reached step 6 does it go on: it frees the car's space, refunds half its price,
 * destroys and unregisters the car, shows a short effect and saves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Recycl : MonoBehaviour,IDropHandler {
    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnDrop(PointerEventData eventData)
    {
        // Hides every space's "tips" child before any early return, so the hints clear even when
        // nothing was being dragged.
        foreach (var item in ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj)
        {
            item.Value.transform.Find("tips").gameObject.SetActive(false);
        }

        ViewBase<GameView>.Instance.m_Recycl.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_delete_icon");
        ViewBase<GameView>.Instance.m_Recycl.transform.localScale = new Vector3(1f, 1f);

        ViewBase<GameView>.Instance.m_IsDrag = false;

        // A picked id of 0 means no car is being dragged.
        if (ViewBase<GameView>.Instance.m_PickCarId == 0)
            return;

        // Guide steps below 6 block selling; the pick is cleared so the car is not left selected.
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6)
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
            ViewBase<GameView>.Instance.m_PickCarId = 0;
            return;
        }

        // 语音
        AudioManager.PlayEffectAudio("lvup", false);

        // 震动
        ViewBase<GameView>.Instance.Vibration();

        // This must run before the car is removed from m_dictCarObj below, because the park space
        // id is read through that dictionary.
        ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_ParkSpaceId].m_CarId = 0;

        // The refund is half the car's price; for example, a price of 1000 adds 500 gold.
        ControlsBase<UserBaseInfoControl>.Instance.addGold(ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_CarPrice / 2);

        Destroy(ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].gameObject);
        ControlsBase<CarControl>.Instance.m_dictCarObj.Remove(ViewBase<GameView>.Instance.m_PickCarId);
        ViewBase<GameView>.Instance.m_PickCarId = 0;
        ViewBase<GameView>.Instance.RefreshView();

        GameObject effect= Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Sale_Car_Effect_01"));
        effect.transform.SetParent(transform,false);

        // The effect is destroyed after an interval of 1 multiplied by Time.timeScale.
        DOTween.Sequence().AppendInterval(1 * Time.timeScale).AppendCallback(() =>
        {
            Destroy(effect);
        });
        

        Util.Singleton<SaveDataManager>.Instance.SaveDate();
    }
}
