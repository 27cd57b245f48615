/// <summary>
/// Shows a daily first-pay reward tab in the same shape as the cumulative tabs. Start requests the
/// data, and the open callback builds PayAccActivityListData rows with activityNum 1 and the total
/// gold, then sets the tip from time_str. A row click sends that row's gold value to
/// GetDayFirstAward and keeps the row, and GetDayFirst marks it claimed and shows the reward.
/// </summary>
public class ActivityDayFirstView : ActivityCommonView
{
	private PayAccActivityListData mCurGetValue;

	protected override void Start()
	{
		base.Start();
		this.mList.ItemRenderer = base.LoadItem("ActivityCommonItemRenderer");
		this.mModel.AddObserver("OpenDayFirst", new NotificationObserver(this.OpenDayFirstCallBack));
		this.mModel.AddObserver("GetDayFirst", new NotificationObserver(this.GetDayFirstCallBack));
		this.mModel.RequstOpenDayFirst();
	}

	protected override void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("OpenDayFirst", new NotificationObserver(this.OpenDayFirstCallBack));
			this.mModel.RemoveObserver("GetDayFirst", new NotificationObserver(this.GetDayFirstCallBack));
		}
	}

	private void OpenDayFirstCallBack(object data)
	{
		this.mListCollection = new ListCollection();
		PayAccActivityListValue payAccActivityListValue = data as PayAccActivityListValue;
		// A null award array leaves the list provider unchanged; only the tip text is replaced.
		if (payAccActivityListValue.award != null)
		{
			for (int i = 0; i < payAccActivityListValue.award.Length; i++)
			{
				PayAccActivityListData payAccActivityListData = new PayAccActivityListData();
				payAccActivityListData.value = payAccActivityListValue.award[i];
				payAccActivityListData.activityNum = 1;
				payAccActivityListData.gold = payAccActivityListValue.gold;
				this.mListCollection.Add(payAccActivityListData);
			}
			this.mList.DataProvider = this.mListCollection;
		}
		this.mLbTips.text = payAccActivityListValue.time_str;
	}

	protected override void OnClickButton(string type, object data)
	{
		PayAccActivityListData payAccActivityListData = data as PayAccActivityListData;
		this.mModel.GetDayFirstAward(payAccActivityListData.value.gold);
		this.mCurGetValue = payAccActivityListData;
	}

	private void GetDayFirstCallBack(object data)
	{
		// A notification before any row click is ignored, since there is no stored row to update.
		if (this.mCurGetValue != null)
		{
			this.mCurGetValue.value.has = 2;
			this.mListCollection.UpdateItem(this.mCurGetValue);
			RewardPopup.Show(this.mCurGetValue.value.reward, XmlModel.GetLanguage("com_getreward"), true, null, false, true);
			TavernHolyWaterController.UpdataCrystalNum(this.mCurGetValue.value.reward);
		}
	}
}
