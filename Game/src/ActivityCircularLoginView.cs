/// <summary>
/// Runs a looping daily-login reward tab. Start subscribes to two model notifications, wires the
/// day list, the award list and the claim button, and requests data with the number 54. OnSetData
/// rebuilds the day rows, picks the selected day and tells the model whether any day is claimable.
/// ChangeDay then sets the button and award list from nowData. A day click goes through
/// OnChangeDay, and the claim button sends nowDay with 54. OnShowAward then marks that day claimed
/// and shows the reward. nowDay and nowData hold the selection these methods share.
/// </summary>
public class ActivityCircularLoginView : TabView
{
	protected ActivityModel mModel;

	private UIListContent mListDay;

	private UIListContent mListAward;

	private UIButton mBtnGet;

	private UILabel mLblGet;

	private UILabel mLblTitle;

	private UILabel mLblDay;

	private DaySevenListData nowData;

	/// <summary>
	/// -1 means no day is chosen yet. OnSetData sets the default day only while it holds -1, and
	/// OnDestroy puts it back.
	/// </summary>
	private int nowDay = -1;

	/// <summary>
	/// Set once ShowTomorrowReward shows its popup, so that popup appears at most once per
	/// instance.
	/// </summary>
	private bool mIsShowTomorrow;

	/// <summary>
	/// Earliest day with flag 0, from FindLastNoArrive. It is int.MaxValue when no day has flag 0.
	/// </summary>
	private int TOMORROW;

	private DaySevenListValue[] mAllData;

	protected override void Start()
	{
		base.Start();
		this.mModel = ModelManager.GetModel<ActivityModel>();
		this.mModel.AddObserver("OPEN_CIRCULAR_LOGIN_SUCCEED", new NotificationObserver(this.OnSetData));
		this.mModel.AddObserver("GET_CIRCULAR_LOGIN_SUCCEED", new NotificationObserver(this.OnShowAward));
		this.mListDay = UnityHelper.Get<UIListContent>(base.transform, "Top/ListDay/List");
		this.mListDay.ItemRenderer = AssetManager.LoadAtModule("item/ActivitySevenItemRenderer", "Activity");
		this.mListDay.DataProvider = new ListCollection();
		this.mListDay.eventHandler = new TypeEventHandler(this.OnChangeDay);
		this.mListAward = UnityHelper.Get<UIListContent>(base.transform, "Bottom/ListAward/List");
		this.mListAward.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
		this.mListAward.DataProvider = new ListCollection();
		this.mListAward.eventHandler = new TypeEventHandler(this.OnShowItem);
		this.mBtnGet = UnityHelper.GetButton(base.transform, "Bottom/Btn_get");
		EventDelegate.Add(this.mBtnGet.onClick, delegate
		{
			this.OnClickGet();
		});
		this.mLblGet = UnityHelper.GetLabel(base.transform, "Bottom/Btn_get/Label");
		this.mLblTitle = UnityHelper.GetLabel(base.transform, "Top/Title/Label");
		this.mLblDay = UnityHelper.GetLabel(base.transform, "Top/Day/Label");
		this.mLblGet.text = XmlModel.GetLanguage("activity_canget");
		this.mLblTitle.text = XmlModel.GetLanguage("activity_xunhuanjiangli");
		this.mModel.RequestOpenSeven(54);
	}

