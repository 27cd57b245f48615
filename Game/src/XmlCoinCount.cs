/// <summary>
/// Subclass of XmlCDTime with no extra fields, giving Y1 to Y3 another type.
/// </summary>
public class XmlCoinCount : XmlCDTime
{
	
}
