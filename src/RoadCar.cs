/*
 * Carries a car's id, level and parking-space id, and reports its level to GameView.CarGoal when
 * its 2D trigger enters a collider whose transform is named "goal".
 */
using DG.Tweening;
using UnityEngine;

public class RoadCar : MonoBehaviour
{
    //小车的id
    public int m_CarId;
    //小车的等级
    public int m_CarLv = 1;
    //车位id
    public int m_ParkSpaceId;

    //小车行驶的路线
    Vector3[] waypoints = {
        new Vector3(-0.404382f, -0.4796502f, 1f),
        new Vector3(-0.3144078f, -0.627029f, 1f),
        new Vector3(-0.1654137f, -0.7320784f, 1f),
        new Vector3(0.001750183f, -0.7681952f, 1f),
        new Vector3(0.1881561f, -0.7268859f, 1f),
        new Vector3(0.3467525f, -0.5962851f, 1f),
        new Vector3(0.4152456f, -0.4225072f, 1f),
        new Vector3(0.4242625f, -0.2126368f, 1f),
        new Vector3(0.4256764f, 0.1079421f, 1f),
        new Vector3(0.4217923f, 0.3600958f, 1f),
        new Vector3(0.3867137f, 0.4980548f, 1f),
        new Vector3(0.2926276f, 0.6333968f, 1f),
        new Vector3(0.1543363f, 0.726126f, 1f),
        new Vector3(-0.03411486f, 0.7512205f, 1f),
        new Vector3(-0.2046889f, 0.6971319f, 1f),
        new Vector3(-0.3417243f, 0.5740475f, 1f),
        new Vector3(-0.418013f, 0.4045719f, 1f),
        new Vector3(-0.4246153f, 0.1864278f, 1f),
        new Vector3(-0.4223084f, -0.05808586f, 1f)
    };

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /**
    * @brief : 碰撞检测
    **/
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only an exact name match counts and other colliders are ignored. Each new trigger entry
        // reports again, so passing the goal twice calls CarGoal twice.
        if (collision.transform.name == "goal")
        {
            // This passes the level, not the id, and m_CarLv defaults to 1 unless it is set
            // elsewhere.
            ViewBase<GameView>.Instance.CarGoal(m_CarLv);
        }
    }
}
