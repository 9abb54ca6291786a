/*
 * Registry of parking spaces by id; the first space added under an id is kept, and the list
 * returned is a new copy.
 */
using System.Collections.Generic;

public class CarParkControl : ControlsBase<CarParkControl>
{
    public Dictionary<int, ParkSpace> m_dictParkSpaceObj = new Dictionary<int, ParkSpace>();

    public void AddParkSpace(int id, ParkSpace space)
    {
        if (!m_dictParkSpaceObj.ContainsKey(id))
            m_dictParkSpaceObj.Add(id, space);
    }

    public List<ParkSpace> GetAllParkSpaceObj()
    {
        return new List<ParkSpace>(m_dictParkSpaceObj.Values);
    }
}
