/// <summary>
/// Config row listing a function's leader, elder and member values.
/// </summary>
[TConfigPath("XMLTpowershow")]
public class XmlPowerShow
{
	public int function_id;

	public string function;

	public int leader;

	public int elder;

	public int member;
}
