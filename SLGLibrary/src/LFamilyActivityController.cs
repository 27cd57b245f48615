/*
 * Drives the family activity list: each XmlActivityOpen row becomes a list item, and clicking one
 * asks FamilyModel to open that activity, whose reply shows the matching popup. On Start it fires
 * four open requests (boss, circle, task, temple) only to learn their state. While isChecking is
 * true, those replies update rows without opening popups and clicks are ignored. The fourth reply
 * counted clears isChecking, after which replies open popups. Reply observers are added in Start
 * and removed in OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SLGLibrary
{
    class LFamilyActivityController : LSharpBehaviour
    {
        private FamilyModel mModel;
		private GlobalModel mGlobalModel;
		private UIListLayoutTiled mList;
		/// <summary>
		/// True during the startup status check; it blocks clicks and suppresses popups in the
		/// reply handlers.
		/// </summary>
		private bool isChecking;
		/// <summary>
		/// Replies counted during the check; any four of the boss, temple, circle and task replies
		/// end it.
		/// </summary>
		private int CheckingNum;
		
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            base.Start();
			isChecking = true;
			CheckingNum = 0;

            mModel = ModelManager.GetModel<FamilyModel>();
			mGlobalModel = ModelManager.GetModel<GlobalModel>();
			// Entering the list clears the global activity tip flag.
			mGlobalModel.isFamilyActivityTip = false;
            mModel.AddObserver("openBoss", OnOpenBoss);
            mModel.AddObserver("openTianxia", OnOpenTianxia);
            mModel.AddObserver("openCityWar", OnOpenCityWar);
            mModel.AddObserver("openTemple", OnOpenTemple);
			mModel.AddObserver("openCircle", OnOpenCircle);
			mModel.AddObserver("circleCall", OnCircleCall);
			mModel.AddObserver("openTask", OnOpenTask);
			mModel.AddObserver("getTaskSucceed", OnGetTask);
            
			mList = UnityHelper.GetObject(transform, "ListActivity/List").GetComponent<UIListLayoutTiled>();
			mList.DataProvider = new ListCollection();
			mList.ItemRenderer = AssetManager.LoadAtModule("FamilyActivityItemRenderer", "Family");
			mList.EventHandler = OnClickActivity;
			
			ArrayList xmlList = XmlModel.GetAll("XmlActivityOpen");
			for (int i = 0; i < xmlList.Count; i ++)
			{
				mList.DataProvider.Add(xmlList[i]);
			}

			// isChecking was just set to true, so these four requests always go out on Start.
			if (isChecking)
			{
				mModel.RequestOpenBoss();
				mModel.RequestOpenCircle();
				mModel.RequestOpenTask();
				mModel.RequestOpenTemple();
			}

			// Plays the list's entry animation once and clears the flag so later visits skip it.
			if (mModel.isAnimate4)
			{
				mList.InvalidAnimateNow(2);
				mModel.isAnimate4 = false;
			}
        }

        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("openBoss", OnOpenBoss);
                mModel.RemoveObserver("openTianxia", OnOpenTianxia);
                mModel.RemoveObserver("openCityWar", OnOpenCityWar);
                mModel.RemoveObserver("openTemple", OnOpenTemple);
				mModel.RemoveObserver("openCircle", OnOpenCircle);
				mModel.RemoveObserver("circleCall", OnCircleCall);
				mModel.RemoveObserver("openTask", OnOpenTask);
				mModel.RemoveObserver("getTaskSucceed", OnGetTask);

				// Leaves nowCityID at the user's current place_id on exit.
				mModel.nowCityID = GlobalModel.GetUser().place_id;
            }
        }

        private void OnOpenBoss(object data)
        {
			if (isChecking)
			{
				CheckingNum ++;

				if (CheckingNum >= 4)
				{
					isChecking = false;
				}
			} else {
				BossValue value = data as BossValue;

				// The popup is parented to this object's parent, and its actions come back through
				// BossHandler.
				FamilyBossPopup.Show(value, BossHandler, this.gameObject.transform.parent.transform);
			}
			
			// The boss row (activity 5) is updated in both phases.
			UpdateActivityState(5, data);
        }

		/// <summary>
		/// Maps boss popup actions to requests: inspire type 1 for gold and 2 for diamond. Reset
		/// re-requests the boss state, and once the check is over that reply opens the popup again.
		/// </summary>
		private void BossHandler (string type, object data)
		{
			switch (type)
			{
			case "callBoss":
				mModel.RequestCallBoss();
				break;
				
			case "gold":
				mModel.RequestInspire(1);
				break;
				
			case "diamond":
				mModel.RequestInspire(2);
				break;
				
			case "openRank":
				mModel.RequestGetTopList();
				break;

			case "buyLive":
				mModel.RequestDecreLive();
				break;

			case "reset":
				mModel.RequestOpenBoss();
				break;
			}
		}

        private void OnOpenTianxia(object data)
        {
			FamilyTianxiaPopup.Show(data as FamilyBattleTeamRankValue, null, ModuleManager.City.transform);
        }

        private void OnOpenCityWar(object data)
        {
			FamilyCityPopup.Show(data, null, this.gameObject.transform.parent.transform);
        }

        private void OnOpenTemple(object data)
        {
			// Temple replies only count toward the check or show a popup; no row state is updated
			// for them.
			if (isChecking)
			{
				CheckingNum ++;
				
				if (CheckingNum >= 4)
				{
					isChecking = false;
					return;
				}
			} else {
				FamilyTemplePopup.Show(data as FamilyTempleValue, null, this.gameObject.transform.parent.transform);
			}
        }

		private void OnOpenCircle(object data)
		{
			if (isChecking)
			{
				CheckingNum ++;
				
				if (CheckingNum >= 4)
				{
					isChecking = false;
				}
			} else {
				FamilyCirclePopup.Show(data as FamilyCircleValue, null, null);
			}

			UpdateActivityState(2, data);
		}

		/// <summary>
		/// Circle and task follow-up events only refresh their rows and never open popups.
		/// </summary>
		private void OnCircleCall(object data)
		{
			UpdateActivityState(2, data);
		}

		private void OnOpenTask(object data)
		{
			if (isChecking)
			{
				CheckingNum ++;
				
				if (CheckingNum >= 4)
				{
					isChecking = false;
				}
			} else {
				FamilyTaskPopup.Show(data as FamilyTaskValue, null, null);
			}

			UpdateActivityState(7, data);
		}

		private void OnGetTask(object data)
		{
			UpdateActivityState(7, data);
		}

		private void OnClickActivity(string type, object data)
		{
			// Clicks are dropped until all four startup replies have been counted.
			if (isChecking)
			{
				return;
			}

			AudioManager.PlaySound("switch_interface");

			XmlActivityOpen xml = data as XmlActivityOpen;
			switch (xml.activity_id)
			{
			// 家族圣环
            case 2:
				mModel.RequestOpenCircle();
				break;

            // 家族神殿
			case 4:
				mModel.RequestOpenTemple();
                break;
                
			// 龙神宝藏
			case 5:
				mModel.RequestOpenBoss();
				break;

			// 家族征伐
			case 6:
				// City war is requested only when place_id is at or above 13000002; below that a
				// failure label is shown.
				if (GlobalModel.GetUser().place_id >= 13000002)
                {
                    mModel.nowCityID = GlobalModel.GetUser().place_id;
					mModel.RequestOpenCityWar(mModel.nowCityID);
				}
				else
				{
                    LabelAlert.Show(XmlModel.GetLanguage("family_activityOpenCityWarFail"), null);
				}
				break;

			// 家族任务
			case 7:
				mModel.RequestOpenTask();
				break;

            // 天下至尊
			case 8:
				mModel.RequestOpenTianxia();
				break;
			}
		}

		private void UpdateActivityState(int id, object data)
		{
			// Only active renderers are found, since GetComponentsInChildren is called without
			// includeInactive; data goes to each one whose activity_id matches.
			UIFamilyActivityItemRenderer[] items = mList.gameObject.GetComponentsInChildren<UIFamilyActivityItemRenderer>();
			
			for (int i = 0; i < items.Length; i ++)
			{
				if ((items[i].Data as XmlActivityOpen).activity_id == id)
				{
					items[i].UpdateState(data);
				}
			}
		}

    }
}
