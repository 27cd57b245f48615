/// <summary>
/// Holds three values Y1, Y2 and Y3, the last a float.
/// </summary>
public class XmlCDTime
{
	public int Y1;
	public int Y2;
	public float Y3;
}
