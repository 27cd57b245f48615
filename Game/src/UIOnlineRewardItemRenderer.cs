/*
 * Renders one online reward. Start adds an item renderer child and finds the Five label.
 * CommitData passes the reward to the child and shows Five only when isFive is set.
 */
using UnityEngine;

public class UIOnlineRewardItemRenderer : UIItemRenderer
{
	private UILabel mLblFive;

	private UIItemItemRenderer mItems;

	/// <summary>
	/// Passes through to the child renderer created in Start, so it works only after Start.
	/// </summary>
	public string Name
	{
		get
		{
			return this.mItems.Name;
		}
		set
		{
			this.mItems.Name = value;
		}
	}

	protected override void Start()
	{
		GameObject original = AssetManager.LoadAtControls("ItemItemRender");
		GameObject gameObject = NGUITools.AddChild(base.gameObject, original);
		this.mItems = gameObject.GetComponent<UIItemItemRenderer>();
		this.mLblFive = UnityHelper.GetLabel(base.transform, "Five");
		base.Start();
	}

	protected override void CommitData()
	{
		if (this.mData != null)
		{
			OnlineRewardItemValue onlineRewardItemValue = this.mData as OnlineRewardItemValue;
			this.mItems.Data = onlineRewardItemValue.reward;
			this.mLblFive.gameObject.SetActive(onlineRewardItemValue.isFive);
		}
	}
}
