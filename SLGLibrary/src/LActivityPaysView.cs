/*
 * Shows a list of daily and accumulated payment rewards. The open reply becomes one row for
 * today's payment, built from the reply's gold and day_pay, followed by one row per award entry.
 * The panel then scrolls to the first claimable row. A row click sends the matching claim request
 * and remembers which row and which kind was claimed. The claim reply marks that row as taken and
 * shows its rewards.
 */
using UnityEngine;

namespace SLGLibrary
{
	class LActivityPaysView : LActivityCommonView
	{
		private PayDayAccActivityListValue mValue;
		/// <summary>
		/// Kind of the pending claim: 1 for the daily row, 2 for an accumulated-day row, and 0 when
		/// none is pending. It is set on click and reset after the claim reply.
		/// </summary>
		private int types = 0;
		private DayAccPayRewardDayData mValue1;
		private DayAccPayRewardAccDayValue mValue2;
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			base.Start();
			mList.ItemRenderer = LoadItem("ActivityCommonItemRenderer");
			mModel.AddObserver("OpenEveryDayView", OpenViewCallBack);
			mModel.AddObserver("DayPayBack", GetRewardCallBack);
			mModel.RequestOpenDayPay();
		}

		protected override void OnDestroy()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver("OpenEveryDayView", OpenViewCallBack);
				mModel.RemoveObserver("DayPayBack", GetRewardCallBack);
			}
			base.OnDestroy();
		}

		private void GetListFlag()
		{
			// Stops at the first row whose claim state is 1 and scrolls to it. That state is
			// can_get for daily values and has for accumulated days.
			for (int i = 0; i < mListCollection.Count; i++)
			{
				if (mListCollection[i] is DayAccPayRewardDayValue)
				{
					DayAccPayRewardDayValue value = mListCollection[i] as DayAccPayRewardDayValue;
					if (value.can_get == 1)
					{
						SetListPos(mListCollection, i);
						break;
					}
				}
				else if (mListCollection[i] is DayAccPayRewardAccDayValue)
				{
					DayAccPayRewardAccDayValue value = mListCollection[i] as DayAccPayRewardAccDayValue;
					if (value.has == 1)
					{
						SetListPos(mListCollection, i);
						break;
					}
				}
			}
		}
		
		protected void SetListPos(ListCollection listCollection, int index)
		{
			// Example with itemSize 100, 10 rows and a panel 400 high. Index 3 leaves 700 from its
			// top to the list end, which is more than the panel, so the list scrolls 300 and that
			// row sits on top. Index 8 leaves only 200, so the list scrolls 1000 - 400 = 600, to
			// the list end.
			int listHeight = mList.itemSize * listCollection.Count;
			int eccenTopDis = listHeight - mList.itemSize * index;
			int middleDis = (eccenTopDis > mScrollPanel.height)
				? mList.itemSize * index
				: listHeight - (int)mScrollPanel.height;
			SpringPanel.Begin(mScrollPanel.gameObject,
				new Vector3(mScrollPanel.transform.localPosition.x, mScrollPanel.transform.localPosition.y + middleDis), 8f);
		}

		private void OpenViewCallBack(object data)
		{
			mListCollection = new ListCollection();
			mValue = data as PayDayAccActivityListValue;
			mLbTips.text = mValue.time_str;
			DayAccPayRewardDayData v = new DayAccPayRewardDayData();
			v.gold = mValue.gold;
			v.value = mValue.day_pay;
			mListCollection.Add(v);
			for (int i = 0; i < mValue.award.Length; i++)
			{
				mListCollection.Add(mValue.award[i]);
			}
			mList.DataProvider = mListCollection;
			GetListFlag();
		}

		protected override void OnClickButton(string type,object data)
		{
			if (data is DayAccPayRewardDayData)
			{
				mModel.GetDayPayAward(-1, 1);
				types = 1;
				mValue1 = data as DayAccPayRewardDayData;
			}
			else if (data is DayAccPayRewardAccDayValue)
			{
				DayAccPayRewardAccDayValue v = data as DayAccPayRewardAccDayValue;
				mModel.GetDayPayAward(v.day,2);
				types = 2;
				mValue2 = v;
			}
		}

		/// <summary>
		/// The types value recorded on click chooses which remembered row is marked as claimed and
		/// shown in the popup.
		/// </summary>
		private void GetRewardCallBack(object data)
		{
			if (types == 1)
			{
				mValue1.value.can_get = 2;
				mListCollection.UpdateItem(mValue1);
				RewardPopup.Show(mValue1.value.award, XmlModel.GetLanguage("com_getreward"), true);
				TavernHolyWaterController.UpdataCrystalNum(mValue1.value.award);
			}
			else if (types == 2)
			{
				mValue2.has = 2;
				mListCollection.UpdateItem(mValue2);
				RewardPopup.Show(mValue2.award, XmlModel.GetLanguage("com_getreward"), true);
				TavernHolyWaterController.UpdataCrystalNum(mValue2.award);
			}
			types = 0;
		}
	}
}
