/*
 * Renders one soldier entry from a string of the form "<train id>_<count>": the id picks the
 * XmlSTrain record for the border, name and picture, and the count is shown formatted.
 */
using System;

public class UITavernChallengeSoldierRender : UIItemRenderer
{
	private UISprite mBorder;
	private UILabel mName;
	private UISprite mSoldier;
	private UILabel mNum;

	protected override void Start ()
	{
		mBorder = UnityHelper.GetSprite(transform, "Border");
		mName = UnityHelper.GetLabel(transform, "Name");
		mSoldier = UnityHelper.GetSprite(transform, "Soldier");
		mNum = UnityHelper.GetLabel(transform, "Num");

		base.Start();
	}

	protected override void CommitData ()
	{
		var split = mData.ToString().Split('_');
		XmlSTrain soldier = XmlModel.Get<XmlSTrain>(split[0]);
		// The border sprite number is s_lv plus one.
		mBorder.spriteName = "headIcon" + (soldier.s_lv + 1);
		mName.text = soldier.name;
		mSoldier.spriteName = soldier.photo;
		mNum.text = StringHelper.FormatNumber(int.Parse(split[1]));
	}
}
