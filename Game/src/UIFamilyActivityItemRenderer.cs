/*
 * Shows one family activity row built from an XmlActivityOpen record: its name, a background
 * sprite chosen by activity id, a lock hint when family or user level falls short, a state label
 * and a red-dot sprite. Start caches both models and the child widgets and routes clicks on the
 * row to OnClickItem. CommitData fills the row, and for activity ids 4 and 8 it stores a tick
 * snapshot in severTime that the UpdateTime* methods turn into server time to test a weekly or
 * daily window. UpdateState is public and takes several server value types to refresh the label
 * and red dot from outside. A click is forwarded as "clickItem" only when both level requirements
 * are met, and it then hides the red dot.
 */
using System;
using UnityEngine;

public class UIFamilyActivityItemRenderer : UIItemRenderer
{
    /// <summary>
    /// Its isFamilyActivityTip flag is raised by UpdateState when circle or task data turns the red
    /// dot on; nothing here clears it.
    /// </summary>
    private GlobalModel mGlobalModel;

    private FamilyModel mModel;

    private UISprite mSprBack;

    private UILabel mLblFamilyLevel;

    private UILabel mLblName;

    private UILabel mLblState;

    private GameObject mGoBack;

    /// <summary>
    /// Tick snapshot taken in CommitData. The window checks read this value rather than the live
    /// clock, so the state stays as it was judged at commit time until the next commit.
    /// </summary>
    private long severTime;

    /// <summary>
    /// Red-dot sprite, switched on and off by the time-window checks, UpdateState and a successful
    /// click.
    /// </summary>
    private UISprite mSprPoint;

    /// <summary>
    /// Looks up widgets by child path under this transform and makes a click anywhere on the row's
    /// root object call OnClickItem.
    /// </summary>
    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSprBack = UnityHelper.GetSprite(transform, "BackGround");
        mLblFamilyLevel = UnityHelper.GetLabel(transform, "FamilyLevel");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblState = UnityHelper.GetLabel(transform, "State");
        mGoBack = UnityHelper.GetObject(transform, "LevelBack");
        mSprPoint = UnityHelper.GetSprite(transform, "Point");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    protected void OnDestroy()
    {
    }

    /// <summary>
    /// Ignores the click under the same conditions that make CommitData show a lock hint: family
    /// level below open_lv, or user level below lv_limit. Otherwise it raises "clickItem" with the
    /// whole record and hides the red dot.
    /// </summary>
    private void OnClickItem(GameObject go)
    {
        var xmlActivityOpen = mData as XmlActivityOpen;
        if (mModel.selfFamilyValue.familyVO.Level < xmlActivityOpen.open_lv ||
            GlobalModel.GetUser().level < xmlActivityOpen.lv_limit)
        {
            return;
        }

        eventHandler.Invoke("clickItem", mData);
        mSprPoint.gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: with open_lv 5 and family level 3, the label shows the family-level requirement,
    /// LevelBack is shown, and the state label is left untouched. A null familyVO falls through to
    /// the else branch, the same as a family that meets the requirement.
    /// </summary>
    protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }

        var xmlActivityOpen = mData as XmlActivityOpen;
        mLblName.text = xmlActivityOpen.activity_name;
        if (mModel.selfFamilyValue.familyVO != null &&
            mModel.selfFamilyValue.familyVO.Level < xmlActivityOpen.open_lv)
        {
            mLblFamilyLevel.text = string.Format(
                XmlModel.GetLanguage("family_activityOpenFamilyLevel"),
                xmlActivityOpen.open_lv
            );
            mGoBack.SetActive(true);
        }
        else
        {
            mLblFamilyLevel.text = string.Empty;
            mGoBack.SetActive(false);
            // The snapshot must be taken before UpdateStateByTime, because the window checks
            // convert severTime into server time.
            severTime = TimeHelper.ticks;
            if (xmlActivityOpen.activity_id == 4 ||
                xmlActivityOpen.activity_id == 8)
            {
                UpdateStateByTime(xmlActivityOpen.activity_id);
            }

            // Runs after the time check, so a user-level shortfall replaces the label cleared
            // above, while the state text and red dot chosen by the time check stay as they are.
            if (GlobalModel.GetUser().level < xmlActivityOpen.lv_limit)
            {
                mLblFamilyLevel.text = string.Format(
                    XmlModel.GetLanguage("family_activityOpenLevel"),
                    xmlActivityOpen.lv_limit
                );
                mGoBack.SetActive(true);
            }
        }

