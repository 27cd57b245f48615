/*
 * Runs the family activity entry screen: Start subscribes to FamilyModel notifications, fills the
 * tiled list with every XmlActivityOpen row and requests circle and task data at once. A row click
 * sends the model request chosen by activity_id, and the reply comes back through an observer that
 * opens the matching popup and passes the data to the list item via UpdateActivityState. While
 * isChecking is set, the first replies only refresh item states and clicks are ignored. OnDestroy
 * removes every observer Start added.
 */
using UnityEngine;
using System.Collections.Generic;

/// ==================================================
/// 描述：家族活动入口界面
/// 创建时间：2017-08-23
/// ==================================================
public class FamilyActivityController : Script
{
    FamilyModel mModel;
    GlobalModel mGlobalModel;

    UIListLayoutTiled mList;

    bool isChecking;
    /// <summary>
    /// Counts replies during checking and is shared by the boss, circle and task handlers; for
    /// example, the circle and task replies requested in Start bring it to 2.
    /// </summary>
    int CheckingNum;
    protected override void Start()
    {
        base.Start();

        isChecking = true;
        CheckingNum = 0;

        mModel = ModelManager.GetModel<FamilyModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.isFamilyActivityTip = false;
        mModel.AddObserver("openBoss", OnOpenBoss);
        mModel.AddObserver("openTianxia", OnOpenTianxia);
        mModel.AddObserver("openCityWar", OnOpenCityWar);
        mModel.AddObserver("openCircle", OnOpenCircle);
        mModel.AddObserver("circleCall", OnCircleCall);
        mModel.AddObserver("openTask", OnOpenTask);
        mModel.AddObserver("getTaskSucceed", OnGetTask);
        // Added once; OnDestroy removes it by name alone.
        mModel.AddOnceObserver("getCityRedPoint", OnGetCityRedPoint);

        mList = UnityHelper.Get<UIListLayoutTiled>(transform, "ListActivity/List");
        mList.DataProvider = new ListCollection();
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyActivityItemRenderer", "Family");
        mList.EventHandler = OnClickActivity;
        List<XmlActivityOpen> listActivity = XmlModel.GetAll<XmlActivityOpen>();
        for (int i = 0; i < listActivity.Count; i++)
        {
            mList.DataProvider.Add(listActivity[i]);
        }

        if (isChecking)
        {
            mModel.RequestOpenCircle();
            mModel.RequestOpenTask();
        }

        // One-shot flag: the list animation plays and the flag is cleared, so it does not replay
        // next time.
        if (mModel.isAnimate4)
        {
            mList.InvalidAnimateNow(2);
            mModel.isAnimate4 = false;
        }
    }

    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("openBoss", OnOpenBoss);
            mModel.RemoveObserver("openTianxia", OnOpenTianxia);
            mModel.RemoveObserver("openCityWar", OnOpenCityWar);
            mModel.RemoveObserver("openCircle", OnOpenCircle);
            mModel.RemoveObserver("circleCall", OnCircleCall);
            mModel.RemoveObserver("openTask", OnOpenTask);
            mModel.RemoveObserver("getTaskSucceed", OnGetTask);
            mModel.RemoveOnceObserver("getCityRedPoint");

