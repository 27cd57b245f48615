/*
 * Renders one reward item from a comma-separated "type,id,count" string. It resolves the icon and
 * quality frames from either an XmlGuildBox or an XmlEquip record, and a click passes the raw
 * string on as Select.
 */
using System;
using UnityEngine;

public class UIBigMapItemItemRender : UIItemRenderer
{
	private UISprite mBg;
	private UISprite mIcon;
	private UISprite mIconBg;
	private UILabel mLbNum;

	protected override void Start()
	{
		mBg = UnityHelper.GetSprite(transform, "Border");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mIconBg = UnityHelper.GetSprite(transform, "IconBg");
		mLbNum = UnityHelper.GetLabel(transform, "lbNum");
		
		base.Start();
	}

	protected override void CommitData()
	{
		string[] item = (mData.ToString()).Split(',');
		int type = int.Parse(item[0]);
		int num = int.Parse(item[2]);
		// For types 7, 21 and 26, the equip id comes from the second field. For all other types,
		// the type value itself is used as the lookup id. So "7,1001,5" looks up equip 1001 with
		// count 5.
		switch (type)
		{
			case 7:
			case 21:
			case 26:
				type = int.Parse(item[1]);
				break;
		}
		// Type 32 reads the second field as a guild box id and shows the count unformatted. Every
		// other item goes through FormatNumber.
		if (type == 32)
		{
			XmlGuildBox g = XmlModel.Get<XmlGuildBox>(int.Parse(item[1]));
			mIcon.spriteName = g.box_icon.ToString();
			mBg.spriteName = "item_" + g.quality_id;
			mIconBg.spriteName = "bg_" + g.quality_id;
			mLbNum.text = num.ToString();
		}
		else
		{
			XmlEquip e = XmlModel.Get<XmlEquip>(type);
			mLbNum.text = StringHelper.FormatNumber(num);
			mIcon.spriteName = e.item_icon;
			mBg.spriteName = "item_" + e.quality_id;
			mIconBg.spriteName = "bg_" + e.quality_id;
		}
	}
	
	private void OnClick()
	{
		eventHandler(OnTriggerArgs.Select, mData);
	}
}
