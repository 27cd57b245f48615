/*
 * Renders one day of a monthly login reward. Start adds an item renderer child at 0.8 scale and
 * takes its icon sprites, then finds this object's background, status sprites and day label. Item
 * clicks are forwarded as OnClickReward with this row's data. CommitData shows the first reward,
 * toggles the two status sprites by has, and picks the background sprite and gray tint from has
 * and the day number.
 */
using UnityEngine;

public class UILoginRewardItemRenderer : UIItemRenderer
{
	private UISprite mSprBg;

	private UISprite mSprStatus1;

	private UISprite mSprStatus2;

	private UILabel mLblDay;

	private UISprite mSprIcon;

	private UISprite mSprBorder;

	private UISprite mSprIconBg;

	/// <summary>
	/// The child item renderer. Name reads and writes through it, so Name can be used only after
	/// Start.
	/// </summary>
	private UIItemItemRenderer mItems;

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
		gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		this.mItems = gameObject.GetComponent<UIItemItemRenderer>();
		this.mItems.eventHandler = new TypeEventHandler(this.Handler);
		this.mSprIcon = UnityHelper.GetSprite(gameObject, "Icon");
		this.mSprBorder = UnityHelper.GetSprite(gameObject, "Border");
		this.mSprIconBg = UnityHelper.GetSprite(gameObject, "IconBg");
		this.mSprBg = UnityHelper.GetSprite(base.transform, "Bg");
		this.mSprStatus1 = UnityHelper.GetSprite(base.transform, "Status1");
		this.mSprStatus2 = UnityHelper.GetSprite(base.transform, "Status2");
		this.mLblDay = UnityHelper.GetLabel(base.transform, "Day");
		UILabel label = UnityHelper.GetLabel((Component)this.mItems, "lbNum");
		label.fontSize = 26;
		// Scales x and y by 0.9; the two-argument Vector3 constructor sets z to 0.
		base.gameObject.transform.localScale = new Vector3(0.9f, 0.9f);
		base.Start();
	}

	/// <summary>
	/// Sends the same OnClickReward event as Handler, with the GameObject signature of a click
	/// callback.
	/// </summary>
	private void OnClickGo(GameObject go)
	{
		if (this.eventHandler != null)
		{
			this.eventHandler("OnClickReward", this.mData);
		}
	}

	private void Handler(string name, object data)
	{
		if (this.eventHandler != null)
		{
			this.eventHandler("OnClickReward", this.mData);
		}
	}

	protected override void CommitData()
	{
		if (this.mData != null)
		{
			MonthLoginRewardListValue monthLoginRewardListValue = this.mData as MonthLoginRewardListValue;
			// Only the first reward in the array is shown, so reward must hold at least one entry.
			this.mItems.Data = monthLoginRewardListValue.reward[0];
			this.mSprStatus1.gameObject.SetActive(monthLoginRewardListValue.has == 1);
			this.mSprStatus2.gameObject.SetActive(monthLoginRewardListValue.has == 2);
			this.mLblDay.text = monthLoginRewardListValue.nday.ToString();
			// When has is 0, the background and colors are left as they were. When has is 2, the
			// item is grayed. Otherwise days divisible by 7, such as 14, get headIcon5, and other
			// days get headIcon3.
			if (monthLoginRewardListValue.has != 0)
			{
				if (monthLoginRewardListValue.has == 2)
				{
					this.mSprBg.spriteName = "headIcon1";
					this.mSprBorder.color = ColorConfig.Gray;
					this.mSprIcon.color = ColorConfig.Gray;
					this.mSprIconBg.color = ColorConfig.Gray;
				}
				else if (monthLoginRewardListValue.nday % 7 == 0)
				{
					this.mSprBg.spriteName = "headIcon5";
				}
				else
				{
					this.mSprBg.spriteName = "headIcon3";
				}
			}
		}
	}
}
