/*
 * Acts as one parking slot in a car-merge board, where m_CarId 0 means the slot is empty and
 * m_IsRun means its car is out on the road. OnTouchDown picks the slot's car by writing its id
 * into GameView.m_PickCarId and highlights every matching slot. OnTouchUp clears the highlights
 * and, for a tap rather than a drag, either recalls a running car or drops the pick. OnDrop moves,
 * merges or swaps the picked car. The CarControl dictionary keyed by car id and the CarParkControl
 * dictionary keyed by slot id must be kept in step with each other.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ParkSpace : MonoBehaviour,IDropHandler
{
	public int  m_ParkSpaceId;
	public int  m_CarId;
	public bool m_IsRun;
	// Start is called before the first frame update
	void Start()
	{
		// The "tips" marker pulses between scales 0.7 and 0.8, one second each way, forever;
		// OnTouchDown shows it and OnTouchUp and OnDrop hide it.
		DOTween.Sequence().Append(transform.Find("tips").DOScale(new Vector3(0.7f, 0.7f), 1f)).Append(transform.Find("tips").DOScale(new Vector3(0.8f, 0.8f), 1f)).SetLoops(-1);
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	public void OnTouchDown()
	{
		
		// Only an occupied slot whose car is parked, not on the road, can start a pick.
		if (m_CarId != 0 && !m_IsRun)
		{
			ViewBase<GameView>.Instance.m_IsTouchCar = true;
			ViewBase<GameView>.Instance.m_PickCarId =  m_CarId;
			// A zero-length DOFade sets the picked car to half alpha at once; OnTouchUp, the swap
			// branch and the merge callback set it back to 1.
			ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].GetComponent<Image>().DOFade(0.5f, 0);

			foreach (var item in ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj)
			{
				// A slot is marked as a merge target when it holds a parked car of the same level
				// in a different slot.
				if (item.Value.m_CarId != 0 && !item.Value.m_IsRun && item.Value.m_ParkSpaceId != m_ParkSpaceId &&
				    ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv == ControlsBase<CarControl>.Instance.m_dictCarObj[item.Value.m_CarId].m_CarLv
				)
				{
					item.Value.transform.Find("tips").gameObject.SetActive(true);
				}
			}
			// While a car is held, the recycle icon switches sprite and grows to 1.2; both release
			// paths restore the normal sprite and scale 1.
			ViewBase<GameView>.Instance.m_Recycl.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_delete_2_icon");
			ViewBase<GameView>.Instance.m_Recycl.transform.localScale = new Vector3(1.2f, 1.2f);
		}
	}

	public void OnTouchUp()
	{
		// Highlights are cleared on every slot, not only the ones that were shown.
		foreach (var item in ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj)
		{
			item.Value.transform.Find("tips").gameObject.SetActive(false);
		}
		ViewBase<GameView>.Instance.m_Recycl.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_delete_icon");
		ViewBase<GameView>.Instance.m_Recycl.transform.localScale = new Vector3(1f, 1f);
		if (m_CarId != 0)
		{
			// Only a tap acts here; a drag ends in OnDrop, which resets m_IsDrag.
			if (!ViewBase<GameView>.Instance.m_IsDrag)
			{
	
				if (m_IsRun)
				{
					// The guide gate lets a recall through only at step 5 or from step 6 on: at
					// step 3 the tip pops and the pick clears; at step 5 the guide moves on to
					// step 6.
					if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6
					    && ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() != 5)
					{
						ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
						ViewBase<GameView>.Instance.m_PickCarId = 0;
						return;
					}else if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 5)
					{
						ControlsBase<UserBaseInfoControl>.Instance.setGuideStep(6);
						ViewBase<GameView>.Instance.ShowGuide();
					}
					m_IsRun =  false;
					// A temporary car is built at the road car's local position under the road's
					// parent. It is then reparented, keeping its world position, to the parent of
					// the recalled car's slot, so it can fly from the road to 20 units above that
					// slot in 0.3 s.
					var itemCar = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Car/itemCar"));
					itemCar.GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>(
						"Texture/UI/Car_Parking/Car_Parking_" + ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv);
					itemCar.transform.SetParent(ControlsBase<RoadControl>.Instance.m_dictRoadCarObj[m_CarId].transform.parent, false);
					itemCar.transform.localPosition = ControlsBase<RoadControl>.Instance.m_dictRoadCarObj[m_CarId].transform.localPosition;
					itemCar.transform.SetParent(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_ParkSpaceId].transform.parent, true);
					itemCar.transform.localScale = new Vector3(0.35f, 0.35f);
					itemCar.transform.DOLocalMove(	ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_ParkSpaceId].transform.localPosition + new Vector3(0, 20), 0.3f * Time.timeScale);
					// After the 0.3 s flight, the slot drops its "recover" mark and the parked car
					// becomes not running and fully opaque; the flying copy is destroyed 0.05 s
					// later.
					DOTween.Sequence()
					       .AppendInterval(0.3f* Time.timeScale)
					       .AppendCallback(() =>
					                       {
						                       transform.Find("recover").gameObject.SetActive(false);
						                       ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_IsRun = false;
						                       ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                           });
					DOTween.Sequence()
					       .AppendInterval(0.35f* Time.timeScale)
					       .AppendCallback(() =>
					                       {
						                       Destroy(itemCar);
						                       
                                           });
					// The road car is destroyed and removed at once, so the count taken below
					// already leaves it out.
					Destroy(ControlsBase<RoadControl>.Instance.m_dictRoadCarObj[m_CarId].gameObject);
					ControlsBase<RoadControl>.Instance.m_dictRoadCarObj.Remove(m_CarId);
					ViewBase<GameView>.Instance.m_IsTouchCar = false;
					ViewBase<GameView>.Instance.m_PickCarId = 0;
					var roadCarObj = ControlsBase<RoadControl>.Instance.GetAllRoadCarObj();
					// When fewer cars are on the road than there are star entries, the bonus is
					// switched off and the text shows road cars over total, e.g. "2/5".
					if (roadCarObj.Count < ViewBase<GameView>.Instance.m_StartList.Count)
					{
						ViewBase<GameView>.Instance.SetBonusState(false);
						ViewBase<GameView>.Instance.m_Brand_1.SetActive(true);
						ViewBase<GameView>.Instance.m_Brand_2.SetActive(false);
						ViewBase<GameView>.Instance.m_BrandTxt.text =   roadCarObj.Count+"/" +  ViewBase<GameView>.Instance.m_StartList.Count;
					}
					// The last roadCarObj.Count stars get the second sprite; with 5 stars and 2
					// road cars, indices 3 and 4 get it and 0 to 2 get the first.
					for (int i = 0; i < ViewBase<GameView>.Instance.m_StartList.Count; i++)
					{
						if (i >= ViewBase<GameView>.Instance.m_StartList.Count - roadCarObj.Count)
						{
							ViewBase<GameView>.Instance.m_StartList[i].GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_start_2");
						}
						else
						{
							ViewBase<GameView>.Instance.m_StartList[i].GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_start_1");
						}
					}
					// Per-second gold is recomputed after the road changes.
					ViewBase<GameView>.Instance.CalculationSecondGold();
				}
				else
				{
					// A tap on a parked car cancels the pick, restores full alpha and snaps the
					// car back to (0, 20) in its slot.
					ViewBase<GameView>.Instance.m_IsTouchCar = false;
					ViewBase<GameView>.Instance.m_PickCarId = 0;
					ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].GetComponent<Image>().DOFade(1, 0);
					ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].transform.localPosition = new Vector3(0,20);
				}

			}
			
		}

	}
    
	public void OnDrop(PointerEventData eventData)
	{
	
		// Highlights and the recycle icon are reset before any check, so they are cleared even
		// when the drop is refused.
		foreach (var item in ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj)
		{
			item.Value.transform.Find("tips").gameObject.SetActive(false);
		}
		ViewBase<GameView>.Instance.m_Recycl.sprite = ResourcesLoad.Load<Sprite>("Texture/UI/game/crm_delete_icon");
		ViewBase<GameView>.Instance.m_Recycl.transform.localScale = new Vector3(1f, 1f);
		ViewBase<GameView>.Instance.m_IsTouchCar = false;
		 ViewBase<GameView>.Instance.m_IsDrag = false;
		// With no car picked there is nothing to place.
		if (ViewBase<GameView>.Instance.m_PickCarId == 0)
		{
			return;
		}
		// If this slot is empty, the picked car moves here. m_IsChange is held true around the
		// reparent. The old slot id is read before the car's m_ParkSpaceId is overwritten, so the
		// previous slot can be emptied.
		if (m_CarId == 0)
		{
			if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6 )
			{
				ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
				ViewBase<GameView>.Instance.m_PickCarId = 0;
				return;
			}
			ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_IsChange = true;
			ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].transform.SetParent(transform,true);
			ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].transform.localPosition = new Vector3(0,20);
			var prevParkSpaceId = ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_ParkSpaceId;
			ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_ParkSpaceId = m_ParkSpaceId;
			m_CarId = ViewBase<GameView>.Instance.m_PickCarId;
			ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[prevParkSpaceId].m_CarId = 0;
			ViewBase<GameView>.Instance.m_PickCarId = 0;
			ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_IsChange = false;
		}
		else
		{
			// A drop on a running slot, or back on the car's own slot, ends here without saving.
			if (m_IsRun || m_CarId == ViewBase<GameView>.Instance.m_PickCarId)
			{
				return;
			}
			if (ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv == ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_CarLv)
			{
				// At guide step 2, merges are accepted only on slot 1; any other slot pops the tip
				// and clears the pick.
				if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6 && ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 2
				                                                                  && m_ParkSpaceId != 1)
				{
					ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
					ViewBase<GameView>.Instance.m_PickCarId = 0;
					return;
				}
				// Level 30 is the cap, so two level-30 cars are not merged.
				if (ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv == 30)
				{
					ControlsBase<PopDialogControl>.Instance.popTipsView("已达到最高级");
					return;
				}
				// A merge made at guide step 2 moves the guide to step 3.
				if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() == 2)
				{
					ControlsBase<UserBaseInfoControl>.Instance.setGuideStep(3);
					ViewBase<GameView>.Instance.ShowGuide();
				}
				
				ViewBase<GameView>.Instance.Vibration();
				AudioManager.PlayEffectAudio("merger");
				// The picked car is destroyed and removed, and its old slot is emptied. This
				// slot's car stays as the merged result and is half-faded until the effect
				// callback.
				var prevParkSpaceId = ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_ParkSpaceId;
				Destroy(ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].gameObject);
				ControlsBase<CarControl>.Instance.m_dictCarObj.Remove(ViewBase<GameView>.Instance.m_PickCarId);
				ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[prevParkSpaceId].m_CarId = 0;
				ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].GetComponent<Image>().DOFade(0.5f, 0);
				// Two copies with the pre-merge level sprite spread 100 units apart in 0.2 s,
				// shake for 0.4 s and close in 0.1 s. This totals 0.7 s, matching the delay of the
				// sequence that later destroys them.
				var itemCar1 = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Car/itemCar"));
				itemCar1.GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>(
					"Texture/UI/Car_Parking/Car_Parking_" + ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv);
				itemCar1.transform.SetParent(transform, false);
				itemCar1.transform.localPosition = new Vector3(0,20);
				itemCar1.transform.localScale = new Vector3(0.35f, 0.35f);
				var itemCar2 = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Car/itemCar"));
				itemCar2.GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>(
					"Texture/UI/Car_Parking/Car_Parking_" + ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv);
				itemCar2.transform.SetParent(transform, false);
				itemCar2.transform.localPosition = new Vector3(0,20);
				itemCar2.transform.localScale = new Vector3(0.35f, 0.35f);
				DOTween.Sequence()
				       .AppendCallback(() =>
				                       {
					                       itemCar1.transform.DOBlendableLocalMoveBy(new Vector3(-100,0), 0.2f* Time.timeScale);
					                       itemCar2.transform.DOBlendableLocalMoveBy(new Vector3(100,0), 0.2f* Time.timeScale);

				                       })
				       .AppendInterval(0.2f * Time.timeScale)
					   .AppendCallback(() =>
					                   {
						                   itemCar1.transform.DOShakePosition( 0.4f* Time.timeScale, new Vector3(10, 10, 0), 10);
						                   itemCar2.transform.DOShakePosition( 0.4f * Time.timeScale, new Vector3(10, 10, 0), 10);
                                       })
					   .AppendInterval(0.4f * Time.timeScale)
					   .AppendCallback(() =>
					                   {
						                   itemCar1.transform.DOBlendableLocalMoveBy(new Vector3(100,0), 0.1f* Time.timeScale);
						                   itemCar2.transform.DOBlendableLocalMoveBy(new Vector3(-100,0), 0.1f* Time.timeScale);

					                   });
				// The level rises before the price lookup, so index m_CarLv-1 is the new level; a
				// level 3 result reads index 3.
				ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv++;
				var buyCarNum = ControlsBase<UserBaseInfoControl>.Instance.getBuyCarCount();
				double price = 0;
				var price1 = ControlsBase<CarControl>.Instance.m_FirstPrice[ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv-1];
				var price2 = ControlsBase<CarControl>.Instance.m_SecondPrice[ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv-1];
				// The price depends on how many cars of this level were bought: 0 uses the first
				// price, 1 uses the second, and n of 2 or more gives price1·(price2/price1)^n. For
				// example, price1 100, price2 120 and n 2 give 144.
				if (buyCarNum[ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv-1] == 0)
				{
					price = price1;
				}else if (buyCarNum[ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv-1] == 1)
				{
					price = price2;
				}else
				{
					price = Mathf.Pow(price1, 2) / price2 *
					        Mathf.Pow(price2 / price1, buyCarNum[ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv-1] + 1);

				}

				ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarPrice =
					price;


				// The merged car, held by itself: it may leave this space before the callback runs.
				var car = ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId];
				// After 0.7 s the copies go away and the merged car is set up again. A level above
				// the unlocked one records the new unlock and opens the unlock dialog showing that
				// car's sprite. The car then returns to full alpha, and an effect is placed under
				// its parent for one second.
				DOTween.Sequence()
				       .AppendInterval(0.7f * Time.timeScale)
				       .AppendCallback(() =>
				                       {
					                       Destroy(itemCar1);
					                       Destroy(itemCar2);
					                       // A car merged again within the 0.7 s is gone;
					                       // that merge shows its own result.
					                       if (car == null)
					                       {
						                       return;
					                       }
					                       // Next, appended after the callback, the car's
					                       // transform, fetched when the sequence is built, pulses
					                       // to 0.45 and back to 0.35 in 0.15 s steps.
					                       car.InitCar();
					                       if (car.m_CarLv > ControlsBase<UserBaseInfoControl>.Instance.getUnlockCarLv())
					                       {
						                       AudioManager.PlayEffectAudio("lvup");
						                       ControlsBase<UserBaseInfoControl>.Instance.setUnlockCarLv(car.m_CarLv);
						                       var dialogView = ControlsBase<PopDialogControl>.Instance.popSecPageDialog("Prefab/UnlockCar/UnlockCar");
						                       dialogView.transform.Find("background").Find("car").GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>(
							                       "Texture/UI/Car_Parking/Car_Parking_" + car.m_CarLv);
						                       ViewBase<GameView>.Instance.RefreshView();
					                       }
					                       car.GetComponent<Image>().DOFade(1, 0);
					                       var effect =
						                       Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Compose_Car_Effect_01"));
					                       effect.transform.SetParent(car.transform.parent, false);
					                       DOTween.Sequence()
					                              .AppendInterval(1f * Time.timeScale)
					                              .AppendCallback(() => { Destroy(effect); });
                                       })
				       .Append(ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].transform.DOScale(new Vector3(0.45f, 0.45f), 0.15f* Time.timeScale))
				       .Append(ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].transform.DOScale(new Vector3(0.35f, 0.35f), 0.15f* Time.timeScale));
				// Experience equals the new level, so two level 3 cars give 4.
				ControlsBase<UserBaseInfoControl>.Instance.addExp(ControlsBase<CarControl>.Instance.m_dictCarObj[m_CarId].m_CarLv);
			}
			else
			{
				// The cars differ in level, so they swap. The picked car's alpha is restored
				// before the guide check, so a refused swap still leaves it opaque.
				ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].GetComponent<Image>().DOFade(1, 0);
				if (ControlsBase<UserBaseInfoControl>.Instance.getGuideStep() < 6  )
				{
					ControlsBase<PopDialogControl>.Instance.popTipsView("请先完成新手引导");
					ViewBase<GameView>.Instance.m_PickCarId = 0;
					return;
				}
				// The picked car moves into this slot, and the former occupant moves to the picked
				// car's old slot. Both cars' m_ParkSpaceId and both slots' m_CarId are rewritten
				// so the two dictionaries agree.
				ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].transform.SetParent(transform,true);
				ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].transform.localPosition = new Vector3(0,20);
				var prevParkSpace =  ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_ParkSpaceId;
				var prevCarId = m_CarId;
				ControlsBase<CarControl>.Instance.m_dictCarObj[ViewBase<GameView>.Instance.m_PickCarId].m_ParkSpaceId = m_ParkSpaceId;
				m_CarId = ViewBase<GameView>.Instance.m_PickCarId;
				ControlsBase<CarControl>.Instance.m_dictCarObj[prevCarId].transform.SetParent(ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[prevParkSpace].transform, true);
				ControlsBase<CarControl>.Instance.m_dictCarObj[prevCarId].transform.localPosition = new Vector3(0, 20);
				ControlsBase<CarControl>.Instance.m_dictCarObj[prevCarId].m_ParkSpaceId =  prevParkSpace;
				ControlsBase<CarParkControl>.Instance.m_dictParkSpaceObj[prevParkSpace].m_CarId = prevCarId;
			}
		}
		// Each completed move, merge or swap clears the pick and saves; every early return above
		// skips the save.
		ViewBase<GameView>.Instance.m_PickCarId = 0;
		Util.Singleton<SaveDataManager>.Instance.SaveDate();
	}
}
