/*
 * Shows family Tianxia battle reports one round at a time. CommitData flags which of the five
 * rounds in the FamilyTianxiaVSPopup data have reports (qualifiers, sixteen, eight, four, final),
 * records the first and last flagged round in minNum and maxNum, and opens on the last one. The
 * left and right buttons step nowListIndex through that range with wrap-around. ChangeList then
 * rebuilds the list and title for the current round, and picking a report plays it back through
 * BattleController.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
	internal class LFamilyTianxiaVSPopup : LSharpBehaviour
	{
		private FamilyTianxiaVSPopup mMain;
		private UILabel mLblTopTitle;
		private UILabel mLblTitle;
		private UIButton mBtnClose;
		private UIButton mBtnLeft;
		private UIButton mBtnRight;
		private UIListContent mList;

        /// <summary>
        /// One flag per round, set to 1 when that round has reports; indexes 0 to 4 follow round
        /// order.
        /// </summary>
        private List<int> ListTag;

        private int maxNum;
        private int minNum;

        /// <summary>
        /// The round shown now; the arrow handlers keep it between minNum and maxNum.
        /// </summary>
        private int nowListIndex;

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);

			mMain = (mScript as FamilyTianxiaVSPopup);
		}

		protected override void Start()
		{
			mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
			mBtnLeft = UnityHelper.GetButton(transform, "Btn_left");
			mBtnRight = UnityHelper.GetButton(transform, "Btn_right");

			EventDelegate.Add(mBtnClose.onClick, Close);;
            EventDelegate.Add(mBtnLeft.onClick, OnClickLeft);
            EventDelegate.Add(mBtnRight.onClick, OnClickRight);

			mLblTopTitle = UnityHelper.GetLabel(transform, "Label");
			mLblTopTitle.text = XmlModel.GetLanguage("family_tianxiaReport");
			mLblTitle = UnityHelper.GetLabel(transform, "Title");
			mLblTitle.text = XmlModel.GetLanguage("family_tianxiaReport");

			mList = UnityHelper.GetObject(transform, "ListRank/List").GetComponent<UIListContent>();
            mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaAgainstVSMoveItemRenderer", "Family");
			mList.DataProvider = new ListCollection();

            mList.eventHandler = OnGoTianxiaBattle;

			ListTag = new List<int>();

			base.Start();
		}
		
		private void OnGoTianxiaBattle(string type, object data)
		{
            // Plays back the picked report by its battle key.
            BattleTeamReportListValue v = data as BattleTeamReportListValue;
            BattleController.ShowTeamReport(v.Battle_key);
		}
		
		private void OnClickLeft()
		{
            AudioManager.PlayButtonSound();
			// With one flagged round, or none (both bounds stay 0), there is nothing to cycle, so
			// the click only plays the sound.
			if (maxNum == minNum)
			{
				return;
			}
			
			// At the lower bound the index wraps to maxNum. Steps pass through every index in
			// between, so a middle round without reports shows an empty list.
			if(nowListIndex <= minNum)
			{
				nowListIndex = maxNum;
			}
			else
			{
				nowListIndex--;
			}
			ChangeList();
		}
		
		private void OnClickRight()
		{
            AudioManager.PlayButtonSound();
            if (maxNum == minNum)
            {
                return;
            }
			// Mirror of OnClickLeft: stepping past maxNum wraps to minNum.
			if(nowListIndex >= maxNum)
			{
				nowListIndex = minNum;
			}
			else
			{
				nowListIndex++;
			}
			ChangeList();
		}

        protected void CommitData()
		{
			if(mMain.mData != null)
			{
				if(mMain.mData.Report_qualifiers != null && mMain.mData.Report_qualifiers.Length > 0)
				{
					ListTag.Add(1);
				}
				else
				{
					ListTag.Add(0);
				}
				if(mMain.mData.Report_sixteen != null && mMain.mData.Report_sixteen.Length > 0)
				{
					ListTag.Add(1);
				}
				else
				{
					ListTag.Add(0);
				}
				
				if(mMain.mData.Report_eight != null && mMain.mData.Report_eight.Length > 0)
				{
					ListTag.Add(1);
				}
				else
				{
					ListTag.Add(0);
				}
				
				if(mMain.mData.Report_four != null && mMain.mData.Report_four.Length > 0)
				{
					ListTag.Add(1);
				}
				else
				{
					ListTag.Add(0);
				}
				
				// The final is a single report rather than an array, and it counts as present when
				// its Battle_key isn't empty.
				if(mMain.mData.Report_two.Battle_key != "")
				{
					ListTag.Add(1);
				}
				else
				{
					ListTag.Add(0);
				}
				
				// The forward scan leaves maxNum at the last flagged index and the backward scan
				// leaves minNum at the first. For example, flags [0,1,1,0,1] give maxNum 4 and
				// minNum 1.
				for(int i = 0; i < ListTag.Count; i++)
				{
					if(ListTag[i] == 1)
					{
						maxNum = i;
					}
				}
				for(int i = ListTag.Count-1; i >= 0; i--)
				{
					if(ListTag[i] == 1)
					{
						minNum = i;
					}
				}
				
				// Opens on the latest round that has reports.
				nowListIndex = maxNum;
				ChangeList();
			}
		}
		
		private void ChangeList()
		{
			// Each case numbers its entries from 1 in array order; round 4 always adds the single
			// final entry.
			mList.DataProvider.Clear();
			switch(nowListIndex)
			{
			case 0:
				for(int i = 0; mMain.mData.Report_qualifiers != null && i < mMain.mData.Report_qualifiers.Length; i++)
				{
					BattleTeamReportListData entry = new BattleTeamReportListData();
					entry.index = i+1;
					entry.value = mMain.mData.Report_qualifiers[i];
					
					mList.DataProvider.Add(entry);
				}
				break;
			case 1:
				for(int i = 0; mMain.mData.Report_sixteen != null && i < mMain.mData.Report_sixteen.Length; i++)
				{
					BattleTeamReportListData entry = new BattleTeamReportListData();
					entry.index = i+1;
					entry.value = mMain.mData.Report_sixteen[i];
					
					mList.DataProvider.Add(entry);
				}
				break;
			case 2:
				for(int i = 0; mMain.mData.Report_eight != null && i < mMain.mData.Report_eight.Length; i++)
				{
					BattleTeamReportListData entry = new BattleTeamReportListData();
					entry.index = i+1;
					entry.value = mMain.mData.Report_eight[i];
					
					mList.DataProvider.Add(entry);
				}
				break;
			case 3:
				for(int i = 0; mMain.mData.Report_four != null && i < mMain.mData.Report_four.Length; i++)
				{
					BattleTeamReportListData entry = new BattleTeamReportListData();
					entry.index = i+1;
					entry.value = mMain.mData.Report_four[i];
					
					mList.DataProvider.Add(entry);
				}
				break;
			case 4:
				{
					BattleTeamReportListData entry = new BattleTeamReportListData();
					entry.index = 1;
					entry.value = mMain.mData.Report_two;
					
					mList.DataProvider.Add(entry);
				}
				break;
			}
			// The title key follows the round index; for example, round 2 reads
			// family_tianxiaVSTitle2.
			mLblTitle.text = XmlModel.GetLanguage("family_tianxiaVSTitle"+nowListIndex);
		}
		
		private void Close()
		{
			AudioManager.PlayCloseSound();
            FamilyTianxiaVSPopup.mInstance = null;
            PopupManager.RemovePopup(gameObject);
		}
		
		protected override void OnDestroy()
		{
		}
	}
}
