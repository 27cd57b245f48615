/// <summary>
/// Operation row whose Gold reads the number after the first '_' in cost.
/// </summary>
[TConfigPath("XMLToperation")]
public class XmlOrder
{
	public int num;

	public string cost;

	public int give_manual;

	public int Gold
	{
		get
		{
			string[] array = cost.Split('_');
			return int.Parse(array[1]);
		}
	}
}
