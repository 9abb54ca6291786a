/// <summary>
/// Trail colour of one car level, each part 0..255.
/// </summary>
public class CarRGBDefine
{
    public int ID;
    public int R;
    public int G;
    public int B;
}
