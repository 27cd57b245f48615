/// <summary>
/// Shows a continuous-pay reward tab. Start sets the common renderer, subscribes to the open and
/// claim notifications and requests the activity data. The open callback wraps each award entry,
/// together with the daynum all rows share, into a new list and shows time_str as the tip. A row
/// click keeps the row and asks for its award. The claim callback sets that row's has to 2, redraws
/// it and shows the reward popup.
/// </summary>
public class ActivityContinuePayView : ActivityCommonView
{
	private ContinuePayRewardListData mCurGetValue;

	protected override void Start()
	{
		base.Start();
		this.mList.ItemRenderer = base.LoadItem("ActivityCommonItemRenderer");
		this.mModel.AddObserver("ContinuePay", new NotificationObserver(this.OpenContinuePayCallBack));
		this.mModel.AddObserver("GetContinuePayReward", new NotificationObserver(this.GetAwardCallBack));
		this.mModel.RequstOpenContinuePay();
	}

	protected override void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("ContinuePay", new NotificationObserver(this.OpenContinuePayCallBack));
			this.mModel.RemoveObserver("GetContinuePayReward", new NotificationObserver(this.GetAwardCallBack));
		}
	}

	private void OpenContinuePayCallBack(object data)
	{
		this.mListCollection = new ListCollection();
		ContinuePayListValue continuePayListValue = data as ContinuePayListValue;
		// With no awards the list keeps its previous provider, but the tip is still updated below.
		if (continuePayListValue.award != null)
		{
			for (int i = 0; i < continuePayListValue.award.Length; i++)
			{
				ContinuePayRewardListData continuePayRewardListData = new ContinuePayRewardListData();
				continuePayRewardListData.value = continuePayListValue.award[i];
				continuePayRewardListData.day = continuePayListValue.daynum;
				this.mListCollection.Add(continuePayRewardListData);
			}
			this.mList.DataProvider = this.mListCollection;
		}
		this.mLbTips.text = continuePayListValue.time_str;
	}

	protected override void OnClickButton(string type, object data)
	{
		ContinuePayRewardListData continuePayRewardListData = data as ContinuePayRewardListData;
		this.mCurGetValue = continuePayRewardListData;
		// The request names the row's own day requirement, not the daynum every row shares.
		this.mModel.GetContinuePayAward(continuePayRewardListData.value.day);
	}

	private void GetAwardCallBack(object data)
	{
		// Does nothing if no row was clicked before the notification arrived.
		if (this.mCurGetValue != null)
		{
			this.mCurGetValue.value.has = 2;
			this.mList.DataProvider.UpdateItem(this.mCurGetValue);
			RewardPopup.Show(this.mCurGetValue.value.reward, XmlModel.GetLanguage("com_getreward"), true, null, false, true);
			TavernHolyWaterController.UpdataCrystalNum(this.mCurGetValue.value.reward);
		}
	}
}
