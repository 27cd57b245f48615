/*
 * Runs the glory window with three tabs: a number-one ranking, an arena ranking and a king view.
 * InitView finds the widgets, registers observers and requests the arena and title data. Replies
 * arrive at OpenArenaRanking, OpenNumberOneRanking and OnGetTitleSucceed, which rebuild the rows
 * or store the data, and the ranking handlers then call ChangeView. ChangeView's type number sets
 * what is visible: 1 is the king view, 2 the number-one ranking and 3 the arena ranking. OnToggle
 * compares the clicked tab with ActionToggleName to ignore the open tab. When the number-one reply
 * has no list, a countdown to the next match is shown and refreshed by an UpdateManager timer;
 * leaving that tab or OnDestroy removes the timer.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GloryController : Window
{
    private GloryModel mModel;

    private UIListContent mUIListContent;
    private ListCollection mListCollection;
  
    private ArenaModel mArenaModel;

	/// <summary>
	/// Widget lookups and observer registrations come before the OpenPlayerRanking and DoGetTitle
	/// requests at the end. That way the handlers and the widgets they touch are in place before
	/// any reply is handled.
	/// </summary>
	protected override void InitView()
	{
        HideTab();
        title = XmlModel.GetLanguage("glory_title");

        mModel = ModelManager.GetModel<GloryModel>();
        mModel.AddObserver("number_one_ranking_info", new NotificationObserver(OpenNumberOneRanking));
        mBigMapModel = ModelManager.GetModel<BigMapModel>();
        mBigMapModel.AddObserver("GetTitleSucceed", new NotificationObserver(OnGetTitleSucceed));

        mArenaRankingItems = new List<UIGloryArenaRankingItemRender>();
        mNumberOneRankingItems = new List<UIGloryNumberOneRankingItemRender>();
        mArenaGrid = UnityHelper.Get<UIGrid>(transform, "Panel/ScrollView/ArenaGrid");
        mNumberOneGrid = UnityHelper.Get<UIGrid>(transform, "Panel/ScrollView/NumberOneGrid");
        mArenaModel = ModelManager.GetModel<ArenaModel>();
        mArenaModel.AddObserver("Open_ranking_view", new NotificationObserver(OpenArenaRanking));

        mLblShowNumberOnePKTime = UnityHelper.GetObject(transform, "Panel/Label").GetComponent<UILabel>();
        mLblShowNumberOnePKTime.text = string.Empty;

        mLblBtnNumberOneRanking = UnityHelper.GetLabel(transform, "Panel/Toggle0/Label");
        mLblBtnArenaRanking = UnityHelper.GetLabel(transform, "Panel/Toggle1/Label");
        mLblBtnKing = UnityHelper.GetLabel(transform, "Panel/Toggle2/Label");
        mLblBtnNumberOneRanking.text = XmlModel.GetLanguage("glory_toggle0");
        mLblBtnArenaRanking.text = XmlModel.GetLanguage("glory_toggle1");
        mLblBtnKing.text = XmlModel.GetLanguage("glory_toggle2");

        mBtnNumberOneRanking = UnityHelper.GetObject(transform, "Panel/Toggle0/Button").GetComponent<UIToggle>();
        mBtnArenaRanking = UnityHelper.GetObject(transform, "Panel/Toggle1/Button").GetComponent<UIToggle>();
        mBtnKing = UnityHelper.GetObject(transform, "Panel/Toggle2/Button").GetComponent<UIToggle>();
        // All three toggles share OnToggle, which tells them apart by the name of the clicked
        // button's parent object.
        UIEventListener.Get(mBtnNumberOneRanking.gameObject).onClick = OnToggle;
        UIEventListener.Get(mBtnArenaRanking.gameObject).onClick = OnToggle;
        UIEventListener.Get(mBtnKing.gameObject).onClick = OnToggle;

        mFirstRankDetail = UnityHelper.GetObject(transform, "Panel/ScrollView/FirstRankDetail");
        mGloryNumberOneFirstView = UnityHelper.Get<GloryNumberOneFirstView>(mFirstRankDetail, "GloryNumberOneFirstView");
        mGloryArenaFirstView = UnityHelper.Get<GloryArenaFirstView>(mFirstRankDetail, "GloryArenaFirstView");

        mGloryKingView = UnityHelper.Get<GloryKingView>(transform, "Panel/GloryKingView");
       
        mPanel = UnityHelper.Get<UIPanel>(transform, "Panel/ScrollView");
        
        // Arena data is requested at start because ActionToggleName begins as "Toggle1". Clicks on
        // that tab are ignored until another tab has been chosen, so this call is what fills the
        // default view.
        mArenaModel.OpenPlayerRanking();

        // The title list is fetched now so the king view already has its value when Toggle2 is
        // chosen. If the reply has not arrived yet, the king view is given null and shows its
        // empty state.
        mBigMapModel.DoGetTitle();

    }

    /// <summary>
    /// Unregisters the three observers added in InitView and the countdown timer that
    /// OpenNumberOneRanking or OnToggle may have added.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("number_one_ranking_info", new NotificationObserver(OpenNumberOneRanking));
        }
        if (mArenaModel != null)
        {
            mArenaModel.RemoveObserver("Open_ranking_view", new NotificationObserver(OpenArenaRanking));
        }
        if (mBigMapModel != null)
        {
            mBigMapModel.RemoveObserver("GetTitleSucceed", new NotificationObserver(OnGetTitleSucceed));
        }
        UpdateManager.GetInstance().RemoveTimerHandler(UpdatePKTime);
    }
    
    private BigMapModel mBigMapModel;
    private BigMapWangChengTitleListValue mBigMapWangChengTitleListValue;
    /// <summary>
    /// Stores the entry with titleId 1; if several match, the last one wins. If the reply is null,
    /// empty or has no such entry, the previous value stays. The value is only pushed to the king
    /// view when ChangeView(1) runs.
    /// </summary>
    private void OnGetTitleSucceed(object data)
    {
        BigMapWangChengTitleListValue[] data_list = data as BigMapWangChengTitleListValue[];
        if (data_list != null && data_list.Length > 0)
        {
            foreach (BigMapWangChengTitleListValue value in data_list)
            {
                if (value.titleId == 1)
                {
                    mBigMapWangChengTitleListValue = value;
                }
            }
        }
    }

    /// <summary>
    /// A non-null value lets OnToggle reopen the arena tab from this stored reply instead of
    /// sending a new request.
    /// </summary>
    private EnterAthleticsValue mArenaRankingValue;
    /// <summary>
    /// The player with order_num 1 goes to the separate leader view and every other player gets a
    /// row in the arena grid. Rows from an earlier reply are removed before the new rows are added.
    /// </summary>
    private void OpenArenaRanking (object data)
    {
        mArenaRankingValue = data as EnterAthleticsValue;

        mListCollection = new ListCollection();

        for (int j = 0; j < mArenaRankingItems.Count; j++)
        {
            NGUITools.Destroy(mArenaRankingItems[j].gameObject);
        }
        mArenaRankingItems.Clear();

        // If no entry has order_num 1, mGloryArenaFirstView keeps the data from an earlier reply
        // and is still shown by ChangeView(3).
        for (int i = 0; i < mArenaRankingValue.defianter.Length; i++)
        {
            if (mArenaRankingValue.defianter[i].order_num != 1)
            {
                GameObject goUIArenaRankingItemRender = AssetManager.LoadAtModule("GloryArenaRankingItemRender", "Glory");
                GameObject goArenaRankingItem = GameObject.Instantiate(goUIArenaRankingItemRender) as GameObject;
                // The row is parented to the grid first, then its scale and position are reset, so
                // it starts at unit scale. The grid places it when it repositions.
                goArenaRankingItem.transform.parent = mArenaGrid.transform;
                goArenaRankingItem.transform.localScale = Vector3.one;
                goArenaRankingItem.transform.localPosition = Vector3.zero;

                UIGloryArenaRankingItemRender item = goArenaRankingItem.GetComponent<UIGloryArenaRankingItemRender>();
                item.Data = mArenaRankingValue.defianter[i];
                mArenaRankingItems.Add(item);
            }
            else
            {
                mGloryArenaFirstView.Data = mArenaRankingValue.defianter[i];
                mGloryArenaFirstView.InvalidNow();
            }                                  
        }

        // Makes the grid lay out the rows that were just added.
        mArenaGrid.repositionNow = true;
        // Switches the visible content to the arena view on every reply, whichever toggle is
        // currently active.
        ChangeView(3);
    }

    private RankBattleTeamInfoValue mNumberOneRanking;
    /// <summary>
    /// Match start time in ConvertDateTimeInt units. The countdown shown is mNextTime minus
    /// GetServerTimeTicks.
    /// </summary>
    private int mNextTime;
    private System.DateTime pkTime;
    /// <summary>
    /// Parent name of the toggle whose tab is open. It starts as "Toggle1" to match the arena view
    /// that InitView requests.
    /// </summary>
    private string ActionToggleName = "Toggle1";
    private void OpenNumberOneRanking(object data)
    {
        mNumberOneRanking = data as RankBattleTeamInfoValue;

        mListCollection = new ListCollection();

        for (int j = 0; j < mNumberOneRankingItems.Count; j++)
        {
            NGUITools.Destroy(mNumberOneRankingItems[j].gameObject);
        }
        mNumberOneRankingItems.Clear();

        // A null list_vo means there is no ranking yet. The window then shows a countdown to the
        // next match instead of rows.
        if (mNumberOneRanking.list_vo == null)
        {
            DateTime now = TimeHelper.GetServerTime();
            // Matches are at 20:00 on Wednesday and Saturday. At 20:00 or later the date moves
            // forward a day, then on to the next Wednesday or Saturday.
            if (now.Hour >= 20)
            {
                now = now.AddDays(1);
            }
            // Example: Thursday 21:00 moves to Friday and the loop stops on Saturday, giving
            // Saturday 20:00. Wednesday 19:00 stays on Wednesday, giving 20:00 that same day.
            // Wednesday 20:30 moves to Thursday, then on to Saturday.
            while (now.DayOfWeek != DayOfWeek.Wednesday && now.DayOfWeek != DayOfWeek.Saturday)
            {
                now = now.AddDays(1);
            }
            pkTime = new DateTime(now.Year, now.Month, now.Day, 20, 0, 0);
            long i = TimeHelper.ConvertDateTimeInt(pkTime) - TimeHelper.ConvertDateTimeInt(TimeHelper.GetServerTime());
            if (i < 0)
            {
                pkTime = new DateTime(now.Year+1, now.Month, now.Day, 20, 0, 0);
                i = TimeHelper.ConvertDateTimeInt(pkTime) - TimeHelper.ticks;
            }
            mNextTime = (int)TimeHelper.ConvertDateTimeInt(pkTime);

            // The countdown text is drawn once here, then redrawn by UpdatePKTime through the
            // timer. The return below skips row building.
            mLblShowNumberOnePKTime.text = string.Format(XmlModel.GetLanguage("glory_time"), TimeHelper.GetStringAllHour(mNextTime - (int)TimeHelper.GetServerTimeTicks()));
            UpdateManager.GetInstance().AddTimerHandler(UpdatePKTime, 1f, -1);

            ChangeView(2);
            return;
        }

        // Rank comes from list position: index 0 becomes rank 1 and fills the leader view, and
        // index 2 becomes rank 3 in a row. mRanking is written back into each entry because
        // GloryNumberOneFirstView looks up its reward by that rank.
        for (int i = 0; i < mNumberOneRanking.list_vo.Length; i++)
        {
            mNumberOneRanking.list_vo[i].mRanking = i + 1;
            if (mNumberOneRanking.list_vo[i].mRanking != 1)
            {
                GameObject goUINumberOneRankingItemRender = AssetManager.LoadAtModule("GloryNumberOneRankingItemRender", "Glory");
                GameObject goNumberOneRankingItem = GameObject.Instantiate(goUINumberOneRankingItemRender) as GameObject;
                goNumberOneRankingItem.transform.parent = mNumberOneGrid.transform;
                goNumberOneRankingItem.transform.localScale = Vector3.one;
                goNumberOneRankingItem.transform.localPosition = Vector3.zero;

                UIGloryNumberOneRankingItemRender item = goNumberOneRankingItem.GetComponent<UIGloryNumberOneRankingItemRender>();
                item.Data = mNumberOneRanking.list_vo[i];
                mNumberOneRankingItems.Add(item);
            }
            else
            {                
                mGloryNumberOneFirstView.Data = mNumberOneRanking.list_vo[i];
                mGloryNumberOneFirstView.InvalidNow();
            }
        }

        mNumberOneGrid.repositionNow = true;
        ChangeView(2);
    }

    #region 界面逻辑
    private UILabel mLblBtnNumberOneRanking;
    private UILabel mLblBtnArenaRanking;
    private UILabel mLblBtnKing;
    private UIToggle mBtnNumberOneRanking;
    private UIToggle mBtnArenaRanking;
    private UIToggle mBtnKing;
    private UILabel mLblShowNumberOnePKTime;
    private GameObject mFirstRankDetail;

    private GloryNumberOneFirstView mGloryNumberOneFirstView;
    private GloryArenaFirstView mGloryArenaFirstView;

    private GloryKingView mGloryKingView;

    private UIGrid mArenaGrid;
    private UIGrid mNumberOneGrid;

    private List<UIGloryArenaRankingItemRender> mArenaRankingItems;
    private List<UIGloryNumberOneRankingItemRender> mNumberOneRankingItems;

    private UIPanel mPanel;
   
    /// <summary>
    /// Each branch does nothing when the clicked tab already equals ActionToggleName, so repeated
    /// clicks neither re-request data nor add the timer again.
    /// </summary>
    private void OnToggle(GameObject obj)
    {
        AudioManager.PlaySound("switch_interface");
        if (obj.transform.parent.name.Equals("Toggle2"))
        {
            if (!obj.transform.parent.name.Equals(ActionToggleName))
            {
                ActionToggleName = obj.transform.parent.name;
                mLblShowNumberOnePKTime.text = string.Empty;
                // The countdown belongs only to the number-one tab, so switching to the king tab
                // clears the label and removes the timer.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdatePKTime);
                ChangeView(1);
            }
        }
        else if (obj.transform.parent.name.Equals("Toggle0"))
        {
            if (!obj.transform.parent.name.Equals(ActionToggleName))
            {
                // Resets the scroll panel's clip offset and the positions of the panel, the grid
                // and the leader area, so the list opens at its top layout each time.
                mPanel.clipOffset = new Vector2(0, 0);
                mPanel.transform.localPosition = new Vector3(0, -62, 0);
                mNumberOneGrid.transform.localPosition = new Vector3(0, -36.5f);
                mFirstRankDetail.transform.localPosition = new Vector3(0, 232);
                ActionToggleName = obj.transform.parent.name;               
                // Data is requested only the first time. After that the stored reply is shown
                // again, and the timer is re-added because leaving this tab removed it.
                if (mNumberOneRanking == null)
                {
                    mModel.NumberOneRankingInfo();
                }
                else
                {
                    mLblShowNumberOnePKTime.text = string.Format(XmlModel.GetLanguage("glory_time"), TimeHelper.GetStringAllHour(mNextTime - (int)TimeHelper.GetServerTimeTicks()));
                    UpdateManager.GetInstance().AddTimerHandler(UpdatePKTime, 1f, -1);
                    ChangeView(2);
                }
            }
        }
        else if (obj.transform.parent.name.Equals("Toggle1"))
        {
            if (!obj.transform.parent.name.Equals(ActionToggleName))
            {
                mPanel.clipOffset = new Vector2(0, 0);
                mPanel.transform.localPosition = new Vector3(0, -62, 0);
                mArenaGrid.transform.localPosition = new Vector3(0, -36.5f);
                mFirstRankDetail.transform.localPosition = new Vector3(0, 232f);
                ActionToggleName = obj.transform.parent.name;

                // As with the number-one tab, a request is sent only while no arena reply is
                // stored.
                if (mArenaRankingValue == null)
                {
                    mArenaModel.OpenPlayerRanking();
                }
                else
                {
                    ChangeView(3);
                }

                mLblShowNumberOnePKTime.text = string.Empty;
                UpdateManager.GetInstance().RemoveTimerHandler(UpdatePKTime);
            }
        }
    }

    /// <summary>
    /// The scroll panel and leader area are shown for types 2 and 3. On type 2, the leader view
    /// shows only when the reply has a list and the countdown label only when it has none, so
    /// before any reply neither is visible.
    /// </summary>
    private void ChangeView(int type)
    {
        mFirstRankDetail.SetActive(type != 1);
        mPanel.gameObject.SetActive(type != 1);

        mGloryKingView.gameObject.SetActive(type == 1);
        if (type == 1)
        {
            // The king view gets the current title value each time the tab opens; this is null if
            // no title with id 1 has been received.
            mGloryKingView.Data = mBigMapWangChengTitleListValue;
            mGloryKingView.InvalidNow();
        }

        mNumberOneGrid.gameObject.SetActive(type == 2);
        mGloryNumberOneFirstView.gameObject.SetActive(type == 2 && mNumberOneRanking != null && mNumberOneRanking.list_vo != null);
        mLblShowNumberOnePKTime.gameObject.SetActive(type == 2 && mNumberOneRanking != null && mNumberOneRanking.list_vo == null);

        mArenaGrid.gameObject.SetActive(type == 3);
        mGloryArenaFirstView.gameObject.SetActive(type == 3);
    }

    /// <summary>
    /// Called by the UpdateManager timer. It recomputes only the remaining time from the fixed
    /// mNextTime, so the match date is not worked out again each tick.
    /// </summary>
    private void UpdatePKTime()
    {
        mLblShowNumberOnePKTime.text = string.Format(XmlModel.GetLanguage("glory_time"), TimeHelper.GetStringAllHour(mNextTime - (int)TimeHelper.GetServerTimeTicks()));
    }
    #endregion
}