            // Puts nowCityID back to this fixed value, which the activity 6 click passes to
            // RequestOpenCityWar.
            mModel.nowCityID = 13000002;
        }
    }

    /// <summary>
    /// Enables item 4 only when banquet data exists, Status is 1, the user is not the activator,
    /// and Sign_array is non-empty, does not contain the user and has fewer than 31 entries; every
    /// other case disables it. For example, 30 other signers gives true and 31 gives false.
    /// </summary>
    void CheckIfYanhui()
    {
        if (mModel.mFamilyBanquetValue != null)
        {
            FamilyBanquetValue info = mModel.mFamilyBanquetValue;
            if (info.Info.Status == 1 && info.Info.Activate_id != mGlobalModel.User.id)
            {
                bool isIn = false;
                if (info.Info.Sign_array != null && info.Info.Sign_array.Length > 0)
                {
                    for (int i = 0; i < info.Info.Sign_array.Length; i++)
                    {
                        if (info.Info.Sign_array[i].User_id == mGlobalModel.User.id)
                        {
                            isIn = true;
                        }
                    }
                    if (!isIn && info.Info.Sign_array.Length < 31)
                        UpdateActivityState(4, true);
                    else
						UpdateActivityState(4, false);
                }
                else
                {
					UpdateActivityState(4, false);
                }
            }
            else
            {
				UpdateActivityState(4, false);
            }
        }
        else
        {
			UpdateActivityState(4, false);
        }
    }
    #region 通知
    void OnOpenBoss(object data)
    {
        // While checking, the reply is only counted and this handler ends checking at 3, where the
        // circle and task handlers end it at 2; after that it opens the boss popup.
        if (isChecking)
        {
            CheckingNum++;
            if (CheckingNum >= 3)
            {
                isChecking = false;
            }
        }
        else
        {
            BossValue value = data as BossValue;
            FamilyBossPopup.Show(value, BossHandler, transform.parent);
        }
        UpdateActivityState(5, data);
    }
    /// <summary>
    /// Popup callback mapping action names to requests: 'gold' inspires with 1 and 'diamond' with
    /// 2; unknown names do nothing.
    /// </summary>
    void BossHandler(string type, object data)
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

    void OnOpenTianxia(object data)
    {
        FamilyBattleTeamRankValue value = data as FamilyBattleTeamRankValue;
        // Only an alert shows while open_service_time is below open_day; otherwise the popup opens
        // under the city module rather than this screen's parent.
        if (value.open_service_time < value.open_day)
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_tianxiadiyiweikaifang"), null, 1.5f, 888);
        }else
        {
            FamilyTianxiaPopup.Show(data as FamilyBattleTeamRankValue, null, ModuleManager.City.transform);
        }
    }

    void OnOpenCityWar(object data)
    {
        FamilyCityPopup.Show(data, null, transform.parent);
    }

    void OnOpenCircle(object data)
    {
        if (isChecking)
        {
            CheckingNum++;
            if (CheckingNum >= 2)
            {
                isChecking = false;
            }
        }
        else
        {
            FamilyCirclePopup.Show(data as FamilyCircleValue, null, null);
        }
        UpdateActivityState(2, data);
    }
    /// <summary>
    /// Refreshes item 2 only, never opening a popup.
    /// </summary>
    void OnCircleCall(object data)
    {
        UpdateActivityState(2, data);
    }

    void OnOpenTask(object data)
    {
        if (isChecking)
        {
            CheckingNum++;
            if (CheckingNum >= 2)
            {
                isChecking = false;
            }
        }
        else
        {
            FamilyTaskPopup.Show(data as FamilyTaskValue, null, null);
        }
        UpdateActivityState(7, data);
    }
    void OnGetTask(object data)
    {
        UpdateActivityState(7, data);
    }
    void OnGetCityRedPoint(object data)
    {
        UpdateActivityState(6, data);
        CheckIfYanhui();
    }
    #endregion

    void OnClickActivity(string type, object data)
    {
        // A request sent during checking would have its reply counted instead of opening a popup.
        if (isChecking)
        {
            return;
        }
        AudioManager.PlaySound("switch_interface");
        XmlActivityOpen item = data as XmlActivityOpen;
        // Activity 4 opens the banquet screen directly; the others only send a request, and the
        // popup opens from the observer; ids without a case do nothing.
        switch (item.activity_id)
        {
            case 2:
                mModel.RequestOpenCircle();
                break;
            case 4:
                FamilyBanquetController.Show(null);
                break;
            case 5:
                mModel.RequestOpenBoss();
                break;
            case 6:
                mModel.RequestOpenCityWar(mModel.nowCityID);
                break;
            case 7:
                mModel.RequestOpenTask();
                break;
            case 8:
                mModel.RequestOpenTianxia();
                break;
        }
    }

    /// <summary>
    /// Searches the list's rendered item components on each call and passes data to each one whose
    /// XmlActivityOpen activity_id equals id; no match does nothing.
    /// </summary>
    void UpdateActivityState(int id, object data)
    {
        UIFamilyActivityItemRenderer[] items = mList.gameObject.GetComponentsInChildren<UIFamilyActivityItemRenderer>();
        for (int i = 0; i < items.Length; i++)
        {
            if ((items[i].Data as XmlActivityOpen).activity_id == id)
            {
                items[i].UpdateState(data);
            }
        }
    }
}
