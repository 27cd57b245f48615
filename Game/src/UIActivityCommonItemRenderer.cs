/// <summary>
/// Shared reward row for many activity types: it switches on the runtime type of mData to fill the
/// title, rewards, claim state and, for some types, the progress bar.
/// </summary>
public class UIActivityCommonItemRenderer : UIItemRenderer
{
    /// <summary>
    /// These widgets stay null until Start has looked them up by child path, and CommitData,
    /// SetButton and SetProcess use them without null checks.
    /// </summary>
    protected UILabel mLblTitle;
    protected UIAddSpriteAtLabel mRefreshSprite;
    protected UIButton mBtnGet;
    protected UILabel mLblGet;
    protected UILabel mLbFinish;
    protected UILabel mLblPro;
    protected UISlider mProcess;
    protected UIListContent mList;
    /// <summary>
    /// Cleared only inside the non-null branch of CommitData, so a fill with null mData leaves it
    /// true.
    /// </summary>
    private bool mIsFirstRefresh = true;

    /// <summary>
    /// Indexed by the quality value from the server; values outside 0–6 throw.
    /// </summary>
    private static string[] QUALITY = { "E", "D", "C", "B", "A", "S", "SS" };

    protected override void Start()
    {
        // The title label has to be found first, because the sprite helper on the next step is
        // read from that label's own GameObject by component name; if that component is absent,
        // the as-cast gives null rather than throwing.
        mLblTitle = UnityHelper.GetLabel(transform, "lbTitle");
        mRefreshSprite = (mLblTitle.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel);
        mBtnGet = UnityHelper.GetButton(transform, "btnGet");
        // The click is registered once here and routes to ClickGetAward, which chooses the
        // outgoing event from mData's type.
        EventDelegate.Add(mBtnGet.onClick, ClickGetAward);
        // The claim text label is searched under the button, not under the row root.
        mLblGet = UnityHelper.GetLabel(mBtnGet, "Label");
        mLbFinish = UnityHelper.GetLabel(transform, "background/lbFinish");
        mLblPro = UnityHelper.GetLabel(transform, "lbProgress");
        mProcess = UnityHelper.Get<UISlider>(transform, "lbProgress/process");
        mList = UnityHelper.Get<UIListContent>(transform, "ItemPanel/ScrollView/ListContent");
        // Each reward cell is built from the ItemItemRender asset in the Controls module, and cell
        // events from the list go to ShowItemDesc.
        mList.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mList.eventHandler = ShowItemDesc;

        // base.Start runs last, after every widget and the list renderer are in place.
        base.Start();
    }

