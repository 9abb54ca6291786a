using System.Collections.Generic;

public class CarControl : ControlsBase<CarControl>
{
    /// <summary>
    /// Saved cars by id, filled by SaveDataManager.ReadData for GameView to rebuild.
    /// </summary>
    public Dictionary<int, CarInfo> m_dictCarInfo = new Dictionary<int, CarInfo>();

    public Dictionary<int, Car> m_dictCarObj = new Dictionary<int, Car>();

    // Price of the first car of each level: 100 at level 1, 2.3 times the level before.
    public float[] m_FirstPrice = {
        100f, 230f, 529f, 1217f, 2798f, 6436f, 14804f, 34048f, 78311f, 180115f,
        414265f, 952810f, 2191462f, 5040364f, 11592836f, 26663524f, 61326104f, 141050040f, 324415091f, 746154709f,
        1716155831f, 3947158412f, 9078464348f, 20880468000f, 48025076400f, 110457675719f, 254052654154f, 584321104555f, 1343938540475f, 3091058643094f
    };

    // Price of the second car of each level: 1.1 times the first.
    public float[] m_SecondPrice = {
        110f, 253f, 582f, 1339f, 3078f, 7080f, 16284f, 37453f, 86142f, 198127f,
        455692f, 1048091f, 2410608f, 5544400f, 12752120f, 29329876f, 67458714f, 155155044f, 356856600f, 820770180f,
        1887771414f, 4341874253f, 9986310783f, 22968514800f, 52827584040f, 121503443291f, 279457919569f, 642753215010f, 1478332394522f, 3400164507403f
    };

    public void AddCar(int id, Car car)
    {
        if (!m_dictCarObj.ContainsKey(id))
            m_dictCarObj.Add(id, car);
    }
}
