/*
 * Shows a slot description row's image and reward count, and hides the row's background for some
 * indexes.
 */
using UnityEngine;

public class UISlotDescItemRender : UIItemRenderer
{
	private const int index = 4;

	private const int boundary = 1;

	protected override void CommitData()
	{
		XmlSlotDesc xmlSlotDesc = this.mData as XmlSlotDesc;
		UnityHelper.GetSprite(base.transform, "image").spriteName = xmlSlotDesc.imageid;
		UnityHelper.GetLabel(base.transform, "lbRewardNum").text = xmlSlotDesc.num;
		this.SetBackground();
	}

	private void SetBackground()
	{
		XmlSlotDesc xmlSlotDesc = this.mData as XmlSlotDesc;
		// Hides the background when index % 4 is above 1. For example, indexes 2, 3, 6 and 7 hide
		// it, while 0, 1, 4 and 5 keep it.
		if (xmlSlotDesc.index % 4 > 1)
		{
			base.GetComponent<UISprite>().enabled = false;
		}
	}
}
