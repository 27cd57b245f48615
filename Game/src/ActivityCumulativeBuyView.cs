/// <summary>
/// Shows a cumulative reward tab built on ActivityCommonView. Start requests the data, and the open
/// callback turns each award into a PayAccActivityListData that carries the total gold. A row click
/// requests the reward for that row's gold tier and keeps the row. The claim callback marks the row
/// claimed, redraws it and shows the reward.
/// </summary>
public class ActivityCumulativeBuyView : ActivityCommonView
{
	private PayAccActivityListData mCurGetValue;

	protected override void Start()
	{
		base.Start();
		this.mList.ItemRenderer = base.LoadItem("ActivityCommonItemRenderer");
		this.mModel.AddObserver("GetCumulativeCostAwardCallBack", new NotificationObserver(this.OpenAccPayCallBack));
		this.mModel.AddObserver("GetCumulativeCostAward", new NotificationObserver(this.GetAwardCallBack));
		this.mModel.RequestOpenPayAccView();
	}

	protected override void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("GetCumulativeCostAwardCallBack", new NotificationObserver(this.OpenAccPayCallBack));
			this.mModel.RemoveObserver("GetCumulativeCostAward", new NotificationObserver(this.GetAwardCallBack));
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
				// The shared renderer gets activityNum 2 here, while the pay and day-first tabs
				// build the same data with 1.
				payAccActivityListData.activityNum = 2;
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
		// The request goes out before the row is stored; the stored row is read only when the
		// claim notification arrives.
		this.mModel.RequstGetHasAcc(payAccActivityListData.value.gold);
		this.mCurGetValue = payAccActivityListData;
	}

	private void GetAwardCallBack(object data)
	{
		if (this.mCurGetValue != null)
		{
			this.mCurGetValue.value.has = 2;
			// Redraws through mListCollection, which the open callback set as the list's
			// DataProvider when awards were present.
			this.mListCollection.UpdateItem(this.mCurGetValue);
			RewardPopup.Show(this.mCurGetValue.value.reward, XmlModel.GetLanguage("com_getreward"), true, null, false, true);
			TavernHolyWaterController.UpdataCrystalNum(this.mCurGetValue.value.reward);
		}
	}
}
