/*
 * Runs the family circle popup: five member slots, a call-for-help button, a join/summon button, a
 * reward box and an award preview panel. The initial state comes from the owning
 * FamilyCirclePopup's mData through CommitData. Later updates arrive as "circleCall" notifications
 * from FamilyModel, handled by OnCall. Both paths fill the five slots, set isCircle when the
 * current user is among the signers, and update the button label and the reminder flag. When a
 * notification shows all five slots filled, an animation plays, and its finish callback shows the
 * award and requests the circle opening. Observers added in Start are removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SLGLibrary
{
	internal class LFamilyCirclePopup : LSharpBehaviour
	{
		private FamilyCirclePopup mMain;
		
		private FamilyModel mModel;
		
		private ChatModel mChatModel;
		
		private UILabel mLblTitle;
		
		private UILabel mLblDesc;
		
		private UILabel mLblCall;
		
		private UILabel mLblCircle;
		
		private UILabel mLblTodayHave;
		
		private UIButton mBtnCall;
		
		private UIButton mBtnCircle;
		
		private UIButton mBtnHelp;
		
		private UIButton mBtnClose;
		
		private UIAnimation mAnimation;
		
		private UISprite mTexBox;
		
		/// <summary>
		/// True when the current user's id appears in the circle's Sign_array. It selects both the
		/// button label and the gold-checked branch of OnClickCircle.
		/// </summary>
		private bool isCircle;
		
		/// <summary>
		/// Exactly five slot renderers, matching the five signers a circle holds. Sign_array
		/// indexes into this list directly.
		/// </summary>
		private List<UIFamilyCircleItemRenderer> mItems;
		
		private GameObject mGoAward;
		
		private UILabel mLblAwardTitle;
		
		private UILabel mLblGold;
		
		private UILabel mLblGx;
		
		private int box;
		
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
			mMain = mScript as FamilyCirclePopup;
		}

		protected override void Start()
		{
			mModel = ModelManager.GetModel<FamilyModel>();
			mModel.AddObserver("circleCall", new NotificationObserver(OnCall));
			mChatModel = ModelManager.GetModel<ChatModel>();
			mChatModel.AddObserver("RecvSucceed", new NotificationObserver(OnChatSuccess));
			mLblTitle = UnityHelper.GetLabel(transform, "Title");
			mLblDesc = UnityHelper.GetLabel(transform, "Desc/ScrollView/Label");
			mLblCall = UnityHelper.GetLabel(transform, "Bottom/Btn_call/Label");
			mLblCircle = UnityHelper.GetLabel(transform, "Bottom/Btn_circle/Label");
			mLblTodayHave = UnityHelper.GetLabel(transform, "Bottom/TodayHaveCircle");
			mLblTitle.text = XmlModel.GetLanguage("family_circleCircle");
			mLblDesc.text = XmlModel.GetLanguage("family_circleDesc").Replace("\\n", "\n");
			mLblCall.text = XmlModel.GetLanguage("family_circleCall");
			mLblTodayHave.text = XmlModel.GetLanguage("family_circleTodayHave");
			mBtnCall = UnityHelper.GetButton(transform, "Bottom/Btn_call");
			mBtnCircle = UnityHelper.GetButton(transform, "Bottom/Btn_circle");
			mBtnHelp = UnityHelper.GetButton(transform, "Btn_help");
			mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
			EventDelegate.Add(mBtnCall.onClick, new EventDelegate.Callback(OnClickCall));
			EventDelegate.Add(mBtnCircle.onClick, new EventDelegate.Callback(OnClickCircle));
			EventDelegate.Add(mBtnHelp.onClick, new EventDelegate.Callback(OnClickHelp));
			EventDelegate.Add(mBtnClose.onClick, new EventDelegate.Callback(Close));
			mAnimation = UnityHelper.GetObject(transform, "Animation").GetComponent<UIAnimation>();
			mAnimation.gameObject.SetActive(false);
			mTexBox = UnityHelper.GetSprite(transform, "Box");
			UIEventListener.Get(mTexBox.gameObject).onClick = OnClickBox;

            mGoAward = UnityHelper.GetObject(transform, "AwardPopup");
			UIEventListener.Get(mGoAward).onClick = OnCloseAward;
			mLblAwardTitle = UnityHelper.GetLabel(transform, "AwardPopup/Title");
			mLblGold = UnityHelper.GetLabel(transform, "AwardPopup/GOLD/Num");
			mLblGx = UnityHelper.GetLabel(transform, "AwardPopup/GX/Num");
			mLblAwardTitle.text = XmlModel.GetLanguage("family_circleAwardTitle");
			// The award preview shows fixed amounts, the same 80000 and 2000 that ResetView passes
			// to FamilyCircleAwardPopup.
			mLblGold.text = "x80000";
			mLblGx.text = "x2000";

			mItems = new List<UIFamilyCircleItemRenderer>();
			for (int i = 1; i < 6; i++)
			{
				mItems.Add(UnityHelper.GetObject(transform, "MemberGroup/FamilyCircleItemRenderer" + i).GetComponent<UIFamilyCircleItemRenderer>());
			}
			base.Start();
		}

		void OnClickBox(GameObject go)
		{
            // Uses server time, not device time. From 12:00 to 15:59 the award panel is given zero
            // values. At other hours it gets the box range from the XmlTemple row for the family
            // temple's level, or zeros when no temple data is loaded.
            System.DateTime currTime = TimeHelper.GetServerTime();
            if (currTime.Hour >= 12 && currTime.Hour < 16)
            {   
                mGoAward.SetActive(true);
                mGoAward.GetComponent<FamilyCircleAwardShowController>().SetData(0,0);
            }
            else
            {
                mGoAward.SetActive(true);
                if(mModel.mTempleValue != null)
                {
                    XmlTemple temple = XmlModel.Get("XmlTemple", mModel.mTempleValue.Temple.Info.Lv) as XmlTemple;
                    mGoAward.GetComponent<FamilyCircleAwardShowController>().SetData(temple.divine_box_less, temple.divine_box_max);
                }
                else
                {
                    mGoAward.GetComponent<FamilyCircleAwardShowController>().SetData(0,0);
                }
            }
		}

		void OnCloseAward(GameObject go)
		{
			mGoAward.SetActive(false);
		}

		void OnChatSuccess(object data)
		{
			ChatValue value = data as ChatValue;
			// Chat successes from any sender reach this handler, so the confirmation toast is
			// shown only for messages whose sender is the current user.
			if (value.playerId == GlobalModel.GetUser().id)
			{
				LabelAlert.Show(XmlModel.GetLanguage("family_circleCallMemberSuccess"),null);
			}
		}
		
		/// <summary>
		/// Posts a chat message that names the user and the number of open slots: 5 minus the
		/// signer count, or 5 when nobody has signed. Example: three signers give 2.
		/// </summary>
		void OnClickCall()
		{
			AudioManager.PlayButtonSound();
			string str = "";
            if (mMain.mData.circle.Sign_array != null && mMain.mData.circle.Sign_array.Length > 0)
            {
                str = string.Format(XmlModel.GetLanguage("family_circleCallMemberToHelp"), GlobalModel.GetUser().nickname, 5 - mMain.mData.circle.Sign_array.Length);
            }

            else
            {
                str = string.Format(XmlModel.GetLanguage("family_circleCallMemberToHelp"), GlobalModel.GetUser().nickname, 5);
            }

			mChatModel.RequestSend(str, 2, "");

		}
		
		void OnClickCircle()
		{
			AudioManager.PlayButtonSound();
			// A user who has already signed is held to a gold check. isGoldCallNPC decides whether
			// a GoldAlert confirmation comes first. In both branches, at least 5 gold sends
			// RequestMakeCircle; otherwise an alert offers to open the "Pay" module and close this
			// popup. A user who has not signed sends the request straight away.
			if (isCircle)
			{
				if (SettingConfig.isGoldCallNPC)
				{
					GoldAlert.Show(SettingConfig.isGoldCallNPC, XmlModel.GetLanguage("family_circleCallMemberCost"), XmlModel.GetLanguage("family_hint"), 3, null, delegate(int args)
					{
						if (args == 1)
						{
							if (GlobalModel.GetUser().gold >= 5)
							{
								mModel.RequestMakeCircle();
							}
							else
							{
								Alert payAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
								{
									if (Detail == 1)
									{
										ModuleManager.Hide();
										ModuleManager.Show("Pay",false);
										Close();
									}
								}, "com_confirm", "com_cancel");
								payAlert.LabelYes = XmlModel.GetLanguage("under_pay");
							}
						}
					});
				}
				else
				{
					if (GlobalModel.GetUser().gold >= 5)
					{
						mModel.RequestMakeCircle();
					}
                    else
                    {
                        Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
                        {
                            if (Detail == 1)
                            {
								
                                ModuleManager.Hide();
                                ModuleManager.Show("Pay",false);
								Close();
                            }
                        }, "com_confirm", "com_cancel");
                        alert.LabelYes = XmlModel.GetLanguage("under_pay");
                    }
				}
			}
			else
			{
				mModel.RequestMakeCircle();
			}

		}
		
		void OnClickHelp()
		{
			AudioManager.PlayButtonSound();
			LabelScrollPopup.Show(XmlModel.GetLanguage("family_circleDesc"), XmlModel.GetLanguage("family_hint"), null, true);
		}
		
		void MakeCircleNpc(int args)
		{
			if (args == 1)
			{
				mModel.RequestMakeCircle();
			}
		}
		
		/// <summary>
		/// Does nothing when mData is null. Otherwise it fills slots 0..n−1 from Sign_array and
		/// gives the remaining 5−n slots blank RankingValue objects, or all five when Sign_array is
		/// null or empty. Example: 3 signers fill slots 0–2 and blank slots 3 and 4.
		/// </summary>
		protected void CommitData()
		{
			if (mMain.mData != null)
			{
				isCircle = false;
				if (mMain.mData.circle.Sign_array != null && mMain.mData.circle.Sign_array.Length > 0)
				{
					for (int i = 0; i < mMain.mData.circle.Sign_array.Length; i++)
					{
						if (mMain.mData.circle.Sign_array[i].UserId == GlobalModel.GetUser().id)
						{
							isCircle = true;
						}
						// A UserId whose text holds '-' is negative. Such entries are overwritten
						// in place with UserId 1 and a fixed avatar id before being shown.
						if (mMain.mData.circle.Sign_array[i].UserId.ToString().IndexOf('-') >= 0)
						{
							mMain.mData.circle.Sign_array[i].UserId = 1;
							mMain.mData.circle.Sign_array[i].AvatarID = 11000035;
							mItems[i].Data = mMain.mData.circle.Sign_array[i];
						}
						else
						{
							mItems[i].Data = mMain.mData.circle.Sign_array[i];
						}
					}
					for (int j = 0; j < 5 - mMain.mData.circle.Sign_array.Length; j++)
					{
						RankingValue rv = new RankingValue();
						mItems[mMain.mData.circle.Sign_array.Length + j].Data = rv;
					}
				}
				else
				{
					for (int k = 0; k < 5; k++)
					{
						RankingValue rv = new RankingValue();
						mItems[k].Data = rv;
					}
				}
				// The "today" label is shown when cold_time falls on the same server calendar day
				// (year, month and day) as now. Its visibility is then read back as state by the
				// flag logic below and by ResetView.
				DateTime date = TimeHelper.GetServerTime(mMain.mData.actionResult.cold_time);
				DateTime date2 = TimeHelper.GetServerTime();
				if (date.Year == date2.Year && date.Month == date2.Month && date.Day == date2.Day)
				{
					mLblTodayHave.gameObject.SetActive(true);
				}
				else
				{
					mLblTodayHave.gameObject.SetActive(false);
				}
				if (isCircle)
				{
					mLblCircle.text = XmlModel.GetLanguage("family_circleCircleNpc");
				}
				else
				{
					mLblCircle.text = XmlModel.GetLanguage("family_circleCircle");
				}
				// The reminder flag appears only when the user has not signed and the "today"
				// label is hidden.
				if (!isCircle && !mLblTodayHave.gameObject.activeSelf)
				{
					CityController.AddFlag(mBtnCircle.transform, 65f, 20f, "flag", 0);
				}
				else
				{
            CityController.RemoveFlag(mBtnCircle.transform);
				}
			}
		}
		
		/// <summary>
		/// Mirrors CommitData for live updates, with two differences. When Sign_array is null or
		/// empty, the slots keep their previous data. A full circle of exactly 5 signers starts
		/// PlayTween. The "today" label is not recomputed here, so the flag decision uses the
		/// visibility CommitData last set.
		/// </summary>
		private void OnCall(object data)
		{
			FamilyCircleValue value = data as FamilyCircleValue;
			this.isCircle = false;
			this.box = value.actionResult.exp;
			if (value.circle.Sign_array != null && value.circle.Sign_array.Length > 0)
			{
				for (int i = 0; i < value.circle.Sign_array.Length; i++)
				{
					if (value.circle.Sign_array[i].UserId == GlobalModel.GetUser().id)
					{
						this.isCircle = true;
					}
					if (value.circle.Sign_array[i].UserId.ToString().IndexOf('-') >= 0)
					{
						value.circle.Sign_array[i].UserId = 1;
						value.circle.Sign_array[i].AvatarID = 11000035;
						mItems[i].Data = value.circle.Sign_array[i];
					}
					else
					{
						mItems[i].Data = value.circle.Sign_array[i];
					}
				}
				for (int j = 0; j < 5 - value.circle.Sign_array.Length; j++)
				{
					RankingValue rv = new RankingValue();
					mItems[value.circle.Sign_array.Length + j].Data = rv;
				}
			}
			if (value.circle.Sign_array != null && value.circle.Sign_array.Length == 5)
			{
				PlayTween();
			}
			if (this.isCircle)
			{
				mLblCircle.text = XmlModel.GetLanguage("family_circleCircleNpc");
			}
			else
			{
				mLblCircle.text = XmlModel.GetLanguage("family_circleCircle");
			}
			if (!this.isCircle && !this.mLblTodayHave.gameObject.activeSelf)
			{
				CityController.AddFlag(this.mBtnCircle.transform, 65f, 20f, "flag", 0);
			}
			else
			{
				CityController.RemoveFlag(this.mBtnCircle.transform);
			}
		}
		
		private void PlayTween()
		{
			this.mAnimation.gameObject.SetActive(true);
			this.mAnimation.Play();
			// The finish callback is ResetView, which ends the animation and shows the reward
			// result.
			this.mAnimation.onFinished = new EventDelegate.Callback(this.ResetView);
			this.mTexBox.spriteName = "box2";
		}
		
		private void ResetView()
		{
			// Shows the award popup when the "today" label is hidden, otherwise a notice. Either
			// way it then requests the circle opening and restores the idle box sprite.
			if (!this.mLblTodayHave.gameObject.activeSelf)
			{
				FamilyCircleAwardPopup.Show(80000, 2000);
			}
			else
			{
				LabelAlert.Show(XmlModel.GetLanguage("family_circleTodayHavePop"),null);
			}
			this.mModel.RequestOpenCircle();
			this.mAnimation.gameObject.SetActive(false);
			this.mTexBox.spriteName = "box1";
		}
		
		private void Close()
		{
			AudioManager.PlayCloseSound();
			FamilyCirclePopup.mInstance = null;
			PopupManager.RemovePopup(gameObject,true);
		}
		
		/// <summary>
		/// Fresh delegates are built here. C# delegates on the same instance and method compare
		/// equal, which lets an equality-based lookup match the observers added in Start.
		/// </summary>
		protected override void OnDestroy()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver("circleCall", new NotificationObserver(OnCall));
			}
			if (mChatModel != null)
			{
				mChatModel.RemoveObserver("RecvSucceed", new NotificationObserver(OnChatSuccess));
			}
		}
	}
}