	private void OnSetData(object data)
	{
		bool hasClaimable = false;
		ResultDaySevenListValue resultDaySevenListValue = data as ResultDaySevenListValue;
		this.mAllData = resultDaySevenListValue.listValue;
		int num = 0;
		// nowDay is -1 until a load with days, so later refreshes keep the player's selected
		// day instead of jumping.
		if (this.nowDay == -1 && resultDaySevenListValue.listValue != null)
		{
			this.nowDay = this.FindLastAward(resultDaySevenListValue.listValue);
			this.TOMORROW = this.FindLastNoArrive(resultDaySevenListValue.listValue);
		}
		if (resultDaySevenListValue.listValue != null && resultDaySevenListValue.listValue.Length > 0)
		{
			this.mListDay.DataProvider.Clear();
			for (int i = 0; i < resultDaySevenListValue.listValue.Length; i++)
			{
				DaySevenListData daySevenListData = new DaySevenListData();
				daySevenListData.value = resultDaySevenListValue.listValue[i];
				// nowData stays null if no entry matches nowDay; ChangeDay then disables the button.
				if (resultDaySevenListValue.listValue[i].day == this.nowDay)
				{
					daySevenListData.isSelected = true;
					this.nowData = daySevenListData;
				}
				else
				{
					daySevenListData.isSelected = false;
				}
				// Flags 1 and 2 both count toward the day label; only flag 1 marks the tab as
				// claimable.
				if (resultDaySevenListValue.listValue[i].flag != 0)
				{
					num++;
				}
				// Rewritten on each pass, so the text left after the loop holds the full count.
				// For example, flags 2, 1, 0 give 2.
				this.mLblDay.text = string.Format(XmlModel.GetLanguage("activity_seven_day"), num);
				this.mListDay.DataProvider.Add(daySevenListData);
				if (resultDaySevenListValue.listValue[i].flag == 1)
				{
					hasClaimable = true;
				}
			}
		}
		// Sent with false when the list is null or empty, so the claimable state is refreshed on
		// every load.
		this.mModel.NotifyAnObserver("RESET_CIRCULAR_LOGIN_BUTTON", hasClaimable);
		this.ChangeDay();
		// Runs after ChangeDay so that a requested jump to mModel.OpenDay replaces the selection
		// set above.
		this.OnFinishSetData();
	}

	private void OnShowAward(object data)
	{
		// nowData must already be set. The loop also redraws each day row with the same day so
		// that it shows as claimed.
		this.nowData.value.flag = 2;
		foreach (DaySevenListData daySevenListData in this.mListDay.DataProvider)
		{
			if (daySevenListData.value.day == this.nowData.value.day)
			{
				daySevenListData.value.flag = 2;
				this.mListDay.DataProvider.UpdateItem(daySevenListData);
			}
		}
		// The button is disabled here directly, and its label keeps the claimable text until
		// ChangeDay runs again.
		this.mBtnGet.isEnabled = false;
		RewardPopup.Show(this.nowData.value.award, string.Empty, true, null, false, true);
		TavernHolyWaterController.UpdataCrystalNum(this.nowData.value.award);
	}

	private void ShowTomorrowReward()
	{
		DaySevenListValue daySevenListValue = this.FindTomorrowReward(this.TOMORROW);
		if (!this.mIsShowTomorrow && daySevenListValue != null)
		{
			this.mIsShowTomorrow = true;
			AtySevenRewardPopup.Show(daySevenListValue.award);
		}
	}

	/// <summary>
	/// Linear search of mAllData by day. It returns null when nothing matches, as with a TOMORROW
	/// of int.MaxValue.
	/// </summary>
	private DaySevenListValue FindTomorrowReward(int day)
	{
		DaySevenListValue[] allData = this.mAllData;
		for (int i = 0; i < allData.Length; i++)
		{
			DaySevenListValue daySevenListValue = allData[i];
			if (day == daySevenListValue.day)
			{
				return daySevenListValue;
			}
		}
		return null;
	}

	/// <summary>
	/// Lowest day with flag 0 over the whole list. For example, days 1 to 4 with flags 2, 1, 0, 0
	/// give 3, and an empty list gives int.MaxValue.
	/// </summary>
	private int FindLastNoArrive(DaySevenListValue[] list)
	{
		int minDay = int.MaxValue;
		foreach (DaySevenListValue daySevenListValue in list)
		{
			if (daySevenListValue.flag == 0 && daySevenListValue.day < minDay)
			{
				minDay = daySevenListValue.day;
			}
		}
		return minDay;
	}

