/*
 * Daily sign-in activity page. It keeps the base renderer, requests the sign view and lists every
 * day from the reply. It then scrolls the list so that the first row with flag 1 comes into view.
 * A click asks for that day's reward, and the reward reply sets the clicked row's flag to 2,
 * redraws it and shows its award.
 */
namespace SLGLibrary
{
	internal class LActivityDaySignView : LActivityCommonView
	{
		private DaySevenListValue mCurGetValue;

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}
		
		protected override void Start ()
		{
			base.Start ();
			
			mModel.AddObserver ("DaySignCallback", OpenDaySignCallBack);
			mModel.AddObserver ("GetDaySignAward", GetAwardCallBack);
			mModel.ResquetOpenSignView ();
		}
		
		protected override void OnDestroy ()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver ("DaySignCallback", OpenDaySignCallBack);
				mModel.RemoveObserver ("GetDaySignAward", GetAwardCallBack);
			}
			base.OnDestroy ();
		}
		
		private void OpenDaySignCallBack (object data)
		{
			mListCollection = new ListCollection ();
			ResultDaySevenListValue value = data as ResultDaySevenListValue;
			DaySevenListValue[] products = value.listValue;
			for (int i = 0; i < products.Length; i++)
			{
				mListCollection.Add (products [i]);
			}
			mList.DataProvider = mListCollection;
			mLbTips.text = value.time_str;
			// Scrolling runs after DataProvider is set, because it measures the new collection.
			GetListFlag ();
		}
		
		private void GetListFlag ()
		{
			// Stops at the first row with flag 1; if there is none, the list is not moved.
			for (int i = 0; i < mListCollection.Count; i++)
			{
				DaySevenListValue value = mListCollection [i] as DaySevenListValue;
				if (value.flag == 1)
				{
					SetListPos (mListCollection, i);
					break;
				}
			}
		}
		
		protected void SetListPos (ListCollection list, int index)
		{
			// max is the full list height. Scrolling stops early so the last page still fills the
			// view, e.g. item 80, 10 rows, view 300 and index 8 gives 800 - 640 = 160 < 300, so
			// pos = 500.
			int max = mList.itemSize * list.Count;
			int pos = max - mList.itemSize * index > mScrollPanel.height ?
				mList.itemSize * index : max - (int)mScrollPanel.height;

			// The panel springs up by pos from its current position with strength 8, so index 0
			// gives no move at all.
			SpringPanel.Begin(mScrollPanel.gameObject, new UnityEngine.Vector3(
				mScrollPanel.transform.localPosition.x,
				mScrollPanel.transform.localPosition.y + pos, 0), 8.0f);
		}
		
		protected override void OnClickButton (string type, object data)
		{
			DaySevenListValue value = data as DaySevenListValue;
			// The request carries the row's day, and the row is kept so that the reply can update
			// it.
			mModel.ResquetGetSignInfo (value.day);
			mCurGetValue = value;
		}
		
		private void GetAwardCallBack (object data)
		{
			if (mCurGetValue != null)
			{
				// The row is changed in place, so UpdateItem redraws the same object whose award
				// is shown next.
				mCurGetValue.flag = 2;
				mListCollection.UpdateItem (mCurGetValue);

				RewardPopup.Show (mCurGetValue.award, XmlModel.GetLanguage ("com_getreward"));
				TavernHolyWaterController.UpdataCrystalNum (mCurGetValue.award);
			}
		}
	}
}
