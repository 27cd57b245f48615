/// <summary>
/// Plain holder pairing a GeneralsItemValue with a string and a boolean flag.
/// </summary>
public class GeneralsJunShiZuheData
{
	public GeneralsItemValue heroValue;

	public string zuhe;

	public bool isLight;
}
