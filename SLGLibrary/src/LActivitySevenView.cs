/*
 * Runs the seven-day sign-in reward panel, with a day list on top, the selected day's awards below
 * and a claim button. Start wires both lists and the button, subscribes to the open and claim
 * notifications and requests the day list. Each open reply rebuilds the day rows, keeps the
 * selected day across refreshes and counts the days whose flag is not 0. It then redraws the award
 * list and the button for the selected day. A claim reply shows the selected day's awards and,
 * once per view, a preview popup for the earliest day still at flag 0.
 */
using System.Collections.Generic;

namespace SLGLibrary
{
	class LActivitySevenView : LActivityCommonView
	{
		/// <summary>
		/// -1 means no day has been chosen yet. The first open reply picks a day, and OnDestroy
		/// resets this to -1.
		/// </summary>
		private int nowDay = -1;
		private UIListContent mListDay;
		private UIListContent mListAward;
		private UIButton mBtnGet;
		private UILabel mLblGet;
		private UILabel mLblTitle;
		private UILabel mLblDay;
		private DaySevenListData nowData;
		private bool mIsShowTomorrow;
		/// <summary>
		/// Day shown in the preview popup. It is computed once, on the first open reply.
		/// </summary>
		private int TOMORROW = 0;
		private DaySevenListValue[] mAllData;
		
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			mModel =    ModelManager.GetModel<ActivityModel>();
			mModel.AddObserver("OpenSeven", OnSetData);
			mModel.AddObserver("GetSeven", OnShowAward);
			mListDay = UnityHelper.Get<UIListContent>(transform, "Top/ListDay/List");
			mListDay.ItemRenderer = AssetManager.LoadAtModule("item/ActivitySevenItemRenderer","Activity");
			mListDay.DataProvider = new ListCollection();
			mListDay.eventHandler = OnChangeDay;
			mListAward = UnityHelper.Get<UIListContent>(transform, "Bottom/ListAward/List");
			mListAward.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
            mListAward.DataProvider = new ListCollection();
            mListAward.eventHandler = OnShowItem;
            mBtnGet = UnityHelper.GetButton(transform, "Bottom/Btn_get");
            EventDelegate.Add(mBtnGet.onClick, OnClickGet);
			mLblGet = UnityHelper.GetLabel(transform, "Bottom/Btn_get/Label");
			mLblTitle = UnityHelper.GetLabel(transform, "Top/Title/Label");
			mLblDay = UnityHelper.GetLabel(transform, "Top/Day/Label");

			mLblGet.text = XmlModel.GetLanguage("activity_canget");
			mLblTitle.text = XmlModel.GetLanguage("activity_seven_title");

			mModel.RequestOpenSeven();
		}

