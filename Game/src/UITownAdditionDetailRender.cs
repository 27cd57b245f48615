/*
 * Renders one TownAllTechSpeedValue row as a localized title, looked up by type and tid, and a
 * signed value.
 */
using UnityEngine;

public class UITownAdditionDetailRender : UIItemRenderer
{
	UILabel mTitle;
	/// <summary>
	/// CommitData writes to both labels, so Start must find them first.
	/// </summary>
	UILabel mValue;
	// Use this for initialization
	protected override void Start ()
	{
		mTitle = UnityHelper.GetLabel (transform, "Title");
		mValue = UnityHelper.GetLabel (transform, "Value");
		base.Start ();
	}
	
	protected override void CommitData ()
	{
		TownAllTechSpeedValue _d = mData as TownAllTechSpeedValue;
		// Non-negative nums get a "+" prefix, and negatives show their own minus sign. A row with
		// type 2 and tid 5 reads the key "town_add_2_5".
		string _flag = _d.num < 0 ? string.Empty : "+";
		mTitle.text = XmlModel.GetLanguage("town_add_"+_d.type+"_"+_d.tid);
		// Type 7 shows num as a whole number with group separators. Any other type shows num/10 as
		// a percent, so 125 becomes "+12.5%".
		if (_d.type == 7)
			mValue.text = _flag + _d.num.ToString ("N0");
		else
			mValue.text = _flag  + _d.num / 10.0f + "%";
	}
}
