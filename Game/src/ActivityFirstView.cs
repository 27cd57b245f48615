/*
 * First-purchase reward tab that derives directly from TabView and gets ActivityModel itself.
 * Start subscribes to "OpenFirst" and "GetFirst", sets the labels, prepares an empty reward list
 * and calls OpenGameFirst. SetData fills the list from the localized award string and uses the
 * returned flag to set the button: 0 opens the Pay module, 1 claims the award, 2 disables it. When
 * scrolling stops, the left and right arrow sprites are toggled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityFirstView : TabView
{
	protected ActivityModel mModel;
	private UILabel mLblTitle;
	private UILabel mLblSecondTitle1;
	private UILabel mLblSecondTitle2;
	private UILabel mLblSecondTitle3;
	private UILabel mLblBtn;
	private UIButton mBtn;
	private UILabel mLblWorth;
	private UIPanel mPanel;
	private UIScrollView mScrollView;
	private UISprite mSpLeft;
	private UISprite mSpRight;
	private UIListContent mList;
	/// <summary>
	/// Copied from the server result in SetData; OnClickBtn reads it to choose between buying and
	/// claiming.
	/// </summary>
	private int flag;
	private float leftNum;
	private float rightNum;

	protected override void Start()
	{
		base.Start();
		mModel = ModelManager.GetModel<ActivityModel>();
		mModel.AddObserver("OpenFirst", SetData);
		mModel.AddObserver("GetFirst", ShowAward);

		mLblTitle = UnityHelper.GetLabel(transform, "BackGround/Title");
		mLblSecondTitle1 = UnityHelper.GetLabel(transform, "BackGround/SecondTitle1");
		mLblSecondTitle2 = UnityHelper.GetLabel(transform, "BackGround/SecondTitle2");
		mLblSecondTitle3 = UnityHelper.GetLabel(transform, "BackGround/SecondTitle3");
		mLblBtn = UnityHelper.GetLabel(transform, "Btn/Label");
		mLblTitle.text = XmlModel.GetLanguage("activity_first_title");
		mLblSecondTitle1.text = XmlModel.GetLanguage("activity_first_secondtitle1");
		mLblSecondTitle2.text = XmlModel.GetLanguage("activity_first_secondtitle2");
		mLblSecondTitle3.text = XmlModel.GetLanguage("activity_first_secondtitle3");

		mSpLeft = UnityHelper.GetSprite(transform, "Panel/Left");
		mSpRight = UnityHelper.GetSprite(transform, "Panel/Right");

		mBtn = UnityHelper.GetButton(transform, "Btn");
		EventDelegate.Add(mBtn.onClick, OnClickBtn);
		mPanel = UnityHelper.Get<UIPanel>(transform, "ListItem");
		mScrollView = UnityHelper.Get<UIScrollView>(transform, "ListItem");
		mScrollView.onStoppedMoving = DragScrollView;
		leftNum = -358;

		mList = UnityHelper.Get<UIListContent>(transform, "ListItem/List");
		mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
		mList.DataProvider = new ListCollection();
		mList.eventHandler = OnClickItem;

		mLblWorth = UnityHelper.GetLabel(transform, "BackGround/lbNum");
		mLblWorth.text = XmlModel.GetLanguage("activity_worth");

		mModel.OpenGameFirst();
	}

	private void SetData(object data)
	{
		ResultGameFirstPayValue result = data as ResultGameFirstPayValue;
		CreateAward();

		flag = result.flag;
		// The label key is built from the flag. For example, flag 1 reads "activity_first_flag1".
		mLblBtn.text = XmlModel.GetLanguage("activity_first_flag" + flag);
		if (flag == 2)
		{
			mBtn.isEnabled = false;
		}
		else
		{
			mBtn.isEnabled = true;
		}
	}

	private void ShowAward(object data)
	{
		// The reward shown comes from the same localized string as the list, not from the server
		// reply.
		string[] award = XmlModel.GetLanguage("activity_first_award").Split('|');
		RewardPopup.Show(award, string.Empty, true);
		TavernHolyWaterController.UpdataCrystalNum(XmlModel.GetLanguage("activity_first_award"));
	}

	private void CreateAward()
	{
		// Cleared first, so repeated "OpenFirst" replies do not duplicate items.
		mList.DataProvider.Clear();

		string[] first_award = XmlModel.GetLanguage("activity_first_award").Split('|');
		for (int i = 0; i < first_award.Length; i++)
		{
			mList.DataProvider.Add(first_award[i]);
		}

		// Only renderers that exist at this point get the animation flag.
		foreach (UIItemItemRenderer item in mList.GetItemRenderer<UIItemItemRenderer>())
		{
			item.isPlayAnimation = true;
		}
	}

	private void OnClickBtn()
	{
		AudioManager.PlayButtonSound();
		if (flag == 0)
		{
            ModuleManager.Show(
                "Pay",
                false);
		}
		else if (flag == 1)
		{
			mModel.GetGameFirstAward();
		}
	}

	private void OnClickItem(string type, object data)
	{
		AudioManager.PlayButtonSound();
		string str = data.ToString();
		// Item data is a comma-separated string, and the second field is the item id. Fewer than
		// two fields, or a field that is not an integer, makes this throw.
		string[] vlaue = str.Split(',');

		ItemDescPopup.Show((int.Parse(vlaue[1])));
	}

	/// <summary>
	/// Builds a level-1 hero preview using the quality and star from the hero's XML entry, then
	/// shows it with an empty item list.
	/// </summary>
	private void OnClickHero(GameObject go)
	{
		object data = go.GetComponent<UIHeroItemRenderer>().Data;
		HeroValue value = data as HeroValue;
		XmlHero xmlHero = XmlModel.Get<XmlHero>(value.hero_id);
		HeroValue item = new HeroValue();
		item.hero_id = value.hero_id;
		item.level = 1;
		item.quality_id = xmlHero.quality_id;
		item.star = xmlHero.star;
		GeneralsItemValue genValue = new GeneralsItemValue();
		genValue.hero = item;
		GeneralsHeroPopup.Show(new List<ItemValue>(), genValue, null, true);
	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("OpenFirst", SetData);
			mModel.RemoveObserver("GetFirst", ShowAward);
		}
	}

	private void DragScrollView()
	{
		Vector2 clipOffset = mPanel.clipOffset;
		// The left arrow shows once the clip offset passes 235, and the right arrow shows while it
		// is below 570. Between those values, both are visible.
		mSpLeft.gameObject.SetActive(clipOffset.x > 235);
		mSpRight.gameObject.SetActive(clipOffset.x < 570);
	}
}
