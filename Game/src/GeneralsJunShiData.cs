/// <summary>
/// Plain, unserialized holder of a presence flag, two integers and three strings.
/// </summary>
public class GeneralsJunShiData
{
	public bool hasData;

	public int isNum;

	public string attribute;

	public string proportion;

	public string num;

	public int title;
}
