/*
 * Runs the family banquet panel. Start caches its labels, buttons and two lists, wires the click
 * handlers, subscribes OnSetData to the model's "openBanquet" notification and then requests the
 * banquet data. Each notification goes to OnSetData, which refills both lists, uses the status to
 * show either the open button or the claim button, and restarts a one-second countdown. The open
 * button checks the user's gold, after a confirm dialog when the setting flag is on, before it
 * requests the banquet. OnDestroy unsubscribes and removes the timer so that neither callback runs
 * after the panel is gone.
 */
using UnityEngine;

namespace SLGLibrary
{
	class LFamilyBanquetController:LSharpBehaviour
	{
		private FamilyBanquetValue mData;

		private FamilyModel mModel;

		private UILabel mLblNameTitle;
		
		private UILabel mLblOpenBy1;

		private UILabel mLblLeft;

		private UILabel mLblOpen;
		
		private UILabel mLblHave;

		private UILabel mLblTime;

		private UIButton mBtnOpen;

		private UIButton mBtnHave;

		private UIButton mBtnDesc;

		private UIListContent mListMember;

		private UIListContent mListMessage;

		private UISprite mSprTimeBack;

		/// <summary>
		/// Seconds left on the countdown. OnSetData sets it, and UpdateTimer counts it down by one
		/// per tick, stopping at zero.
		/// </summary>
		private int time;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			base.Start();
			
			mModel = ModelManager.GetModel<FamilyModel> ();
			mModel.AddObserver("openBanquet", OnSetData);
			
			mLblNameTitle = UnityHelper.GetLabel (this.transform, "Left/Name");
			mLblOpenBy1 = UnityHelper.GetLabel (this.transform, "Middle/OpenBy1");
			mLblLeft = UnityHelper.GetLabel (this.transform, "Middle/Num");
			mLblOpen = UnityHelper.GetLabel (this.transform, "Middle/Btn_open/Label");
			mLblHave = UnityHelper.GetLabel (this.transform, "Middle/Btn_have/Label");
			mLblTime = UnityHelper.GetLabel (this.transform, "Middle/TimeBack/Time");

			mLblNameTitle.text = XmlModel.GetLanguage ("family_tianxiaFamilyName");
			mLblOpenBy1.text = XmlModel.GetLanguage ("family_banquetOpenBy");
			mLblOpen.text = XmlModel.GetLanguage ("family_banquetOpen");
			mLblHave.text = XmlModel.GetLanguage ("family_banquetHave");
			
			mBtnOpen = UnityHelper.GetButton (this.transform, "Middle/Btn_open");
			mBtnHave = UnityHelper.GetButton (this.transform, "Middle/Btn_have");
			mBtnDesc = UnityHelper.GetButton (this.transform, "Btn_desc");
			EventDelegate.Add(mBtnOpen.onClick,OnClickOpen);
			EventDelegate.Add(mBtnHave.onClick,OnClickHave);
			EventDelegate.Add(mBtnDesc.onClick,OnClickDesc);

			mListMember = UnityHelper.GetObject (this.transform, "Left/ListMember/List").GetComponent<UIListContent> ();
			mListMember.ItemRenderer = AssetManager.LoadAtModule ("FamilyBanquetItemRenderer", "Family");
			mListMember.DataProvider = new ListCollection ();
			
			mListMessage = UnityHelper.GetObject (this.transform, "Right/ListMessage/List").GetComponent<UIListContent> ();
			mListMessage.ItemRenderer = AssetManager.LoadAtModule ("FamilyBanquetMessageItemRenderer", "Family");
			mListMessage.DataProvider = new ListCollection ();
			// OnFinishMessage runs as the list's onValidate callback so the scroll can be set once
			// the message rows are in place.
			mListMessage.onValidate = OnFinishMessage;

			mSprTimeBack = UnityHelper.GetSprite (this.transform, "Middle/TimeBack");

			// Sent last, after the observer and every widget are set up, because the reply is
			// handled by OnSetData, which writes to all of them.
			mModel.RequestOpenBanquet ();
		}

		private void OnFinishMessage ()
		{
			if (mData != null)
			{
				// The list only scrolls when there are more than three messages.
				if (mData.Info.Sign_array != null && mData.Info.Sign_array.Length > 3)
				{
					int length = mData.Info.Sign_array.Length - 3;
					// Each message beyond three moves the panel 120 units past a base of 135. For
					// example, 5 messages give length 2 and pos 135 + 240 = 375.
					float pos = 135 + 120 * length;
					SpringPanel.Begin (mListMessage.transform.parent.GetComponent<UIScrollView> ().panel.cachedGameObject, new Vector3(0, pos), 10);
				}
			}
		}
		
