/*
 * Plain, unserialized holder wrapping a HeroValue with a type, an index and many boolean display
 * flags.
 */
using ProtoBuf;

public class GeneralsItemValue
{
	public HeroValue hero;

	public bool isSelected;

	public bool isOn;

	/// <summary>
	/// The explicit false matches the default, so every boolean here starts false on a new
	/// instance.
	/// </summary>
	public bool isDrag = false;

	public int type;

	public bool isTraning;

	public bool isLight;

	public bool isHong;

	public int indexPos;

	public bool isStarUp;

	public bool isCanEquip;

	public bool isCanCulture;

	public bool isShowNewStar;
}
