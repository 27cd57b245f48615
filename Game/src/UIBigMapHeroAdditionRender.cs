/*
 * Renders one row of the expedition hero bonus list as a name and a "+value" text. Type 2 values
 * get a percent sign, so value 5 of type 2 shows "+5%".
 */
using UnityEngine;

public class UIBigMapHeroAdditionRender : UIItemRenderer
{
	private UILabel mName;
	private UILabel mValue;
	
	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mValue = UnityHelper.GetLabel(transform, "Value");
		
		base.Start();
	}

	protected override void CommitData()
	{
		BigMapHeroAdditionValue v = mData as BigMapHeroAdditionValue;
		mName.text = v.name;
		mValue.text = "+" + v.value + (v.type == 2 ? "%" : string.Empty);
	}
}
