/*
 * Sends a picked parked car onto the road when it is dropped on this area. It rejects the drop
 * when the road is full or the guide is past step 3 but below 6, and at step 3 it advances the
 * guide to 4. It marks the car and its park space as running and dims the parked car. It then
 * spawns a road car at the drop point that slides to the road start, registers it in RoadControl
 * and saves. Finally it updates the capacity signs, start icons and bonus state, and recalculates
 * gold per second.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class StartArea : MonoBehaviour , IDropHandler
{
    private Canvas canvas;

    // Use this for initialization
    void Start () {
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnDrop(PointerEventData eventData)
    {
        if (ViewBase<GameView>.Instance.m_PickCarId == 0)
            return;

        // 判断上限
        var tRoadCarList = ControlsBase<RoadControl>.Instance.GetAllRoadCarObj();
        // Capacity equals the number of start icons; tRoadCarList is counted before this car is
        // added and is reused below.
        if (tRoadCarList.Count >= ViewBase<GameView>.Instance.m_StartList.Count)
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("没有更多空间");
            ViewBase<GameView>.Instance.m_PickCarId = 0;
            return;
        }

        // During the guide, dropping is allowed only at step 3.
        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6 && ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() != 3)
        {
            ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
            ViewBase<GameView>.Instance.m_PickCarId = 0;
            return;
        }

        if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 3)
        {
            ControlsBase<UserBaseInfoControl>.Instance.setGuideStep(4);
            ViewBase<GameView>.Instance.ShowGuide();
        }

        AudioManager.PlayEffectAudio("start", false);

        // 震动
        ViewBase<GameView>.Instance.Vibration();

        // The car stays on its park space (m_CarId is not cleared); only the running flags are set
        // on the car and the space.
        ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_IsRun = true;
        ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_ParkSpaceId].m_IsRun = true;

        // Kept in a local because m_PickCarId is reset to 0 before the method ends.
        int tCarId = ViewBase<GameView>.Instance.m_PickCarId;

        ControlsBase<CarControl>.Instance.m_dictCarObj[tCarId].GetComponent<Image>().color = new Color(1,1,1,0.5f);
        ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_ParkSpaceId].transform.Find("recover").gameObject.SetActive(true);
        ViewBase<GameView>.Instance.m_IsTouchCar = false;

        ViewBase<GameView>.Instance.m_IsDrag = false;


        var tPos = new Vector2();
        // Converts the mouse position to this area's local coordinates through Camera.main.
        RectTransformUtility.ScreenPointToLocalPointInRectangle((transform as RectTransform), Input.mousePosition, Camera.main, out tPos);

        GameObject go = Instantiate<GameObject> (ResourcesLoad.Load<GameObject>("Prefab/RoadCar/RoadCar_" + ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_CarLv));
        go.transform.SetParent(ViewBase<GameView>.Instance.m_CarRoad.transform, false);
        // The road car starts at the drop point shifted by -270 in x, then moves linearly to
        // (-270,-200) over 0.75 multiplied by Time.timeScale.
        go.transform.localPosition = new Vector3(-270+tPos.x,tPos.y);
        go.transform.localScale = Vector3.one;
        go.transform.DOLocalMove(new Vector3(-270, -200), 0.75f * Time.timeScale).SetEase(Ease.Linear);

        go.GetComponent<RoadCar>().m_CarId = tCarId;
        go.GetComponent<RoadCar>().m_CarLv = ControlsBase<CarControl>.Instance.m_dictCarObj[tCarId].m_CarLv;
        go.GetComponent<RoadCar>().m_ParkSpaceId = ControlsBase<CarControl>.Instance.m_dictCarObj[tCarId].m_ParkSpaceId;

        // 动画
        GameObject Effect = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Car_Startrun_Effect_01"));
        Effect.transform.SetParent(ViewBase<GameView>.Instance.m_CarRoad.transform,false);
        Effect.transform.localPosition = new Vector3(-270 + tPos.x, tPos.y);

        DOTween.Sequence().AppendInterval(2 * Time.timeScale).AppendCallback(() =>
        {
            Destroy(Effect);
        });

        // In speed-up mode the trail is swapped and tinted with the level's colour; channels from
        // 0 to 255 are divided by 255, so 255 becomes 1.0.
        if (ViewBase<GameView>.Instance.m_IsSpeedUp)
        {
            go.transform.Find("trail").gameObject.SetActive(false);
            go.transform.Find("trailSpeedUp").gameObject.SetActive(true);
            int tLv = go.GetComponent<RoadCar>().m_CarLv;
            Color tColor = new Color(ControlsBase<RoadControl>.Instance.m_dictCarRgb[tLv].R / 255f, ControlsBase<RoadControl>.Instance.m_dictCarRgb[tLv].G / 255f, ControlsBase<RoadControl>.Instance.m_dictCarRgb[tLv].B / 255f);
            go.transform.Find("trailSpeedUp").Find("Car_Faster_Effect_01").GetComponent<TrailRenderer>().startColor = tColor;
            go.transform.Find("trailSpeedUp").Find("Car_Faster_Effect_01").GetComponent<TrailRenderer>().endColor = tColor;
        }

        // After the approach, DOPlay plays any paused tweens whose target is this transform.
        DOTween.Sequence().AppendInterval(0.75f * Time.timeScale).AppendCallback(() =>
        {
            go.transform.DOPlay();
        });

        // Dictionary.Add throws if this car id is already registered.
        ControlsBase<RoadControl>.Instance.m_dictRoadCarObj.Add(tCarId, go.GetComponent<RoadCar>());

        ViewBase<GameView>.Instance.m_PickCarId = 0;

        Util.Singleton<SaveDataManager>.Instance.SaveDate();


        // The +1 counts this car; for example, with 2 already on the road and capacity 5, the sign
        // reads "3/5" and the bonus stays off.
        if(tRoadCarList.Count+1 >= ViewBase<GameView>.Instance.m_StartList.Count)
        {
            ViewBase<GameView>.Instance.m_Brand_1.SetActive(false);
            ViewBase<GameView>.Instance.m_Brand_2.SetActive(true);
            ViewBase<GameView>.Instance.SetBonusState(true);
        }
        else
        {
            ViewBase<GameView>.Instance.m_Brand_1.SetActive(true);
            ViewBase<GameView>.Instance.m_Brand_2.SetActive(false);
            ViewBase<GameView>.Instance.m_BrandTxt.text = (tRoadCarList.Count + 1) + "/" + ViewBase<GameView>.Instance.m_StartList.Count;
            ViewBase<GameView>.Instance.SetBonusState(false);
        }

        // Lights the last count+1 icons; with capacity 5 and 2 already on the road, indices 2 to 4
        // get crm_start_2.
        for (int i = 0; i < ViewBase<GameView>.Instance.m_StartList.Count; i++)
        {
            if(i >= ViewBase<GameView>.Instance.m_StartList.Count - 1 - tRoadCarList.Count)
            {
                ViewBase<GameView>.Instance.m_StartList[i].GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_start_2");
            }
            else
            {
                ViewBase<GameView>.Instance.m_StartList[i].GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_start_1");
            }
        }

        ViewBase<GameView>.Instance.CalculationSecondGold();
    }
}