		/// <summary>
		/// 点击开启
		/// </summary>
		private void OnClickOpen()
		{
			AudioManager.PlayButtonSound();

			// With the flag on, the gold check waits until GoldAlert reports args == 1. Otherwise
			// it runs at once. Both paths request the banquet only when the user has at least 800
			// gold. If not, they offer a pay dialog whose confirm hides the current module and
			// shows "Pay".
			if (SettingConfig.isGoldFamilyParty)
			{
				GoldAlert.Show(SettingConfig.isGoldFamilyParty, XmlModel.GetLanguage("family_banquetOpenCost"), XmlModel.GetLanguage("family_hint"), 3, null,(args) =>
				               {
					if(args == 1)
					{
						if(GlobalModel.GetUser().gold >= 800)
						{
							mModel.RequestGiveBanquet();
						}
						else
						{
							Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (Detail) =>
							{
								if (Detail == 1)
								{
									ModuleManager.Hide();
									ModuleManager.Show("Pay",false);
								}
							}, "com_confirm", "com_cancel");
							alert.LabelYes = XmlModel.GetLanguage("under_pay");
						}
					}
				});
			}
			else
			{
				if(GlobalModel.GetUser().gold >= 800)
				{
					mModel.RequestGiveBanquet();
				}
				else
				{
					Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (Detail) =>
					                         {
						if (Detail == 1)
						{
							ModuleManager.Hide();
							ModuleManager.Show("Pay",false);
						}
					}, "com_confirm", "com_cancel");
					alert.LabelYes = XmlModel.GetLanguage("under_pay");
				}
			}
		}
		
		private void Buy (int args)
		{
			if (args == 1)
			{
				mModel.RequestGiveBanquet();
			}
		}
		
		private void OnClickDesc()
		{
			LabelScrollPopup.Show (XmlModel.GetLanguage ("family_banquetDesc"), "", null, true);
		}
		
		/// <summary>
		/// 点击领取奖励
		/// </summary>
		private void OnClickHave()
		{
			AudioManager.PlayButtonSound ();
			mModel.RequestGetBanquet ();
		}

		protected void OnSetData (object data)
		{
			if(data != null)
			{
				mData = data as FamilyBanquetValue;

				// Removing the earlier handler first keeps repeated notifications from stacking
				// countdown timers.
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer); 
				time = 0;

				bool isHave = false;
				
				//List
				mListMember.DataProvider.Clear();
				// Both lists are cleared and rebuilt from scratch on every notification.
				mListMessage.DataProvider.Clear();
				
				if (mData.RankInfo != null && mData.RankInfo.Length > 0)
				{
					for (int i = 0; i < mData.RankInfo.Length; i++) 
					{
						mListMember.DataProvider.Add(mData.RankInfo[i]);
					}
				}
				
				if (mData.Info.Sign_array != null && mData.Info.Sign_array.Length > 0)
				{
					for (int i = 0; i < mData.Info.Sign_array.Length; i++) {
						mListMessage.DataProvider.Add(mData.Info.Sign_array[i]);
						
						// The message whose User_id equals Activate_id names the opener. A message
						// from the current user means the reward has already been claimed.
						if (mData.Info.Sign_array[i].User_id == mData.Info.Activate_id)
						{
							// The label is rebuilt from its base text, then the opener's name is
							// appended once.
							mLblOpenBy1.text = XmlModel.GetLanguage ("family_banquetOpenBy") + "[fdf5b8]" + mData.Info.Sign_array[i].Nickname;
							mLblOpenBy1.text += "[-]";
						}

						if (mData.Info.Sign_array[i].User_id == GlobalModel.GetUser().id)
						{
							isHave = true;
						}
					}
				}

				mListMember.InvalidAnimateNow(1);

				//Info
				if (mData.Info.Status == 1)		//开启
				{
					mLblOpenBy1.gameObject.SetActive(true);
					mLblLeft.gameObject.SetActive(true);

					mBtnOpen.gameObject.SetActive(false);
					mBtnHave.gameObject.SetActive(true);

					mSprTimeBack.gameObject.SetActive(true);

					// An existing claim disables the claim button and switches its text.
					if (isHave)
					{
						mLblHave.text =  XmlModel.GetLanguage ("family_banquetHad");
						mBtnHave.isEnabled = false;
					}
					else
					{
						mLblHave.text =  XmlModel.GetLanguage ("family_banquetHave");
						mBtnHave.isEnabled = true;
					}
					if (mData.Info.Sign_array != null && mData.Info.Sign_array.Length > 0)
					{
						// Remaining claims are 31 minus the sign count, so 10 signs show 21. With
						// no signs, the label keeps its previous text.
						mLblLeft.text = string.Format (XmlModel.GetLanguage ("family_banquetLeftTimes"), 31 - mData.Info.Sign_array.Length);
					}

					// Four hours (14400) plus Ctime minus the current ticks. For example, Ctime
					// 1000 and ticks 4600 give 14400 - 3600 = 10800. A result of zero or less
					// shows the end text on the first tick.
					time = ((4 * 60 * 60) - (int)TimeHelper.ticks + mData.Info.Ctime);
					mLblTime.text = TimeHelper.GetString (time);
					UpdateManager.GetInstance().AddTimerHandler(UpdateTimer,1,-1);   
				}
				else							//未开启
				{
					mLblOpenBy1.gameObject.SetActive(false);
					mLblLeft.gameObject.SetActive(false);

					mBtnOpen.gameObject.SetActive(true);
					mBtnHave.gameObject.SetActive(false);

					mSprTimeBack.gameObject.SetActive(false);
				}

				if (mData.Info.Sign_array != null)
				{
					// The claim flag appears only while the banquet is open, the user has not
					// signed, and fewer than 31 have signed. A null sign list always clears it.
					if (mData.Info.Status == 1 && !isHave && mData.Info.Sign_array.Length < 31)
					{
						CityController.AddFlag(mBtnHave.transform, 65, 25, "flag", 0);
					}
					else
					{
						CityController.RemoveFlag(mBtnHave.transform);
					}
				}
				else
				{
					CityController.RemoveFlag(mBtnHave.transform);
				}
			}
		}

		private void UpdateTimer ()
		{
			if (time > 0)
			{
				time--;
				mLblTime.text = TimeHelper.GetString (time);
			}
			else
			{
				// Pins the count at zero if it started negative, so the end text stays.
				time = 0;
				mLblTime.text = XmlModel.GetLanguage ("family_banquetTimeEnd");
			}
		}
		
		
		protected override void OnDestroy()
		{		
			// mModel is still null if the object is destroyed before Start has run.
			if (mModel != null)
			{
				mModel.RemoveObserver("openBanquet",OnSetData);
			}

			UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer); 
		}
	}
}
