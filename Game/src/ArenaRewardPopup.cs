/*
 * Shows the arena weekly-reward popup and counts down the time left in the current period. Show
 * instantiates the prefab, hands it to PopupManager and calls InvalidNow. Start binds the labels,
 * subscribes to two ArenaModel notifications and then calls RewardList. The
 * "Open_week_reward_view" notification passes an AthleticsRewardListValue to UpdateData.
 * UpdateData splits ctime into countdown fields, lays out the time labels, starts a one-second
 * timer and fills the reward list. A list click stores the item in mItem and asks the model to
 * receive it; "Update_week_reward_item" then runs UpdateItem, which shows what was granted.
 */
using UnityEngine;

public class ArenaRewardPopup : UIAutoCommitBehaviour
{
    private ArenaModel mModel;
    private AthleticsRewardListValue mValue;
    private AthleticsWeekRewardValue mItem;

    /// <summary>
    /// Remaining time split into parts. UpdateData sets these fields and UpdateTime decrements
    /// them, so both methods must keep seconds and minutes in 0-59 and hours in 0-23.
    /// </summary>
    private int mSeconds = 0;
    private int mMinute = 0;
    private int mHour = 0;
    private int mDay = 0;

    private UIListContent mListContent;
    private ListCollection mAchievementCollection;
    private UILabel mLblTitle;
    private UIButton mBtnClose;
    private UILabel mLblStart;
    private UILabel mLblEnd;
    private UILabel mLblStartTime;
    private UILabel mLblEndTime;
    private UILabel mLblExplain;
    private UILabel mLblWeek;
    private UILabel mLblWeekNum;
    private UISprite mSprIconTime;

    public static void Show(Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("ArenaRewardPopup", "Arena");
        GameObject go = (GameObject)(Instantiate(prefab));
        ArenaRewardPopup arenaRewardPopup = go.GetComponent<ArenaRewardPopup>();

        PopupManager.AddPopup(go, true, false, parent);

        arenaRewardPopup.InvalidNow();
    }

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArenaModel>();
        mModel.AddObserver("Open_week_reward_view", new NotificationObserver(UpdateData));
        mModel.AddObserver("Update_week_reward_item", new NotificationObserver(UpdateItem));

        mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaRewardItemRender", "Arena");
        mListContent.eventHandler = OnClickItem;

        mLblTitle = UnityHelper.GetLabel(transform, "LblTitle");
        mLblTitle.text = XmlModel.GetLanguage("arena_reward_title");

        mBtnClose = UnityHelper.GetButton(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnBtnClose);

        mLblStart = UnityHelper.GetLabel(transform, "LblStart");
        mLblEnd = UnityHelper.GetLabel(transform, "LblEnd");
        mLblStartTime = UnityHelper.GetLabel(transform, "LblStartTime");
        mLblEndTime = UnityHelper.GetLabel(transform, "LblEndTime");
        mLblExplain = UnityHelper.GetLabel(transform, "ScrollViewInfo/LblExplain");
        mLblExplain.text = XmlModel.GetLanguage("arena_reward_explain").Replace(@"\n", "\n");
        mLblWeek = UnityHelper.GetLabel(transform, "LblWeek");
        mLblWeek.text = XmlModel.GetLanguage("arena_reward_week_success");
        mLblWeekNum = UnityHelper.GetLabel(transform, "LblWeekNum");
        mLblWeekNum.text = mModel.mSuccessCount.ToString();
        mSprIconTime = UnityHelper.GetSprite(transform, "IconTime");
        // Both observers are registered above before this request, so a notification raised in
        // response reaches UpdateData and UpdateItem.
        mModel.RewardList();