	/// <summary>
	/// Scans from the end for the last entry with flag 1. For example, flags 2, 1, 1, 0 on days 1
	/// to 4 give 3. With no such entry, including an empty list, it returns 1.
	/// </summary>
	private int FindLastAward(DaySevenListValue[] list)
	{
		int count = 0;
		for (int i = list.Length - 1; i >= 0; i--)
		{
			if (list[i].flag == 1)
			{
				return list[i].day;
			}
			count++;
		}
		if (count == list.Length)
		{
			return 1;
		}
		return 1;
	}

	private void ChangeDay()
	{
		// flag 0 is not yet reached, 1 claimable, 2 claimed; only 1 enables the button. With no
		// day chosen there is nothing to claim.
		if (this.nowData == null || this.nowData.value.flag == 0)
		{
			this.mBtnGet.isEnabled = false;
			this.mLblGet.text = XmlModel.GetLanguage("activity_canget");
		}
		else if (this.nowData.value.flag == 1)
		{
			this.mBtnGet.isEnabled = true;
			this.mLblGet.text = XmlModel.GetLanguage("activity_canget");
		}
		else if (this.nowData.value.flag == 2)
		{
			this.mBtnGet.isEnabled = false;
			this.mLblGet.text = XmlModel.GetLanguage("activity_get");
		}
		// With no selection or no awards, the award list keeps its previous contents.
		if (this.nowData != null && this.nowData.value.award.Length > 0)
		{
			this.mListAward.DataProvider.Clear();
			for (int i = 0; i < this.nowData.value.award.Length; i++)
			{
				this.mListAward.DataProvider.Add(this.nowData.value.award[i]);
			}
		}
	}

	/// <summary>
	/// Clears every row's selection. If the model asks for a jump, the first row whose day equals
	/// OpenDay is selected through OnChangeDay, the request is cleared and OpenDay is set back to
	/// 1.
	/// </summary>
	private void OnFinishSetData()
	{
		foreach (DaySevenListData daySevenListData in this.mListDay.DataProvider)
		{
			daySevenListData.isSelected = false;
			this.mListDay.DataProvider.UpdateItem(daySevenListData);
			if (daySevenListData.value.day == this.mModel.OpenDay && this.mModel.IsNeedJumpDay)
			{
				this.mModel.IsNeedJumpDay = false;
				daySevenListData.isSelected = true;
				this.OnChangeDay("Select", daySevenListData);
				this.mModel.OpenDay = 1;
				break;
			}
		}
	}

	private void OnChangeDay(string type, object data)
	{
		AudioManager.PlayButtonSound();
		// The old row is deselected and redrawn before the new one, so only one row shows as
		// selected.
		DaySevenListData daySevenListData = data as DaySevenListData;
		if (this.nowData != null)
		{
			this.nowData.isSelected = false;
			this.mListDay.DataProvider.UpdateItem(this.nowData);
		}
		daySevenListData.isSelected = true;
		this.mListDay.DataProvider.UpdateItem(daySevenListData);
		this.nowData = daySevenListData;
		this.nowDay = this.nowData.value.day;
		this.ChangeDay();
	}

	private void OnShowItem(string type, object data)
	{
		AudioManager.PlayButtonSound();
		CommonRewardValue commonRewardValue = data as CommonRewardValue;
		ItemDescPopup.Show(commonRewardValue, null, 1);
	}

	private void OnClickGet()
	{
		AudioManager.PlayButtonSound();
		this.mModel.RequestGetSevenAward(this.nowDay, 54);
	}

	protected override void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("OPEN_CIRCULAR_LOGIN_SUCCEED", new NotificationObserver(this.OnSetData));
			this.mModel.RemoveObserver("GET_CIRCULAR_LOGIN_SUCCEED", new NotificationObserver(this.OnShowAward));
		}
		this.nowDay = -1;
	}
}
