/*
 * Drives the month card activity through two pages: a purchase page that offers two card types,
 * and a card page for an owned card. Start fetches the activity and shop models, hides both pages,
 * binds each page's labels and buttons, then requests the card state. The reply decides which page
 * is shown and fills it in. Claiming the daily reward sends a request, and its reply shows the
 * matching reward list and edits the cached state locally before redrawing. Every purchase or
 * upgrade button opens the Pay module after setting the shop model's month card flag.
 */
using UnityEngine;

namespace SLGLibrary
{
	class LActivityMonthCardView : LActivityCommonView
	{
		private ShopModel mShopModel;
		/// <summary>
		/// Holds the latest card state from the open reply. The award reply reads and edits this
		/// value in place, so an open reply must arrive before any award reply.
		/// </summary>
		private MonthCardValue mData;
		private GameObject goMain;
		private GameObject goCard;
		private UILabel mLblMainLeftTitle;
		private UILabel mLblMainLeftNum;
		private UILabel mLblMainLeftDesc;
		private UILabel mLblMainLeftBtn;
		private UIButton mBtnMainLeftBtn;
		private UILabel mLblMainRightTitle;
		private UILabel mLblMainRightNum;
		private UILabel mLblMainRightDesc;
		private UILabel mLblMainRightBtn;
		private UIButton mBtnMainRightBtn;
		private UILabel mLblCardSecondTitle;
		private UILabel mLblCardType;
		
		private UILabel mLblCardUp;
		private UILabel mLblCardTimeTitle;
		private UILabel mLblCardTime;
		private UILabel mLblCardGet;
		private UIButton mBtnCardUp;
		private UIButton mBtnCardGet;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			// This override does not call base.Start, so the activity model is fetched here,
			// before the observers are added.
			mModel = ModelManager.GetModel<ActivityModel>();
			mModel.AddObserver("OpenMonthCard", OnOpenMonthCard);
			mModel.AddObserver("GetMonthCardAward", OnGetMonthCardAward);
			mShopModel = ModelManager.GetModel<ShopModel>();
			goMain = UnityHelper.GetObject(transform, "Page1");
			goCard = UnityHelper.GetObject(transform, "Page2");
			// Both pages stay hidden until the open reply chooses one, so neither shows content
			// before data arrives.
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
			base.OnDestroy();
		}

		private void CreateMain()
		{
			mLblMainLeftTitle = UnityHelper.GetLabel(transform, "Page1/Left/Title");
			mLblMainRightTitle = UnityHelper.GetLabel(transform, "Page1/Right/Title");
			mLblMainLeftNum = UnityHelper.GetLabel(transform, "Page1/Left/Num");
			mLblMainLeftDesc = UnityHelper.GetLabel(transform, "Page1/Left/Desc");
			mLblMainLeftBtn = UnityHelper.GetLabel(transform, "Page1/Left/Btn/Label");
			mBtnMainLeftBtn = UnityHelper.GetButton(transform, "Page1/Left/Btn");
			mLblMainRightNum = UnityHelper.GetLabel(transform, "Page1/Right/Num");
			mLblMainRightDesc = UnityHelper.GetLabel(transform, "Page1/Right/Desc");
			mLblMainRightBtn = UnityHelper.GetLabel(transform, "Page1/Right/Btn/Label");
			mBtnMainRightBtn = UnityHelper.GetButton(transform, "Page1/Right/Btn");
			// The card page's title label is also set here, and it always gets the first card
			// type's name.
			UILabel lblCardTitle = UnityHelper.GetLabel(transform, "Page2/Card/lbCardTitle");
			lblCardTitle.text = XmlModel.GetLanguage("activity_monthCard_cardType1");

			mLblMainLeftTitle.text = XmlModel.GetLanguage("activity_monthCard_cardType1");
			mLblMainLeftDesc.text = XmlModel.GetLanguage("activity_monthCard_mainDesc1");
			mLblMainLeftBtn.text = XmlModel.GetLanguage("activity_monthCard_mainGive1");
			mLblMainRightTitle.text = XmlModel.GetLanguage("activity_monthCard_cardType2");
			mLblMainRightDesc.text = XmlModel.GetLanguage("activity_monthCard_mainDesc2");
			mLblMainRightBtn.text = XmlModel.GetLanguage("activity_monthCard_mainGive2");

			EventDelegate.Add(mBtnMainLeftBtn.onClick, OnClickMainLeft);
			// Both purchase buttons share one handler, which opens the Pay module without passing
			// which card was chosen.
			EventDelegate.Add(mBtnMainRightBtn.onClick, OnClickMainLeft);
		}

