/// <summary>
/// One saved car.
/// </summary>
public class CarInfo
{
    public int Id;
    public int parkId;
    public int Lv;
    public double price;
    public bool isRun;
}
