/*
 * Attachment cell: hands a CommonRewardValue to the nested item renderer and shows its own "x"
 * count label only for counts above 1.
 */
using UnityEngine;

public class UIMailItemRender : UIItemRenderer
{
	private UIItemItemRenderer mItem;
	private UILabel mLblX;

	protected override void Start()
	{
		mLblX = UnityHelper.GetLabel(transform,"x");

		mItem = UnityHelper.Get<UIItemItemRenderer>(transform,"Item");
		// The nested item's lbNum label is made invisible so the count appears only once.
		UnityHelper.GetLabel(mItem,"lbNum").alpha = 0;
		base.Start();

	}

	protected override void CommitData()
	{
		if(mData!=null)
		{
			mItem.Data = mData as CommonRewardValue;
			mLblX.gameObject.SetActive((mData as CommonRewardValue).num>1);
			mLblX.text = "x" + (mData as CommonRewardValue).num;
		}
	}
}
