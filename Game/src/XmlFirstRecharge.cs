/// <summary>
/// Config row holding the hero and item reward strings for a first payment.
/// </summary>
[TConfigPath("XMLTfirstpayreward")]
public class XmlFirstRecharge
{
	public string get_hero;

	public string get_item;
}
