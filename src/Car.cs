using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A parked car. Once picked by its space it can be dragged; drops are handled by the target.
/// </summary>
public class Car : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public int m_CarId;
    public int m_ParkSpaceId;
    public int m_CarLv;
    public double m_CarPrice;
    public bool m_IsRun;
    public bool m_IsChange;

    public void InitCar()
    {
        GetComponent<Image>().sprite = ResourcesLoad.Load<Sprite>("Texture/UI/Car_Parking/Car_Parking_" + m_CarLv);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (ViewBase<GameView>.Instance.m_IsTouchCar && ViewBase<GameView>.Instance.m_PickCarId == m_CarId)
        {
            ViewBase<GameView>.Instance.m_IsDrag = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (ViewBase<GameView>.Instance.m_IsDrag && ViewBase<GameView>.Instance.m_PickCarId == m_CarId)
        {
            Vector2 pos;
            Canvas canvas = ViewBase<GameView>.Instance.m_Canvas;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, eventData.position, Camera.main, out pos);
            transform.position = canvas.transform.position + (Vector3)pos;
        }
    }

    /// <summary>
    /// Sent after the drop, so a drop target has already used the pick; a drop anywhere else
    /// leaves the car where it was.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_IsRun)
        {
            transform.localPosition = new Vector3(0, 20);
            GetComponent<Image>().DOFade(1, 0);
        }
        ViewBase<GameView>.Instance.m_IsDrag = false;
        ViewBase<GameView>.Instance.m_IsTouchCar = false;
        ViewBase<GameView>.Instance.m_PickCarId = 0;
    }
}