        base.Start();
    }

    public void UpdateData(object data)
    {
        mValue = data as AthleticsRewardListValue;
        // ctime is in seconds. For example, 90061 gives 1 second and 1501 minutes. 1501 minutes
        // gives 25 hours and 1 minute, and 25 hours gives 1 day and 1 hour.
        mSeconds = mValue.ctime % 60;
        mMinute = mValue.ctime / 60;
        mHour = mMinute / 60;
        mMinute = mMinute % 60;
        mDay = mHour / 24;
        mHour = mHour % 24;

        mLblStart.text = XmlModel.GetLanguage("arena_activity_time");
        mLblStartTime.text = mValue.start_time + "—";
        mLblStartTime.text += mValue.end_time;

        mLblEnd.text = XmlModel.GetLanguage("arena_countdown_time");
        // Places the clock icon 5 units past the right edge of the countdown caption, using the
        // caption's current width.
        mSprIconTime.transform.localPosition = new Vector3(mLblEnd.transform.localPosition.x + mLblEnd.localSize.x + 5, mLblEnd.transform.localPosition.y); 

        // The day part appears only when at least one day remains. Fields are not zero-padded, so
        // 1 day 1:01:01 renders as "1D1:1:1" inside an NGUI colour tag that "[-]" closes.
        if (mDay > 0)
        {
            mLblEndTime.text = "[fa643c]" + mDay + "D";
            mLblEndTime.text += mHour;
        }
        else
        {
            mLblEndTime.text = "[fa643c]" + mHour;
        }
        mLblEndTime.text += ":" + mMinute;
        mLblEndTime.text += ":" + mSeconds;
        mLblEndTime.text += "[-]";

        // These positions depend on the label and icon sizes, so they are computed after the texts
        // above have been set.
        mLblStartTime.transform.localPosition = new Vector3(mLblStart.transform.localPosition.x + mLblStart.localSize.x, mLblStart.transform.localPosition.y + 3, 1);
        mLblEndTime.transform.localPosition = new Vector3(mSprIconTime.transform.localPosition.x + mSprIconTime.localSize.x + 5, mSprIconTime.transform.localPosition.y);

        // Schedules the first tick. UpdateTime removes and re-adds itself on each tick, so the
        // countdown advances one second at a time.
        UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1.0f, 1);

        mAchievementCollection = new ListCollection();
        for (int i = 0; i < mValue.athleticsWeekReward.Length; i ++)
        {
            // Gives each entry its 1-based position in the server's order before it goes into the
            // list.
            mValue.athleticsWeekReward[i].num = i + 1;
            mAchievementCollection.Add(mValue.athleticsWeekReward[i]);
        }

        mListContent.DataProvider = mAchievementCollection;
        mListContent.InvalidAnimateNow(2);
    }

    public void UpdateItem(object data = null)
    {
        // Acts on the row stored by OnClickItem, marks it opened and refreshes only that row in
        // the list.
        mItem.open_reward = 1;
        mListContent.DataProvider.UpdateItem(mItem);
    
        XmlFighterWeekReward xmlAthleticsWeekReward = XmlModel.Get("XmlFighterWeekReward", mItem.id) as XmlFighterWeekReward;
       
        // The second '_'-separated part of the condition string is inserted into the localized
        // condition text.
        string[] mCondition = xmlAthleticsWeekReward.condition.Split('_');

        string str = string.Format(XmlModel.GetLanguage("arena_reward_condition"), mCondition[1]);

        string[] rewards = new string[1];
        // Builds a single reward entry in the form "bid,0,num" for RewardPopup.
        rewards[0] = mItem.reward.bid + ",0," + mItem.reward.num;
        RewardPopup.Show(rewards, str, true, null, false, true);
    }

    public void UpdateTime()
    {
	   // The handler is removed first and re-added at the end, so at most one registration exists.
	   // When all parts reach zero it returns before re-adding, which stops the countdown.
	   UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);

       if (mSeconds == 0 && mMinute == 0 && mHour == 0 && mDay == 0)
       {
            return;
        }
        // Borrows down the chain. For example, 0D 1:0:0 becomes 0:59:59, and 1D0:0:0 becomes
        // 0D23:59:59, which then displays without a day prefix.
        mSeconds--;
        if (mSeconds < 0)
        {
            mSeconds = 59;
            mMinute--;
            if (mMinute < 0)
            {
                mMinute = 59;
                mHour--;
                if (mHour < 0)
                {
                    mHour = 23;
                    mDay--;
                }
            }
        }

        if (mDay > 0)
        {
            mLblEndTime.text = "[fa643c]" + mDay + "D";
            mLblEndTime.text += mHour;
        }
        else
        {
            mLblEndTime.text = "[fa643c]" + mHour;
        }
        mLblEndTime.text += ":" + mMinute;
        mLblEndTime.text += ":" + mSeconds;
        mLblEndTime.text += "[-]";

        UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1.0f, 1);
    }

    public void OnBtnClose()
    {
        AudioManager.PlayCloseSound();
        mModel.RemoveObserver("Open_week_reward_view", new NotificationObserver(UpdateData));
        mModel.RemoveObserver("Update_week_reward_item", new NotificationObserver(UpdateItem));

        // Stops the countdown before the popup is removed, so no further tick touches its labels.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);

        PopupManager.RemovePopup(gameObject, true);
    }

    public void OnClickItem(string type, object data)
    {
        // The clicked row is kept so that UpdateItem can update and describe it when the model
        // confirms the claim.
        mItem = data as AthleticsWeekRewardValue;
        mModel.ReceiveReward(mItem.id);
    }
}
