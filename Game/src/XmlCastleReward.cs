/// <summary>
/// Holds a castle reward with its opening level and reward text.
/// </summary>
public class XmlCastleReward
{
	public int id;
	public int open_lv;
	public string reward_num;
	public string reward;
}
