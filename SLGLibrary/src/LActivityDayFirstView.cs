/*
 * Daily first-payment activity page, wired like the cumulative views. Start requests the view, and
 * each award becomes a row tagged activityNum 1 with the reply's gold. A click sends the award's
 * gold value. The GetDayFirst reply sets the clicked row's has to 2, redraws it and shows its
 * reward.
 */
namespace SLGLibrary
{
	internal class LActivityDayFirstView : LActivityCommonView
	{
		private PayAccActivityListData mCurGetValue;

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}
		
		protected override void Start ()
		{
			base.Start ();
			mList.ItemRenderer = LoadItem ("ActivityCommonItemRenderer");
			
			mModel.AddObserver ("OpenDayFirst", OpenDayFirstCallBack);
			mModel.AddObserver ("GetDayFirst", GetDayFirstCallBack);
			mModel.RequstOpenDayFirst ();
		}
		
		protected override void OnDestroy ()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver ("OpenDayFirst", OpenDayFirstCallBack);
				mModel.RemoveObserver ("GetDayFirst", GetDayFirstCallBack);
			}
			base.OnDestroy ();
		}
		
		private void OpenDayFirstCallBack (object data)
		{
			mListCollection = new ListCollection ();
			PayAccActivityListValue value = data as PayAccActivityListValue;
			
			// Without an award array no rows are built, and the list's data provider is left as it
			// was.
			if (value.award != null)
			{
				for (int i = 0; i < value.award.Length; i++)
				{
					PayAccActivityListData listData = new PayAccActivityListData ();
					listData.value = value.award [i];
					listData.activityNum = 1;
					listData.gold = value.gold;
					mListCollection.Add (listData);
				}
				mList.DataProvider = mListCollection;
			}
			
			mLbTips.text = value.time_str;
		}
		
		protected override void OnClickButton (string type, object data)
		{
			PayAccActivityListData value = data as PayAccActivityListData;
			mModel.GetDayFirstAward (value.value.gold);
			// Kept for GetDayFirstCallBack, which needs the clicked row in order to update it.
			mCurGetValue = value;
		}
		
		private void GetDayFirstCallBack (object data)
		{
			// A reply that arrives before any row has been clicked changes nothing.
			if (mCurGetValue != null)
			{
				mCurGetValue.value.has = 2;
				mListCollection.UpdateItem (mCurGetValue);

				RewardPopup.Show (mCurGetValue.value.reward, XmlModel.GetLanguage ("com_getreward"));
				TavernHolyWaterController.UpdataCrystalNum (mCurGetValue.value.reward);
			}
		}
	}
}
