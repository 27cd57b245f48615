/*
 * Month-card tab. Start hides both pages, builds the labels and lists and requests the card state.
 * OnOpenMonthCard fills a per-day list and a 30-day total list from the common rewards, shows
 * Page1 and sets the buy button for one of three states. The buy buttons either open the Pay
 * module or claim. A successful claim shows rewards chosen by Charge_id, marks the claim locally,
 * decrements the days left, re-renders and tells the city model to reset its month-card button.
 */
using System;
using UnityEngine;

public class ActivityMonthCardView : TabView
{
	protected ActivityModel mModel;
	private ShopModel mShopModel;
	/// <summary>
	/// Last card state from the server, updated locally after a claim. The button handlers read it,
	/// so it must be set before they run.
	/// </summary>
	private MonthCardValue mData;
	private GameObject goMain;
	private GameObject goCard;

	private UILabel mLblMainLeftTitle;
	private UILabel mLblMainLeftNum;
	private UILabel mLblMainLeftDesc;
	private UILabel mLblBuy;
	private UIButton mBtnBuy;

	private UILabel mLblMainRightTitle;
	private UILabel mLblCardSecondTitle;
	private UILabel mLblCardType;
	private UILabel mLblCardUp;
	private UILabel mLblCardTimeTitle;
	private UILabel mLblCardTime;
	private UILabel mLblCardGet;
	private UIButton mBtnCardUp;
	private UIButton mBtnCardGet;

	private UIListContent mListContentAllDay;
	private UIListContent mListContentEachDay;
	private ListCollection mListCollectionAllDay;
	private ListCollection mListCollectionEachDay;

	private UILabel mLblTips;
	private UILabel mLblTips2;

	/// <summary>
	/// Used only to notify the city view after a claim.
	/// </summary>
	private CityModel mCityModel;

