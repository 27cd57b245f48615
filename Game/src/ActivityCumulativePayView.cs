/// <summary>
/// Shows a cumulative pay reward tab. The open callback turns each award into a
/// PayAccActivityListData with activityNum 1 and the total gold and shows time_str as the tip. A
/// row click requests the reward for that row's gold value and keeps the row. The claim callback
/// sets the row's has to 2, redraws it and shows the reward popup.
/// </summary>
public class ActivityCumulativePayView : ActivityCommonView
{
	private PayAccActivityListData mCurGetValue;

	protected override void Start()
	{
		base.Start();
		this.mList.ItemRenderer = base.LoadItem("ActivityCommonItemRenderer");
		this.mModel.AddObserver("CumulativePayCallBack", new NotificationObserver(this.OpenAccPayCallBack));
		this.mModel.AddObserver("GetCumulativePayAwardCallBack", new NotificationObserver(this.GetAwardCallBack));
		this.mModel.OpenAccPayRewardView();
	}

	protected override void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("CumulativePayCallBack", new NotificationObserver(this.OpenAccPayCallBack));
			this.mModel.RemoveObserver("GetCumulativePayAwardCallBack", new NotificationObserver(this.GetAwardCallBack));
		}
	}

	private void OpenAccPayCallBack(object data)
	{
		this.mListCollection = new ListCollection();
		PayAccActivityListValue payAccActivityListValue = data as PayAccActivityListValue;
		if (payAccActivityListValue.award != null)
		{
			for (int i = 0; i < payAccActivityListValue.award.Length; i++)
			{
				PayAccActivityListData payAccActivityListData = new PayAccActivityListData();
				payAccActivityListData.value = payAccActivityListValue.award[i];
				// The same value, 1, as the day-first tab; the cumulative buy tab uses 2 for the
				// same renderer.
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
		// The row's gold value is the key sent to the model; the row itself is kept only for the
		// claim callback.
		this.mModel.RequestAccPayReward(payAccActivityListData.value.gold);
		this.mCurGetValue = payAccActivityListData;
	}

	private void GetAwardCallBack(object data)
	{
		if (this.mCurGetValue != null)
		{
			// has 2 is the claimed state that the redraw below shows for this row.
			this.mCurGetValue.value.has = 2;
			this.mListCollection.UpdateItem(this.mCurGetValue);
			RewardPopup.Show(this.mCurGetValue.value.reward, XmlModel.GetLanguage("com_getreward"), true, null, false, true);
			TavernHolyWaterController.UpdataCrystalNum(this.mCurGetValue.value.reward);
		}
	}
}