		private void CreateCard()
		{
			mLblCardSecondTitle = UnityHelper.GetLabel(transform, "Page2/SecondTitle");
			mLblCardType = UnityHelper.GetLabel(transform, "Page2/CardType");
			
			mLblCardUp = UnityHelper.GetLabel(transform, "Page2/Btn_up/Label");
			mLblCardTimeTitle = UnityHelper.GetLabel(transform, "Page2/Time/Title");
			mLblCardTime = UnityHelper.GetLabel(transform, "Page2/Time/Num");
			mLblCardGet = UnityHelper.GetLabel(transform, "Page2/Btn_get/Label");
			mBtnCardUp = UnityHelper.GetButton(transform, "Page2/Btn_up");
			mBtnCardGet = UnityHelper.GetButton(transform, "Page2/Btn_get");

			mLblCardSecondTitle.text = XmlModel.GetLanguage("activity_monthCard_cardSecondTitle");
			mLblCardUp.text = XmlModel.GetLanguage("activity_monthCard_cardUp");
			mLblCardTimeTitle.text = XmlModel.GetLanguage("activity_monthCard_cardTimeTitle");
			// The claim button reuses the first-purchase activity's flag1 text.
			mLblCardGet.text = XmlModel.GetLanguage("activity_first_flag1");

			EventDelegate.Add(mBtnCardUp.onClick, OnClickMainLeft);
			EventDelegate.Add(mBtnCardGet.onClick, OnClickGet);
		}

		private void OnOpenMonthCard(object data)
		{
			mData = data as MonthCardValue;
			// Buy_status 0 shows the purchase page with the first reward's amount for each card
			// type. Any other value shows the card page.
			if (mData.Buy_status == 0)
			{
				goMain.gameObject.SetActive(true);
				goCard.gameObject.SetActive(false);
				mLblMainLeftNum.text = string.Format(XmlModel.GetLanguage("activity_monthCard_mainNum1"), mData.Comm_reward[0].num);
				mLblMainRightNum.text = string.Format(XmlModel.GetLanguage("activity_monthCard_mainNum2"), mData.Super_reward[0].num);
			}
			else
			{
				goMain.gameObject.SetActive(false);
				goCard.gameObject.SetActive(true);

				// Charge_id 8 shows the upgrade button and the remaining days. Charge_id 9 hides
				// the upgrade button and shows the activity_monthCard_forever text. Any other id
				// leaves the type and time labels unchanged.
				if (mData.Charge_id == 8)
				{
					mLblCardType.text = XmlModel.GetLanguage("activity_monthCard_card1");
					mBtnCardUp.gameObject.SetActive(true);
					mLblCardTime.text = mData.Left_day.ToString();
				}
				else if (mData.Charge_id == 9)
				{
					mLblCardType.text = XmlModel.GetLanguage("activity_monthCard_card2");
					mBtnCardUp.gameObject.SetActive(false);
					mLblCardTime.text = XmlModel.GetLanguage("activity_monthCard_forever");
				}

				// Is_get 1 enables the claim button, and any other value disables it.
				if (mData.Is_get == 1)
				{
					mBtnCardGet.isEnabled = true;
				}
				else
				{
					mBtnCardGet.isEnabled = false;
				}
			}
		}

		private void OnGetMonthCardAward(object data)
		{
			if (mData.Charge_id == 8)
			{
				ShowAward(mData.Comm_reward);
			}
			else if (mData.Charge_id == 9)
			{
				ShowAward(mData.Super_reward);
			}
			// The state is updated locally instead of being requested again. The claim is marked
			// done and one day is taken off, so Left_day 30 becomes 29, and OnOpenMonthCard then
			// redraws from the edited value.
			mData.Is_get = 0;
			--mData.Left_day;
			OnOpenMonthCard(mData);
		}

		private void ShowAward(CommonRewardValue[] data)
		{
			RewardPopup.Show(data, "", true, null);
			TavernHolyWaterController.UpdataCrystalNum(data);
		}

		private void OnClickMainLeft()
		{
			AudioManager.PlayButtonSound();
			mShopModel.mIsOpenBuyMcard = true;
			ModuleManager.Show("Pay", false);
		}

		private void OnClickGet()
		{
			AudioManager.PlayButtonSound();
			mModel.RequestGetMonthCardAward();
		}
	}
}
