/// <summary>
/// Config row for a recharge product: category, price, gems, product id, and monthly, double, show
/// and repeat settings. It also holds gift and mail texts, and its gem value is added in
/// XmlSpecialActivity.GetAllGemNum.
/// </summary>
[TConfigPath("XMLTrecharge")]
public class XmlRecharge
{
	public int cid;

	public string category;

	public float price;

	public int gem;

	public string pid;

	public int coefficient;

	public string dec;

	public string pic_num;

	public string if_monthly;

	public int if_double;

	public string add_equip;

	public int if_show;

	public int if_repeat;

	public string guild_gift;

	public string mail_detail;

	public string mail_bouns;
}
