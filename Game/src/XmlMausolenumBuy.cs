/// <summary>
/// Config row giving the buy and resurrection prices for a chance count.
/// </summary>
[TConfigPath("XMLTmausoleum_buy")]
public class XmlMausolenumBuy
{
	public int chance;

	public int buy_price;

	public int resurrection_price;
}
