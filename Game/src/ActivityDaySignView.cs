/*
 * A daily sign-in tab built on ActivityCommonView. Start subscribes to two model notifications and
 * then asks the model for the sign list. The reply fills the list and scrolls to the first entry
 * whose flag is 1. Clicking an entry requests that day's award and remembers the entry, so the
 * award callback can mark it as flag 2, refresh its row and show the reward.
 */
using UnityEngine;

public class ActivityDaySignView : ActivityCommonView
{
	/// <summary>
	/// The entry last clicked. GetAwardCallBack reads it to know which row to mark as claimed; it
	/// stays null until a click.
	/// </summary>
	private DaySevenListValue mCurGetValue;

	protected override void Start()
	{
		base.Start();
		mModel.AddObserver("DaySignCallback", OpenDaySignCallBack);
		mModel.AddObserver("GetDaySignAward", GetAwardCallBack);
		mModel.ResquetOpenSignView();
	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("DaySignCallback", OpenDaySignCallBack);
			mModel.RemoveObserver("GetDaySignAward", GetAwardCallBack);
		}
	}

	private void OpenDaySignCallBack(object data)
	{
		mListCollection = new ListCollection();
		ResultDaySevenListValue sevenDayValue = (data as ResultDaySevenListValue);
		DaySevenListValue[] listValue = sevenDayValue.listValue;
		foreach (DaySevenListValue value in listValue)
		{
			mListCollection.Add(value);
		}
		
		mList.DataProvider = mListCollection;
		mLbTips.text = sevenDayValue.time_str;

		// Runs only after DataProvider is set, because scrolling uses the collection's count.
		GetListFlag();
	}

	private void GetListFlag()
	{
		for (int ind = 0; ind < mListCollection.Count; ind++)
		{
			DaySevenListValue daySevenListValue = mListCollection[ind] as DaySevenListValue;
			// Only the first entry with flag 1 is used. If no entry has flag 1, the list does not
			// scroll.
			if (daySevenListValue.flag == 1)
			{
				SetListPos(mListCollection, ind);
				break;
			}
		}
	}

	protected void SetListPos(ListCollection list, int index)
	{
		int max = mList.itemSize * list.Count;
		// Clamps the scroll so the list never goes past its end. Example with itemSize 100 and 7
		// items: max is 700. Index 1 leaves 600 > height 400, so scrollPos is 100. Index 5 leaves
		// 200, which is not above 400, so scrollPos is 700 - 400 = 300.
		int scrollPos = (max - mList.itemSize * index)>mScrollPanel.height?mList.itemSize * index: max - (int)mScrollPanel.height;
		SpringPanel.Begin(mScrollPanel.gameObject, new Vector3(mScrollPanel.transform.localPosition.x, mScrollPanel.transform.localPosition.y + scrollPos, 0), 8f);
	}

	protected override void OnClickButton(string type, object data)
	{
		DaySevenListValue value = data as DaySevenListValue;
		mModel.ResquetGetSignInfo(value.day);
		// Set after sending the request; the award callback depends on this value.
		mCurGetValue = value;
	}

	private void GetAwardCallBack(object data)
	{
		if (mCurGetValue != null)
		{
			// Flag 2 marks the entry as claimed. UpdateItem redraws only that row.
			mCurGetValue.flag = 2;
			mListCollection.UpdateItem(mCurGetValue);
			
			RewardPopup.Show(mCurGetValue.award, XmlModel.GetLanguage("com_getreward"), true);
			TavernHolyWaterController.UpdataCrystalNum(mCurGetValue.award);
		}
	}
}
