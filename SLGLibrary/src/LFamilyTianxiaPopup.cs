/*
 * Drives the family Tianxia popup. Start looks up its labels, buttons and rank list, fills in the
 * fixed texts, and subscribes to four FamilyModel notifications; each notification opens a
 * follow-up popup with its payload. CommitData renders the data held by the FamilyTianxiaPopup
 * script (sign button text and ranking rows) and starts a once-per-second countdown, so Start must
 * have run first. The button clicks only send requests to FamilyModel, and the replies come back
 * through those notifications. Close and OnDestroy both drop the timer handler, and OnDestroy also
 * removes the observers added in Start.
 */
using UnityEngine;

namespace SLGLibrary
{
	internal class LFamilyTianxiaPopup : LSharpBehaviour
	{
		/// <summary>
		/// Companion script whose mData holds the state shown here; it is set in InitLSharp from
		/// mScript.
		/// </summary>
		private FamilyTianxiaPopup mMain;
        private FamilyModel mModel;

		private UILabel mLblTitle;
		private UILabel mLblTimeTitle;
		private UILabel mLblTime;
		private UILabel mLblCheckAgainstBtn;
		private UILabel mLblSignBtn;

		private UIButton mBtnCheckAgainst;
		private UIButton mBtnSign;
		private UIButton mBtnClose;
		
		private UIListContent mListRank;
		
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
			
			mMain = (mScript as FamilyTianxiaPopup);
		}
		
		protected override void Start()
		{
			mModel = ModelManager.GetModel<FamilyModel>();
			
			// Replies to the requests sent by the click handlers arrive as these notifications,
			// and each one is removed again in OnDestroy.
			mModel.AddObserver("openTianxiaAgainst", OpenTianxiaAgainstWin);
			mModel.AddObserver("openTianxiaRedy", OpenTianxiaRedyWin);
			mModel.AddObserver("openTianxiaJoiner", OpenTianxiaJoinerWin);
			mModel.AddObserver("openTianxiaAward", OpenTianxiaAwardWin);
			
			mLblTitle = UnityHelper.GetLabel(transform, "Title");
			mLblTimeTitle = UnityHelper.GetLabel(transform, "Bottom/TimeTitle");
			mLblTime = UnityHelper.GetLabel(transform, "Bottom/Time");
			mLblCheckAgainstBtn = UnityHelper.GetLabel(transform, "Bottom/Btn_checkAgainst/Label");
			mLblSignBtn = UnityHelper.GetLabel(transform, "Bottom/Btn_sign/Label");
			
			mLblTitle.text = XmlModel.GetLanguage("family_tianxiaTitle");
			mLblTimeTitle.text = XmlModel.GetLanguage("family_tianxiaTimeLeft");
			mLblCheckAgainstBtn.text = XmlModel.GetLanguage("family_tianxiaCheckAgainst");
			
			mBtnCheckAgainst = UnityHelper.GetButton(transform, "Bottom/Btn_checkAgainst");
			mBtnSign = UnityHelper.GetButton(transform, "Bottom/Btn_sign");
			mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
			
			//冠亚季排行
			mListRank = UnityHelper.GetObject(transform, "Top/ListRank/List").GetComponent<UIListContent>();
			// An empty collection is created up front so CommitData can Clear and refill it
			// without a null check.
			mListRank.DataProvider = new ListCollection();
			mListRank.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaRankItemRenderer", "Family");
			
			EventDelegate.Add(mBtnCheckAgainst.onClick, OnClickCheckAgainst);
			EventDelegate.Add(mBtnSign.onClick, OnClickSign);
			EventDelegate.Add(mBtnClose.onClick, Close);
			
			base.Start();
		}
		
		private void OnClickItem(string type, object data)
		{
			string items = data.ToString();
			string[] item = items.Split(new char[]{','});
			ItemDescPopup.Show(int.Parse(item[1]));
		}

        private void OpenTianxiaAgainstWin(object data)
        {
            // This popup is parented to the city module's transform, not to this popup.
            FamilyTianxiaAgainstPopup.Show(data as FamilyTianxiaAgainstData, null, ModuleManager.City.transform);
        }

        private void OpenTianxiaRedyWin(object data)
        {
            // If the member-change popup is already open, it is refreshed with the same team data.
            // The ready popup is then shown as a child of this popup.
            if (FamilyTianxiaChangePopup.mInstance != null)
            {
                FamilyTianxiaChangePopup.Show(data as FamilyBattleTeamMemberValue);
            }
            FamilyTianxiaRedyPopup.Show(data as FamilyBattleTeamMemberValue, null, gameObject.transform);
        }

