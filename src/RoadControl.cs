/*
 * Keeps car colour definitions, loaded once from the "RGB" config and keyed by ID, and road cars
 * keyed by an integer tag. Registering a second car under an existing tag is ignored, so the first
 * one stays. Clear empties only the cars table.
 */
using System.Collections.Generic;

public class RoadControl : ControlsBase<RoadControl>
{
    public Dictionary<int, RoadCar> m_dictRoadCarObj = new Dictionary<int, RoadCar>();

    public Dictionary<int, CarRGBDefine> m_dictCarRgb = new Dictionary<int, CarRGBDefine>();

    public void LoadCarRgbDefine()
    {
        if (m_dictCarRgb.Count > 0)
            return;

        List<CarRGBDefine> list = Util.Singleton<ConfigDataManager>.Instance.LoadJson<CarRGBDefine>("RGB");
        for (int i = 0; i < list.Count; i++)
        {
            // Dictionary.Add throws if the config repeats an ID.
            m_dictCarRgb.Add(list[i].ID, list[i]);
        }
    }

    public void AddRoadCar(int tag, RoadCar car)
    {
        if (!m_dictRoadCarObj.ContainsKey(tag))
            m_dictRoadCarObj.Add(tag, car);
    }

    public RoadCar GetRoadCarObj(int tag)
    {
        if (!m_dictRoadCarObj.ContainsKey(tag))
            return null;
        return m_dictRoadCarObj[tag];
    }

    public List<RoadCar> GetAllRoadCarObj()
    {
        List<RoadCar> roadObj = new List<RoadCar>();
        foreach (var item in m_dictRoadCarObj)
        {
            roadObj.Add(item.Value);

        }
        return roadObj;
    }

    public void Clear()
    {
        m_dictRoadCarObj.Clear();
    }
}