    /// <summary>
    /// Rebuilds the row from mData on each call: the first matching type in the else-if chain fills
    /// the title from a language key, copies its reward array into a new ListCollection for the
    /// list, sets the claim state, and for some types writes the progress text and bar. A non-null
    /// type matched by no branch changes nothing except the sprite refresh step at the end.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            // The first matching test wins, so the order of these type tests only matters if one
            // data type derives from another.
            if (mData is ThreeCollectionAllListValue)
            {
                ThreeCollectionAllListValue value = mData as ThreeCollectionAllListValue;
                // The threshold value.data.id is used as both the title number and the progress
                // target.
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_three_title" + value.id), StringHelper.FormatNumber(value.data.id));
                // A new collection on every fill replaces the previous provider, so a reused row
                // shows only the new rewards.
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.data.reward.Length; i++)
                {
                    ies.Add(value.data.reward[i]);
                }
                mList.DataProvider = ies;
                SetButton(value.data.cstat);
                // For example, curnum 1500 against a threshold of 3000 gives both numbers through
                // FormatNumber in the text and a bar at 0.5.
                mLblPro.text = "(" + StringHelper.FormatNumber(value.data.curnum) + "/" + StringHelper.FormatNumber(value.data.id) + ")";
                SetProcess(value.data.curnum, value.data.id);
            }
            else if (mData is PayAccActivityListData)
            {
                PayAccActivityListData value = mData as PayAccActivityListData;
                // An activityNum of 1 picks the pay title key, and any other value picks the cost
                // key; value.value.gold is the tier amount shown in the title.
                mLblTitle.text = string.Format(XmlModel.GetLanguage(value.activityNum == 1 ? "activity_pay" : "activity_cost"), value.value.gold);
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.value.reward.Length; i++)
                {
                    ies.Add(value.value.reward[i]);
                }
                mList.DataProvider = ies;
                SetButton(value.value.has);
                // Unlike the three-collection branch, these numbers use plain ToString; gold 300
                // against a tier of 500 gives (300/500) and a bar at 0.6.
                mLblPro.text = "(" + value.gold.ToString() + "/" + value.value.gold.ToString() + ")";
                SetProcess(value.gold, value.value.gold);
            }
            else if (mData is DayAccPayRewardDayValue)
            {
                // This branch and the other branches with no progress step leave mLblPro and
                // mProcess as they were, so they keep whatever state they already had.
                DayAccPayRewardDayValue value = mData as DayAccPayRewardDayValue;
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_daypay"), value.gold);
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.award.Length; i++)
                {
                    ies.Add(value.award[i]);
                }
                mList.DataProvider = ies;
                SetButton(value.can_get);
            }
            else if (mData is DayAccPayRewardDayData)
            {
                // The wrapper keeps the current amount in gold and the tier in value, and the
                // progress text is built from those two.
                DayAccPayRewardDayData value = mData as DayAccPayRewardDayData;
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_daypay"), value.value.gold);
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.value.award.Length; i++)
                {
                    ies.Add(value.value.award[i]);
                }
                mList.DataProvider = ies;
                SetButton(value.value.can_get);
                mLblPro.text = "(" + value.gold.ToString() + "/" + value.value.gold.ToString() + ")";
                SetProcess(value.gold, value.value.gold);
            }
            else if (mData is DayAccPayRewardAccDayValue)
            {
                DayAccPayRewardAccDayValue value = mData as DayAccPayRewardAccDayValue;
                // The title number is the day count, not an amount.
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_leiji"), value.day);
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.award.Length; i++)
                {
                    ies.Add(value.award[i]);
                }
                mList.DataProvider = ies;
                SetButton(value.has);
            }
            else if (mData is ContinuePayRewardListValue)
            {
                ContinuePayRewardListValue value = mData as ContinuePayRewardListValue;
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_continuePay"), value.day);
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.reward.Length; i++)
                {
                    ies.Add(value.reward[i]);
                }
                mList.DataProvider = ies;
                SetButton(value.has);
            }
            else if (mData is ContinuePayRewardListData)
            {
                // Progress compares value.day with value.value.day; 3 against 7 gives (3/7) and a
                // bar of about 0.43.
                ContinuePayRewardListData value = mData as ContinuePayRewardListData;
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_continuePay"), value.value.day);
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.value.reward.Length; i++)
                {
                    ies.Add(value.value.reward[i]);
                }
                mList.DataProvider = ies;
                SetButton(value.value.has);
                mLblPro.text = "(" + value.day.ToString() + "/" + value.value.day.ToString() + ")";
                SetProcess(value.day, value.value.day);
            }
            else if (mData is DaySevenListValue)
            {
                DaySevenListValue value = mData as DaySevenListValue;
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.award.Length; i++)
                {
                    ies.Add(value.award[i]);
                }
                mList.DataProvider = ies;
                // In this branch the title is set after the list rather than before it.
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_title"), value.day);
                SetButton(value.flag);
            }
            else if (mData is LevelAwardValue)
            {
                // This reads Data, not mData; it yields the same object only if the Data getter
                // returns mData.
                LevelAwardValue value = Data as LevelAwardValue;
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_lv_package_item_title"), value.level);
                ListCollection ies = new ListCollection();
                for (int i = 0; i < value.award.Length; i++)
                {
                    ies.Add(value.award[i]);
                }
                mList.DataProvider = ies;
                SetButton(value.flag);
                // The current level is read from GlobalModel's user at fill time; level 25 against
                // a package level of 30 gives (25/30) and a bar of about 0.83.
                mLblPro.text = "(" + GlobalModel.GetUser().level.ToString() + "/" + value.level.ToString() + ")";
                SetProcess(GlobalModel.GetUser().level, value.level);
            }
            else if (mData is UpdateHeroListValue) {
                UpdateHeroListValue value = mData as UpdateHeroListValue;

                // value.quality indexes QUALITY directly for the grade letter; count 3 with
                // quality 4 passes 3 and A into the title format.
                mLblTitle.text = string.Format(XmlModel.GetLanguage("activity_up_general_title"),value.count,QUALITY[value.quality]);
                ListCollection ies = new ListCollection();
                // Same copy as the other branches, written as a foreach whose loop variable is
                // typed CommonRewardValue.
                foreach (CommonRewardValue item in value.reward)
                {
                    ies.Add(item);
                }
                mList.DataProvider = ies;
                // The finish field is fed to SetButton as a 0, 1 or 2 claim flag, the same way the
                // other branches use their flags.
                SetButton(value.finish);
                mLblPro.text = "("+ value.num + "/" + value.count + ")";
                SetProcess(value.num, value.count);
            }

            // The label's sprite refresh is skipped on the first fill and runs on every later one.
            if (!mIsFirstRefresh)
            {
                mRefreshSprite.Refresh();
            }
            mIsFirstRefresh = false;
        }
    }

    /// <summary>
    /// Shows the bar and sets it to cur divided by max as floats; cur 3 and max 4 give 0.75, and a
    /// cur above max is passed to the slider as a value above 1.
    /// </summary>
    protected void SetProcess(int cur, int max)
    {
        mProcess.gameObject.SetActive(true);
        // A max of 0 gives Infinity or NaN rather than an exception. The bar is shown but never
        // hidden again.
        mProcess.value = (float)cur / (float)max;
    }

    /// <summary>
    /// Maps a claim flag to the row: 0 shows a disabled claim button, 1 an enabled one, and 2
    /// replaces the button with the finished label.
    /// </summary>
    protected void SetButton(int flag)
    {
        // Any flag outside 0–2 leaves the button unchanged. State 2 hides the button, and states
        // 0 and 1 show it again (and hide the finish label) when the renderer is reused.
        switch (flag)
        {
            case 0:         //不可领取
                mLblGet.text = XmlModel.GetLanguage("activity_canget");
                mBtnGet.isEnabled = false;
                mLbFinish.gameObject.SetActive(false);
                mBtnGet.gameObject.SetActive(true);
                break;
            // This is the only state that enables the button.
            case 1:         //可领取
                mLblGet.text = XmlModel.GetLanguage("activity_canget");
                mBtnGet.isEnabled = true;
                mLbFinish.gameObject.SetActive(false);
                mBtnGet.gameObject.SetActive(true);
                break;
            case 2:         //已领取
                mBtnGet.isEnabled = false;
                mLbFinish.text = XmlModel.GetLanguage("activity_get");
                mLbFinish.gameObject.SetActive(true);
                mBtnGet.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The click sound plays even when no handler is set; after that, eventHandler gets an event
    /// name chosen by mData's type together with the data object.
    /// </summary>
    private void ClickGetAward()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            // The branch order differs from CommitData, but each type maps to one event. Types
            // handled in neither method send nothing.
            if (mData is ThreeCollectionAllListValue)
            {
                ThreeCollectionAllListValue value = mData as ThreeCollectionAllListValue;
                // The event name is built from value.id by ActivityEventType.GetThreeActivityView,
                // so each three-collection id maps to its own name.
                eventHandler(ActivityEventType.GetThreeActivityView(value.id), value);
            }
            else if (mData is PayAccActivityListData)
            {
                PayAccActivityListData value = mData as PayAccActivityListData;
                // Four types share this event name, and only the type of the object passed tells
                // them apart.
                eventHandler("GetCumulativePayAward", value);
            }
            else if (mData is DayAccPayRewardDayValue)
            {
                DayAccPayRewardDayValue value = mData as DayAccPayRewardDayValue;
                eventHandler("GetCumulativePayAward", value);
            }
            else if (mData is DayAccPayRewardAccDayValue)
            {
                DayAccPayRewardAccDayValue value = mData as DayAccPayRewardAccDayValue;
                eventHandler("GetCumulativePayAward", value);
            }
            else if (mData is ContinuePayRewardListValue)
            {
                ContinuePayRewardListValue value = mData as ContinuePayRewardListValue;
                eventHandler("GetCumulativePayAward", value);
            }
            else if (mData is DaySevenListValue)
            {
                // This branch passes mData as is, without a cast.
                eventHandler("GetDaySignAward", mData);
            }
            else if (mData is LevelAwardValue)
            {
                LevelAwardValue value = mData as LevelAwardValue;
                // Four types share the Select event name.
                eventHandler("Select", value);
            }
            else if (mData is UpdateHeroListValue) {
                UpdateHeroListValue value = mData as UpdateHeroListValue;
                eventHandler("Select", value);
            }
            else if (mData is DayAccPayRewardDayData)
            {
                DayAccPayRewardDayData value = mData as DayAccPayRewardDayData;
                eventHandler("Select", value);
            }
            else if (mData is ContinuePayRewardListData)
            {
                ContinuePayRewardListData value = mData as ContinuePayRewardListData;
                eventHandler("Select", value);
            }
        }
    }

    /// <summary>
    /// Handles cell events from the reward list, ignoring the type string; only CommonRewardValue
    /// data plays the sound and opens the item popup, and any other payload does nothing.
    /// </summary>
    private void ShowItemDesc(string type, object data)
    {
        if (data is CommonRewardValue)
        {
            AudioManager.PlayButtonSound();
            CommonRewardValue rewardValue = data as CommonRewardValue;
            ItemDescPopup.Show(rewardValue);
        }
    }
}