        // Set on both branches. For example, activity_id 8 selects the sprite "activity_8".
        mSprBack.spriteName = "activity_" + xmlActivityOpen.activity_id;
    }

    /// <summary>
    /// Acts on the runtime type of data. Any type not matched below, including null, changes
    /// nothing.
    /// </summary>
    public void UpdateState(object data)
    {
        if (data is BossValue)
        {
            var bossValue = data as BossValue;
            // An Open_flag of 1 shows the state text and red dot, and every other value clears
            // both.
            if (bossValue.Open_flag == 1)
            {
                mLblState.text = XmlModel.GetLanguage("family_tianxiaTimeEnd");
                mSprPoint.gameObject.SetActive(true);
            }
            else
            {
                mLblState.text = string.Empty;
                mSprPoint.gameObject.SetActive(false);
            }
        }
        else if (data is FamilyCircleValue)
        {
            var familyCircleValue = data as FamilyCircleValue;
            // Shows the number of sign entries over a fixed 5, so three entries read "3/5". A null
            // or empty array clears the label.
            if (familyCircleValue.circle.Sign_array != null && familyCircleValue.circle.Sign_array.Length > 0)
            {
                mLblState.text = familyCircleValue.circle.Sign_array.Length + "/5";
            }
            else
            {
                mLblState.text = string.Empty;
            }

            // Compares only the calendar date of cold_time with the current server time. Any hour
            // on the same day hides the dot, and any other day shows it and raises the global tip
            // flag.
            DateTime dateTime = TimeHelper.GetServerTime(familyCircleValue.actionResult.cold_time);
            DateTime serverTime = TimeHelper.GetServerTime();
            if (dateTime.Year == serverTime.Year && dateTime.Month == serverTime.Month && dateTime.Day == serverTime.Day)
            {
                mSprPoint.gameObject.SetActive(false);
            }
            else
            {
                mSprPoint.gameObject.SetActive(true);
                mGlobalModel.isFamilyActivityTip = true;
            }
        }
        else if (data is FamilyTaskValue)
        {
            var familyTaskValue = data as FamilyTaskValue;
            // A task with Task_id above 0 shows the state text and red dot and raises the global
            // tip flag. A missing Info, or an id of 0 or less, clears both.
            if (familyTaskValue != null && familyTaskValue.Info != null && familyTaskValue.Info.Task_id > 0)
            {
                mLblState.text = XmlModel.GetLanguage("family_tianxiaTimeEnd");
                mSprPoint.gameObject.SetActive(true);
                mGlobalModel.isFamilyActivityTip = true;
            }
            else
            {
                mLblState.text = string.Empty;
                mSprPoint.gameObject.SetActive(false);
            }
        }
        else if (data is BattleCityRedPointValue)
        {
            var battleCityRedPointValue = data as BattleCityRedPointValue;
            var joinBattleRedNum = 0;
            var incomeRedNum = 0;
            // Counts entries whose Red value is nonzero in each of the two arrays. A nonzero count
            // in either one shows the red dot, and this branch leaves the state label as it is.
            for (var i = 0; i < battleCityRedPointValue.List_vo.Red_joinBattle.Length; i++)
            {
                if (battleCityRedPointValue.List_vo.Red_joinBattle[i].Red != 0)
                {
                    joinBattleRedNum++;
                }
            }

            for (var j = 0; j < battleCityRedPointValue.List_vo.Red_income.Length; j++)
            {
                if (battleCityRedPointValue.List_vo.Red_income[j].Red != 0)
                {
                    incomeRedNum++;
                }
            }

            if (joinBattleRedNum > 0 || incomeRedNum > 0)
            {
                mSprPoint.gameObject.SetActive(true);
            }
            else
            {
                mSprPoint.gameObject.SetActive(false);
            }
        }
        else if (data is bool)
        {
            // A bare bool sets the red dot directly.
            mSprPoint.gameObject.SetActive((bool) data);
        }
    }

    /// <summary>
    /// Maps ids 4, 6 and 8 to their window checks, and any other id does nothing.
    /// </summary>
    private void UpdateStateByTime(int id)
    {
        if (id == 4)
        {
            UpdateTimeTemple();
        }
        else if (id == 6)
        {
            UpdateTimeCityWar();
        }
        else if (id == 8)
        {
            UpdateTimeTianxia();
        }
    }

    /// <summary>
    /// The window covers hours 12 and 13 of the snapshot's server time: 13:59 is inside and 14:00
    /// is outside. Inside it, the red dot also needs family and user level to meet table record 4.
    /// </summary>
    private void UpdateTimeTemple()
    {
        var serverTime = TimeHelper.GetServerTime(severTime);
        if (serverTime.Hour >= 12 && serverTime.Hour < 14)
        {
            mLblState.text = XmlModel.GetLanguage("family_tianxiaTimeEnd");
            var xmlActivityOpen = XmlModel.Get<XmlActivityOpen>(4);
            if (mModel.selfFamilyValue.familyVO != null &&
                mModel.selfFamilyValue.familyVO.Level >= xmlActivityOpen.open_lv &&
                GlobalModel.GetUser().level >= xmlActivityOpen.lv_limit)
            {
                mSprPoint.gameObject.SetActive(true);
            }
            else
            {
                mSprPoint.gameObject.SetActive(false);
            }
        }
        else
        {
            mLblState.text = string.Empty;
            mSprPoint.gameObject.SetActive(false);
        }
    }

    private void UpdateTimeCityWar()
    {
        var serverTime = TimeHelper.GetServerTime(severTime);
        // Opens at 19:45 and closes at 21:00. For example, 19:44 clears the label and dot, while
        // 19:45 and 20:59 go on to the weekday test.
        if (serverTime.Hour < 19 || (serverTime.Hour == 19 && serverTime.Minute < 45))
        {
            mLblState.text = string.Empty;
            mSprPoint.gameObject.SetActive(false);
            return;
        }

        if (serverTime.Hour >= 21)
        {
            mLblState.text = string.Empty;
            mSprPoint.gameObject.SetActive(false);
            return;
        }

        // if include Tuesday Thursday Sunday
        if ((serverTime.DayOfWeek == DayOfWeek.Tuesday) ||
            (serverTime.DayOfWeek == DayOfWeek.Thursday) ||
            (serverTime.DayOfWeek == DayOfWeek.Sunday))
        {
            mLblState.text = XmlModel.GetLanguage("family_tianxiaTimeEnd");
            var xmlActivityOpen = XmlModel.Get<XmlActivityOpen>(6);
            // Besides the levels from table record 6, the red dot here also needs the user's
            // place_id to be at least this threshold.
            if (GlobalModel.GetUser().place_id >= 13000003 &&
                mModel.selfFamilyValue.familyVO.Level >= xmlActivityOpen.open_lv &&
                GlobalModel.GetUser().level >= xmlActivityOpen.lv_limit)
            {
                mSprPoint.gameObject.SetActive(true);
            }
            else
            {
                mSprPoint.gameObject.SetActive(false);
            }
        }
        else // others
        {
            mLblState.text = string.Empty;
            mSprPoint.gameObject.SetActive(false);
        }
    }

    private void UpdateTimeTianxia()
    {
        var serverTime = TimeHelper.GetServerTime(severTime);
        // Only hour 20 on a Saturday, that is 20:00 to 20:59 in server time, counts as inside the
        // window.
        if (serverTime.Hour == 20 && serverTime.DayOfWeek == DayOfWeek.Saturday)
        {
            mLblState.text = XmlModel.GetLanguage("family_tianxiaTimeEnd");
            var xmlActivityOpen = XmlModel.Get<XmlActivityOpen>(8);
            if (mModel.selfFamilyValue.familyVO != null &&
                mModel.selfFamilyValue.familyVO.Level >= xmlActivityOpen.open_lv &&
                GlobalModel.GetUser().level >= xmlActivityOpen.lv_limit)
            {
                mSprPoint.gameObject.SetActive(true);
            }
            else
            {
                mSprPoint.gameObject.SetActive(false);
            }
        }
        else
        {
            mLblState.text = string.Empty;
            mSprPoint.gameObject.SetActive(false);
        }
    }
}