	protected override void Start()
	{
		base.Start();
		mModel = ModelManager.GetModel<ActivityModel>();
		mModel.AddObserver("OpenMonthCard", OnOpenMonthCard);
		mModel.AddObserver("GetMonthCardAward", OnGetMonthCardAward);
		mShopModel = ModelManager.GetModel<ShopModel>();
		mCityModel = ModelManager.GetModel<CityModel>();

		goMain = UnityHelper.GetObject(transform, "Page1");
		goCard = UnityHelper.GetObject(transform, "Page2");

		goMain.SetActive(false);
		goCard.SetActive(false);

		CreateMain();
		CreateCard();


		mModel.RequestOpenMonthCard();

	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("OpenMonthCard", OnOpenMonthCard);
			mModel.RemoveObserver("GetMonthCardAward", OnGetMonthCardAward);
		}
	}

	// 首页面初始化
	private void CreateMain()
	{
		//文本对象初始化
		mLblMainLeftTitle = UnityHelper.GetLabel(transform, "Page1/Left/Title");
		mLblMainRightTitle = UnityHelper.GetLabel(transform, "Page1/Right/Title");

		mLblMainLeftNum = UnityHelper.GetLabel(transform, "Page1/Left/Num");
		mLblMainLeftNum.text = XmlModel.GetLanguage("activity_monthcard_tip_2");

		mLblMainLeftDesc = UnityHelper.GetLabel(transform, "Page1/Left/Desc");

		mLblBuy = UnityHelper.GetLabel(transform, "Page1/Buy/Label");
		mBtnBuy = UnityHelper.GetButton(transform, "Page1/Buy");

		UILabel mLblCardTitle = UnityHelper.GetLabel(transform, "Page2/Card/lbCardTitle");
		mLblCardTitle.text = XmlModel.GetLanguage("activity_monthCard_cardType1");
		//固定文本处理
		mLblMainLeftTitle.text = XmlModel.GetLanguage("activity_monthCard_cardType1");
		mLblMainLeftDesc.text = XmlModel.GetLanguage("activity_monthcard_tip_1").Replace("\\n", "\n");
		mLblBuy.text = XmlModel.GetLanguage("activity_monthCard_mainGive1");
		mLblMainRightTitle.text = XmlModel.GetLanguage("activity_monthCard_cardType2");
		//列表对象初始化
		mListContentEachDay = UnityHelper.Get<UIListContent>(transform, "Page1/Right/ScrollView/ListContent");
		mListContentAllDay = UnityHelper.Get<UIListContent>(transform, "Page1/ScrollView/ListContent");
		mListContentEachDay.ItemRenderer = AssetManager.LoadAtModule("ActivityMonthCardDayRewardItemRender", "Activity");
		// Both lists hold CommonRewardValue items, so OnHandler's cast works for either list.
		mListContentEachDay.eventHandler = OnHandler;
		mListContentAllDay.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
		mListContentAllDay.eventHandler = OnHandler;
		//提示处理
		mLblTips = UnityHelper.GetLabel(transform, "Page1/Left/Tips");
		mLblTips2 = UnityHelper.GetLabel(transform, "Page1/Left/Tips2");
		mLblTips.text = XmlModel.GetLanguage("activity_monthCard_gonghuode");
		mLblTips2.text = XmlModel.GetLanguage("activity_monthcard_tips");
		//集合初始化
		mListCollectionAllDay = new ListCollection();
		mListCollectionEachDay = new ListCollection();

		EventDelegate.Add(mBtnBuy.onClick, OnClickMainLeft);
	}

	private void OnHandler(string name, object data)
	{
		CommonRewardValue value = data as CommonRewardValue;
		ItemDescPopup.Show(value);
	}

	//卡片页面初始化
	private void CreateCard()
	{
		//文本对象初始化
		mLblCardSecondTitle = UnityHelper.GetLabel(transform, "Page2/SecondTitle");
		mLblCardType = UnityHelper.GetLabel(transform, "Page2/CardType");
		mLblCardUp = UnityHelper.GetLabel(transform, "Page2/Btn_up/Label");
		mLblCardTimeTitle = UnityHelper.GetLabel(transform, "Page2/Time/Title");
		mLblCardTime = UnityHelper.GetLabel(transform, "Page2/Time/Num");
		mLblCardGet = UnityHelper.GetLabel(transform, "Page2/Btn_get/Label");
		mBtnCardUp = UnityHelper.GetButton(transform, "Page2/Btn_up");
		mBtnCardGet = UnityHelper.GetButton(transform, "Page2/Btn_get");
		//固定文本处理
		mLblCardSecondTitle.text = XmlModel.GetLanguage("activity_monthCard_cardSecondTitle");
		mLblCardUp.text = XmlModel.GetLanguage("activity_monthCard_cardUp");
		mLblCardTimeTitle.text = XmlModel.GetLanguage("activity_monthCard_cardTimeTitle");
		mLblCardGet.text = XmlModel.GetLanguage("activity_first_flag1");

		// The Page2 upgrade button shares the Page1 buy/claim handler.
		EventDelegate.Add(mBtnCardUp.onClick, OnClickMainLeft);
		EventDelegate.Add(mBtnCardGet.onClick, OnClickGet);

	}

	private void OnOpenMonthCard(object data)
	{
		mData = data as MonthCardValue;
		// Cleared first, because this runs again after every claim.
		mListCollectionEachDay.Clear();
		mListCollectionAllDay.Clear();
		
		foreach (var item in mData.Comm_reward)
		{
			// Rewards with bid 1 are left out of the daily list but still appear in the total list
			// below.
			if (item.bid != 1)
				mListCollectionEachDay.Add(item);
		}

		foreach (var item in mData.Comm_reward)
		{
			CommonRewardValue rValue = new CommonRewardValue();
			rValue.bid = item.bid;
			rValue.id  = item.id;
			// New objects are created so the daily amounts stay unchanged. For example, 50 per day
			// shows as 1500 in the total list.
			rValue.num = item.num * 30;
			mListCollectionAllDay.Add(rValue);
		}
		mListContentEachDay.DataProvider = mListCollectionEachDay;
		mListContentAllDay.DataProvider = mListCollectionAllDay;
		goMain.gameObject.SetActive(true);


		// Not bought shows the buy text, enabled. Bought and already claimed shows "activity_get",
		// disabled. Otherwise the claim text is shown, enabled.
		if (mData.Buy_status == (int)EMONTH_CARD_BUY_STATUS.NO_BUY)
		{
			mLblBuy.text = XmlModel.GetLanguage("activity_monthCard_mainGive1");
			mBtnBuy.isEnabled = true;
		}
		else if (mData.Is_get == (int)EMonthCardGetStatus.CANT_GET)
		{
			mLblBuy.text = XmlModel.GetLanguage("activity_get");
			mBtnBuy.isEnabled = false;
		}
		else
		{
			mLblBuy.text = XmlModel.GetLanguage("activity_monthCard_lingqu");
			mBtnBuy.isEnabled = true;
		}
	}

	private void OnGetMonthCardAward(object data)
	{
		// Charge_id 8 shows the common rewards and 9 shows the super rewards. Other ids show
		// nothing but still update the state below.
		if (mData.Charge_id == 8)
		{
			ShowAward(mData.Comm_reward);
		}
		else if (mData.Charge_id == 9)
		{
			ShowAward(mData.Super_reward);
		}

		// Updated locally instead of sending a new request: today is marked as claimed and one day
		// is removed from Left_day.
		mData.Is_get =(int)EMonthCardGetStatus.CANT_GET;
		mData.Left_day -= 1;

		// Reuses the open handler to rebuild both lists and the button state from the changed
		// data.
		OnOpenMonthCard(mData);

		mCityModel.NotifyAnObserver("RESET_CITY_MONTHCARD_BUTTON_STATE", false);
	}

	private void ShowAward(CommonRewardValue[] data)
	{
		RewardPopup.Show(data, string.Empty, true);
		TavernHolyWaterController.UpdataCrystalNum(data);
	}

	private void OnClickMainLeft()
	{
		AudioManager.PlayButtonSound();
		// Not bought opens the Pay module; any other status sends a claim request.
		if (mData.Buy_status == (int)EMONTH_CARD_BUY_STATUS.NO_BUY)
		{
            ModuleManager.Show(
                "Pay",
                false);
		}
		else
		{
			mModel.RequestGetMonthCardAward();
		}
	}
	/// <summary>
	/// Claims without checking buy status, unlike OnClickMainLeft.
	/// </summary>
	private void OnClickGet()
	{
		AudioManager.PlayButtonSound();
		mModel.RequestGetMonthCardAward();
	}
}