        private void OpenTianxiaJoinerWin(object data)
        {
            FamilyTianxiaJoinerPopup.Show(data as FamilyBattleTeamJoinValue);
        }

        private void OpenTianxiaAwardWin(object data)
        {
            FamilyTianxiaAwardPopup.Show(data as FamilyBattleTeamAwardValue, true);
        }

		private void OnClickCheckAgainst()
		{
			AudioManager.PlayButtonSound();
            mModel.RequestOpenTianxiaAgainst();
		}
		
		private void OnClickSign()
		{
			AudioManager.PlayButtonSound();
		
			// Join 0 sends the sign-up request and Join 1 sends the ready request; any other value
			// makes the click only play the sound.
			if(mMain.mData.Join == 0)
			{
                mModel.RequestTianxiaSign();
			}
			else if (mMain.mData.Join == 1)
			{
                mModel.RequestTianxiaRedy();
			}
		}
		
		protected void CommitData()
		{
			if(mMain.mData != null)
			{
				// The label key is built from the registration state; for example, Registration 2
				// reads the text under family_tianxiaSign2.
				mLblSignBtn.text = XmlModel.GetLanguage("family_tianxiaSign"+mMain.mData.Registration);
				
				if(mMain.mData.listVO != null && mMain.mData.listVO.Length > 0)
				{
					mListRank.DataProvider.Clear();
					
					for (int i = 0; i < mMain.mData.listVO.Length; i++)
					{
						FamilyTianxiaRankData value = new FamilyTianxiaRankData();
						// Ranks are 1-based in list order, so listVO[0] becomes rank 1.
						value.rank = i+1;
						value.value = mMain.mData.listVO[i];
						mListRank.DataProvider.Add(value);
					}
				}
				else
				{
					mListRank.DataProvider.Clear();
					// Without ranking data, 16 placeholder rows numbered 1 to 16 are built, each
					// with an empty family id and name.
					for(int k = 0; k < 16; k++)
					{
						FamilyTianxiaRankData value = new FamilyTianxiaRankData();
						BattleTeamRankListValue rankvalue = new BattleTeamRankListValue();
						rankvalue.Family_huId = "";
						rankvalue.Family_name = "";
						value.rank = k+1;
						value.value = rankvalue;
						
						mListRank.DataProvider.Add(value);
						
					}
				}
				
				// The handler is removed before it is added again, so each commit restarts the
				// one-second tick with the current data.
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
				UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1f);
			}
		}
		
		private void UpdateEndTimer()
		{
			// Countdown lives in mMain.mData, so the decrement changes the shared data. At 0 the
			// timer is dropped and the end text replaces the digits.
			if (mMain.mData.Countdown > 0)
			{
				mMain.mData.Countdown--;
				mLblTime.text = GetString(mMain.mData.Countdown);
			}
			else
			{
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
				mLblTime.text = XmlModel.GetLanguage("family_tianxiaTimeEnd");
			}
		}
		
		private void Close()
		{
			AudioManager.PlayCloseSound();
			// The timer is cleared before the popup is removed, so no tick runs against a popup
			// that is going away.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
			FamilyTianxiaPopup.mInstance = null;
			PopupManager.RemovePopup(gameObject);
		}
		
		protected override void OnDestroy()
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
			// mModel is only set in Start, so this guard covers an object destroyed before Start
			// ran.
			if(mModel != null)
			{
				mModel.RemoveObserver("openTianxiaAgainst", OpenTianxiaAgainstWin);
				mModel.RemoveObserver("openTianxiaRedy", OpenTianxiaRedyWin);
				mModel.RemoveObserver("openTianxiaJoiner", OpenTianxiaJoinerWin);
				mModel.RemoveObserver("openTianxiaAward", OpenTianxiaAwardWin);
			}
		}

        /// <summary>
        /// Formats seconds as hh:mm:ss. For example, 3725 gives 3725 / 3600 = 1 hour, 3725 % 3600 =
        /// 125, 125 / 60 = 2 minutes and 125 % 60 = 5 seconds, so the result is "01:02:05". Hours
        /// above 99 print with more than two digits.
        /// </summary>
        public string GetString(int second)
        {
            return string.Format("{0:00}:{1:00}:{2:00}",
                                 second / 3600,
                                 (second % 3600) / 60,
                                 (second % 3600) % 60);
        }
	}
}
