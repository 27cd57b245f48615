/// <summary>
/// Plain holder for one head entry: a sprite name, an integer and several boolean state flags.
/// </summary>
public class GeneralsTalentHeadData
{
	public string spriteName;

	public bool isLight;

	public bool isSelect;

	public bool isLock;

	public bool isNull;

	public bool isZuHe;

	public int isZuHeColor;

	public int num;
}