		protected override void OnDestroy()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver("OpenSeven", OnSetData);
				mModel.RemoveObserver("GetSeven", OnShowAward);
			}
			nowDay = -1;
			base.OnDestroy();
		}

		private void OnSetData(object data)
		{
			ResultDaySevenListValue a = data as ResultDaySevenListValue;
			mAllData = a.listValue;
			int now = 0; 
			// Only the first reply picks the default day, so a later refresh keeps the player's
			// selection.
			if(nowDay == -1)
			{
				nowDay = FindLastAward(a.listValue);
				TOMORROW = FindLastNoArrive(a.listValue);
			}			
			if (a.listValue != null && a.listValue.Length > 0)
			{
				mListDay.DataProvider.Clear();
				for (int i = 0; i < a.listValue.Length; i++)
				{
					DaySevenListData temp = new DaySevenListData();
					temp.value = a.listValue[i];
					if (a.listValue[i].day == nowDay)
					{
						temp.isSelected = true;
						nowData = temp;
					}
					else
					{
						temp.isSelected = false;
					}
					// now counts the days whose flag is not 0. The label is rewritten on each pass
					// and ends with the full count, so flags 2,2,1,0,0,0,0 give 3.
					if (a.listValue[i].flag != 0 )
					{
						now ++ ;
					}
					mLblDay.text = string.Format(XmlModel.GetLanguage("activity_seven_day"), now);
					mListDay.DataProvider.Add(temp);
				}
			}
			ChangeDay();
		}

		private void OnShowAward(object data)
		{
			RewardPopup.Show(nowData.value.award, "", true,ShowTomorrowReward);
			TavernHolyWaterController.UpdataCrystalNum(nowData.value.award);
		}
		
		private void ShowTomorrowReward()
		{
			DaySevenListValue temp = FindTomorrowReward(TOMORROW);
			// mIsShowTomorrow limits the preview to one showing per view. No popup appears when no
			// day matches, including when every flag is non-zero and TOMORROW is int.MaxValue.
			if(mIsShowTomorrow == false && temp != null)
			{
				mIsShowTomorrow = true;
				AtySevenRewardPopup.Show(temp.award);				
			}
		}
		private DaySevenListValue FindTomorrowReward(int day)
		{
			foreach(DaySevenListValue temp in mAllData)
			{
				if(day == temp.day)
				{
					return temp;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the smallest day with flag 0, or int.MaxValue if there is none.
		/// </summary>
		private int FindLastNoArrive(DaySevenListValue[] list )
		{
			int day = int.MaxValue;
			foreach(DaySevenListValue temp in list)
			{
				if(temp.flag == 0 && temp.day < day)
				{
					day = temp.day;
				}
			}
			return day;
		}

		private int FindLastAward(DaySevenListValue[] list )
		{
			int i = 0;
			// Scans from the last entry, so the latest day with flag 1 wins. With no such day the
			// result is day 1.
			for(int j = list.Length -1;j>= 0;j--)
			{
				DaySevenListValue temp = list[j];
				if(temp.flag == 1)
				{
					return temp.day;
				}
				i++;
			}

			if(i == list.Length)
			{
				return 1;
			}
			return 1 ;
		}

		private void ChangeDay()
		{
			if (nowData == null)
			{
				return;
			}
			// Flag 0 disables the button, 1 enables it, and 2 disables it and switches the label
			// to the activity_get text.
			if(nowData.value.flag == 0)
			{
				mBtnGet.isEnabled = false;
				mLblGet.text = XmlModel.GetLanguage("activity_canget");
			}
			else if(nowData.value.flag == 1)
			{
				mBtnGet.isEnabled = true;
				mLblGet.text = XmlModel.GetLanguage("activity_canget");
			}
			else if(nowData.value.flag == 2)
			{
				mBtnGet.isEnabled = false;
				mLblGet.text = XmlModel.GetLanguage("activity_get");
			}
			// The award list is only replaced when the day has awards, so a day with no awards
			// keeps the previous day's items.
			if (nowData != null&&nowData.value.award.Length != 0)
			{
				mListAward.DataProvider.Clear();
				for (int i = 0; i < nowData.value.award.Length; i++)
				{
					mListAward.DataProvider.Add(nowData.value.award[i]);
				}
			}
		}

		private void OnChangeDay(string type, object data)
		{
			AudioManager.PlayButtonSound();
			DaySevenListData temp = data as DaySevenListData;
			// The old selection is cleared and redrawn before the new one is marked, so only one
			// row shows as selected.
			nowData.isSelected = false;
			mListDay.DataProvider.UpdateItem(nowData);
			temp.isSelected = true;
			mListDay.DataProvider.UpdateItem(temp);
			nowData = temp;
			nowDay = nowData.value.day;
			ChangeDay();
		}

		private void OnShowItem(string type, object data)
		{
			AudioManager.PlayButtonSound();
			CommonRewardValue temp = data as CommonRewardValue;
			ItemDescPopup.Show(temp, null, 1);			
		}

		private void OnClickGet()
		{
			AudioManager.PlayButtonSound();
			mModel.RequestGetSevenAward(nowDay);
		}
	}
}
