/*
 * Popup for the family task feature, with two tabs: the current task (holder, description,
 * progress bar, up to two rewards and a rank list) and the list of tasks that can be activated.
 * Show keeps one instance, stores the FamilyTaskValue and invalidates it. CommitData then rebuilds
 * the rank list and calls CreateWithoutRank, which fills the task list and the current-task panel
 * from mData.Info. The popup also observes the FamilyModel: "refreshTaskList" replaces only Info
 * and redraws without the ranks, while "getTaskSucceed" swaps in the whole value and jumps to the
 * current tab. Finishing and refreshing check the user's gold first, optionally behind a gold
 * confirmation, and send the player to the Pay module when gold is short.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyTaskPopup : UIAutoCommitBehaviour
{
    #region 控件定义

    /// <summary>
    /// Single open instance. Show reuses it while it is non-null, and Close clears it, so the next
    /// Show builds a fresh one from the prefab.
    /// </summary>
    public static FamilyTaskPopup mInstance;
    /// <summary>
    /// Data being displayed. CommitData does nothing while it is null, but the model callbacks
    /// write into it directly, so they expect Show to have set it first.
    /// </summary>
    public FamilyTaskValue mData;
    private FamilyModel mModel;
    private UILabel mLblTitle;
    private UIButton mBtnClose;
    private GameObject goNow;
    private GameObject goList;
    private UISprite mSprNow;
    private UISprite mSprList;
    private UILabel mLblNow;
    private UILabel mLblList;

    private UILabel mLblLeftNameTitle;
    private UILabel mLblName;
    private UILabel mLblTaskDescTitle;
    private UILabel mLblTaskDesc;
    private UILabel mLblTaskProgressTitle;
    private UILabel mLblTaskAwardTitle;
    private UILabel mLblTaskAward1;
    private UILabel mLblTaskAward2;
    private UILabel mLblFinish;
    private UIButton mBtnFinish;
    private UIListContent mListRank;
    private UIProgressBar mPro;
    private UILabel mLblProNum;
    private UILabel mLblPos;
    private UISprite mSprHead;

    private GameObject mGoTaskAward4;
    private UILabel mLblTaskAward4;

    private UILabel mLblRefresh;
    private UILabel mLblRefreshCost;
    private UIButton mBtnRefresh;
    private UIListContent mListTask;
    /// <summary>
    /// Placeholder in the current-task tab, shown when there is no active task or when its config
    /// record cannot be found.
    /// </summary>
    private GameObject mGoNull;
    #endregion
    #region MONO

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();
        // Both observers are removed again in OnDestroy. Their handlers write into mData, so they
        // rely on Show having set it already.
        mModel.AddObserver("refreshTaskList", RefreshTaskList);
        mModel.AddObserver("getTaskSucceed", GetTaskSucceed);
        CreateNormal();
        CreateNow();
        CreateList();
        // base.Start() comes only after every control is looked up, since CommitData dereferences
        // those fields.
        base.Start();
    }

    /// <summary>
    /// 创建常规内容
    /// </summary>
    private void CreateNormal()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTitle.text = XmlModel.GetLanguage("family_taskTitle");

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, Close);

        goNow = UnityHelper.GetObject(transform, "Now");
        goList = UnityHelper.GetObject(transform, "List");

        mSprNow = UnityHelper.GetSprite(transform, "Toggle/Now");
        mSprList = UnityHelper.GetSprite(transform, "Toggle/List");
        mLblNow = UnityHelper.GetLabel(transform, "Toggle/Now/Label");
        mLblList = UnityHelper.GetLabel(transform, "Toggle/List/Label");

        mLblNow.text = "[df7513]" + XmlModel.GetLanguage("family_taskNow") + "[-]";
        mLblList.text = "[fcecb6]" + XmlModel.GetLanguage("family_taskListTask") + "[-]";
        UIEventListener.Get(mSprNow.gameObject).onClick = OnClickNow;
        UIEventListener.Get(mSprList.gameObject).onClick = OnClickList;

        // The initial state matches OnClickNow: the current-task panel is visible, its tab label
        // gets the first color tag and sprite "tab4", and the list tab is dimmed with "tab3".
        goNow.SetActive(true);
        goList.SetActive(false);
        mSprNow.spriteName = "tab4";
        mSprList.spriteName = "tab3";

        mGoNull = UnityHelper.GetObject(transform, "Now/Null");
        UILabel mLblNull = UnityHelper.GetLabel(transform, "Now/Null/Label");
        mLblNull.text = XmlModel.GetLanguage("family_null_task");
    }

    /// <summary>
    /// 创建现任务内容
    /// </summary>
    private void CreateNow()
    {
        mLblLeftNameTitle = UnityHelper.GetLabel(transform, "Now/Left/NameTitle");
        mLblName = UnityHelper.GetLabel(transform, "Now/Left/Name");
        mLblTaskDescTitle = UnityHelper.GetLabel(transform, "Now/Left/TaskDescTitle");
        mLblTaskDesc = UnityHelper.GetLabel(transform, "Now/Left/TaskDesc");
        mLblTaskProgressTitle = UnityHelper.GetLabel(transform, "Now/Left/TaskProgressTitle");
        mLblTaskAwardTitle = UnityHelper.GetLabel(transform, "Now/Left/TaskAwardTitle");
        mLblTaskAward1 = UnityHelper.GetLabel(transform, "Now/Left/TaskAward1");
        mLblTaskAward2 = UnityHelper.GetLabel(transform, "Now/Left/TaskAward2");
        mLblFinish = UnityHelper.GetLabel(transform, "Now/Btn_finish/Label");

        mLblLeftNameTitle.text = XmlModel.GetLanguage("family_taskNameTitle");
        mLblTaskDescTitle.text = XmlModel.GetLanguage("family_taskDescTitle");
        mLblTaskProgressTitle.text = XmlModel.GetLanguage("family_taskProgressTitle");
        mLblTaskAwardTitle.text = XmlModel.GetLanguage("family_taskAwardTitle");
        mLblFinish.text = XmlModel.GetLanguage("family_taskFinish");
        mBtnFinish = UnityHelper.GetButton(transform, "Now/Btn_finish");
        EventDelegate.Add(mBtnFinish.onClick, OnClickFinish);
        mListRank = UnityHelper.Get<UIListContent>(transform, "Now/Right/ListRank/List");
        mListRank.ItemRenderer = AssetManager.LoadAtModule("FamilyTaskRankItemRenderer", "Family");
        mListRank.DataProvider = new ListCollection();

        mPro = UnityHelper.Get<UISlider>(transform, "Now/Left/Progress Bar");
        mLblProNum = UnityHelper.GetLabel(transform, "Now/Left/ProgressNum");
        mLblPos = UnityHelper.GetLabel(transform, "Now/Left/Pos");
        mSprHead = UnityHelper.GetSprite(transform, "Now/Left/Head/Sprite");

        mGoTaskAward4 = UnityHelper.GetObject(transform, "Now/Left/TaskAward4");
        mLblTaskAward4 = UnityHelper.GetLabel(transform, "Now/Left/TaskAward4/Label");
    }

    /// <summary>
    /// 创建任务列表
    /// </summary>
    private void CreateList()
    {
        mLblRefresh = UnityHelper.GetLabel(transform, "List/Btn_refresh/Label");
        mLblRefresh.text = XmlModel.GetLanguage("family_taskRefresh");
        mLblRefreshCost = UnityHelper.GetLabel(transform, "List/Btn_refresh/Cost");
        // The refresh price is fixed at 100 here, the same amount OnClickRefresh checks against
        // the user's gold.
        mLblRefreshCost.text = "#D# 100";
        mBtnRefresh = UnityHelper.GetButton(transform, "List/Btn_refresh");
        EventDelegate.Add(mBtnRefresh.onClick, OnClickRefresh);
        mListTask = UnityHelper.Get<UIListContent>(transform, "List/ListTask/List");
        mListTask.ItemRenderer = AssetManager.LoadAtModule("FamilyTaskItemRenderer", "Family");
        mListTask.DataProvider = new ListCollection();
        // Item events from the task list go to OnReleaseTask, which activates the clicked task.
        mListTask.eventHandler = OnReleaseTask;
    }

    /// <summary>
    /// The two tab handlers mirror each other, swapping which panel is active, which label gets the
    /// highlight color tag and which sprite is "tab4" rather than "tab3".
    /// </summary>
    private void OnClickNow(GameObject go)
    {
        goNow.SetActive(true);
        goList.SetActive(false);
        mLblNow.text = "[df7513]" + XmlModel.GetLanguage("family_taskNow") + "[-]";
        mLblList.text = "[fcecb6]" + XmlModel.GetLanguage("family_taskListTask") + "[-]";
        mSprNow.spriteName = "tab4";
        mSprList.spriteName = "tab3";
    }
    private void OnClickList(GameObject go)
    {
        goNow.SetActive(false);
        goList.SetActive(true);
        mLblNow.text = "[fcecb6]" + XmlModel.GetLanguage("family_taskNow") + "[-]";
        mLblList.text = "[df7513]" + XmlModel.GetLanguage("family_taskListTask") + "[-]";
        mSprNow.spriteName = "tab3";
        mSprList.spriteName = "tab4";
    }
    /// <summary>
    /// Finishing costs GetPriceOnFinish() + 1000 gold. With the gold-confirmation setting on, that
    /// amount is shown in a GoldAlert, and the gold check runs only after the player answers 1.
    /// With the setting off, the check runs at once. Either way, too little gold opens a two-button
    /// alert whose confirm (1) hides modules, shows "Pay" and closes this popup.
    /// </summary>
    private void OnClickFinish()
    {
        AudioManager.PlayButtonSound();
        if (SettingConfig.isGoldFamilyPassMission)
        {
            GoldAlert.Show(SettingConfig.isGoldFamilyPassMission, string.Format(XmlModel.GetLanguage("family_taskOneCost"), GetPriceOnFinish() + 1000), XmlModel.GetLanguage("family_hint"), OkCancelType.OK_CANCEL, null, (args) =>
            {
                if (args == 1)
                {
                    // Gold and the price are read again at confirm time, not when the dialog was
                    // opened.
                    if (GlobalModel.GetUser().gold >= GetPriceOnFinish() + 1000)
                    {
                        mModel.RequestFinishTask();
                    }
                    else
                    {
                        Alert a = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (Detail) =>
                        {
                            if (Detail == 1)
                            {
                                ModuleManager.Hide();
                                ModuleManager.Show("Pay");
                                Close();
                            }
                        }, null);
                        // The confirm button is relabeled with the pay text after the alert has
                        // been created.
                        a.LabelYes = XmlModel.GetLanguage("under_pay");
                    }
                }
            });
        }
        else
        {
            if (GlobalModel.GetUser().gold >= GetPriceOnFinish() + 1000)
            {
                mModel.RequestFinishTask();
            }
            else
            {
                Alert a = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (Detail) =>
                {
                    if (Detail == 1)
                    {
                        ModuleManager.Hide();
                        ModuleManager.Show("Pay");
                        Close();
                    }
                }, null);
                a.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }
    }

    /// <summary>
    /// Confirmation-callback form: it requests finishing only when the dialog result is 1 and
    /// ignores any other result.
    /// </summary>
    private void Finish(int args)
    {
        if (args == 1)
        {
            mModel.RequestFinishTask();
        }
    }

    /// <summary>
    /// The price drops by 100 for each tenth of the goal reached, using integer division. Example:
    /// ratio 1000 and Progress 350 give ratio/10 = 100, then 350/100 = 3 and p = 7, so the price is
    /// 700 and OnClickFinish asks for 1700. At Progress 1000 the price is 0.
    /// </summary>
    private int GetPriceOnFinish()
    {
        XmlFamilyTask xml = XmlModel.Get<XmlFamilyTask>(mData.Info.Task_id);
        int p = 10 - mData.Info.Progress / (xml.ratio / 10);
        return 100 * p;
    }

    /// <summary>
    /// Refreshing is allowed only while no task is active (Task_id 0); otherwise a one-button
    /// notice says it cannot refresh. The 100-gold check and the pay redirect follow the same
    /// pattern as OnClickFinish, gated by the refresh confirmation setting.
    /// </summary>
    private void OnClickRefresh()
    {
        AudioManager.PlayButtonSound();
        if (mData.Info.Task_id == 0)
        {
            if (SettingConfig.isGoldFamilyReMission)
            {
                GoldAlert.Show(SettingConfig.isGoldFamilyReMission, XmlModel.GetLanguage("family_taskRefreshCost"), XmlModel.GetLanguage("family_hint"), OkCancelType.OK_CANCEL, null, (args) =>
                {
                    if (args == 1)
                    {
                        if (GlobalModel.GetUser().gold >= 100)
                        {
                            mModel.RequestRefreshTask();
                        }
                        else
                        {
                            Alert a = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (Detail) =>
                            {
                                if (Detail == 1)
                                {
                                    ModuleManager.Hide();
                                    ModuleManager.Show("Pay");
                                    Close();
                                }
                            }, null);
                            a.LabelYes = XmlModel.GetLanguage("under_pay");
                        }
                    }
                });
            }
            else
            {
                if (GlobalModel.GetUser().gold >= 100)
                {
                    mModel.RequestRefreshTask();
                }
                else
                {
                    Alert a = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (Detail) =>
                    {
                        if (Detail == 1)
                        {
                            ModuleManager.Hide();
                            ModuleManager.Show("Pay");
                            Close();
                        }
                    }, null);
                    a.LabelYes = XmlModel.GetLanguage("under_pay");
                } 
            }
        }
        else
        {
            Alert.Show(XmlModel.GetLanguage("family_taskCanNotRefresh"), string.Empty, 1, null, null);
        }
    }

    /// <summary>
    /// Same confirm-result pattern as Finish, but for a refresh request.
    /// </summary>
    private void Refresh(int args)
    {
        if (args == 1)
        {
            mModel.RequestRefreshTask();
        }
    }
    /// <summary>
    /// Only Info is taken from the payload, so the rank data already held in mData stays, and the
    /// rank list is not rebuilt.
    /// </summary>
    private void RefreshTaskList(object data)
    {
        FamilyTaskValue value = data as FamilyTaskValue;
        mData.Info = value.Info;
        CreateWithoutRank();
    }
    /// <summary>
    /// Order matters here. RefreshTaskList first writes the payload's Info into the old mData and
    /// redraws, and only then is mData replaced by the payload itself. Afterwards the view switches
    /// to the current tab, enables finishing and hides the empty placeholder.
    /// </summary>
    private void GetTaskSucceed(object data)
    {
        RefreshTaskList(data);
        mData = data as FamilyTaskValue;
        OnClickNow(null);
        mBtnFinish.isEnabled = true;
        mGoNull.SetActive(false);
    }
    /// <summary>
    /// The event type is ignored, so any event from a task item activates the task whose config
    /// record was passed.
    /// </summary>
    private void OnReleaseTask(string type, object data)
    {
        XmlFamilyTask xml = data as XmlFamilyTask;
        mModel.RequestActivateTask(xml.task_id);
    }
    #endregion

    /// <summary>
    /// Invalidation path from Show. It rebuilds the rank list from RankInfo, leaving it empty when
    /// RankInfo is null or empty, and enables Finish only when a task is active (Task_id &gt; 0).
    /// CreateWithoutRank then fills the rest.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mListRank.DataProvider.Clear();
            if (mData.RankInfo != null && mData.RankInfo.Length > 0)
            {
                for (int i = 0; i < mData.RankInfo.Length; i++)
                {
                    mListRank.DataProvider.Add(mData.RankInfo[i]);
                }
            }
            mBtnFinish.isEnabled = mData.Info.Task_id > 0;
            mListRank.InvalidAnimateNow();
            CreateWithoutRank();
        }
    }

    /// <summary>
    /// Redraws everything except the rank list from mData.Info. The task list is refilled from
    /// Task_array. The current-task panel is either filled from the XmlFamilyTask record for
    /// Task_id, or blanked with the placeholder shown, both when Task_id is 0 and when no record
    /// exists for it.
    /// </summary>
    private void CreateWithoutRank()
    {
        // The list is cleared unconditionally, so a null or empty Task_array leaves it empty.
        mListTask.DataProvider.Clear();
        if (mData.Info.Task_array != null && mData.Info.Task_array.Length > 0)
        {
            for (int i = 0; i < mData.Info.Task_array.Length; i++)
            {
                XmlFamilyTask xml = XmlModel.Get<XmlFamilyTask>(mData.Info.Task_array[i]);
                // isNowTask is set on every pass, true only for the entry equal to Task_id and
                // false for all others.
                if (mData.Info.Task_id == mData.Info.Task_array[i])
                {
                    xml.isNowTask = true;
                }
                else
                {
                    xml.isNowTask = false;
                }
                mListTask.DataProvider.Add(xml);
            }
            mListTask.InvalidAnimateNow();
        }
        if (mData.Info.Task_id == 0)
        {
            mPro.gameObject.SetActive(false);
            mLblProNum.gameObject.SetActive(false);
            mLblTaskAward1.text = string.Empty;
            // Each award label's UIAddSpriteAtLabel is refreshed after its text changes, including
            // when the text is set to empty.
            mLblTaskAward1.GetComponent<UIAddSpriteAtLabel>().Refresh();
            mLblTaskAward2.text = string.Empty;
            mLblTaskAward2.GetComponent<UIAddSpriteAtLabel>().Refresh();
            mLblName.text = string.Empty;
            mLblTaskDesc.text = string.Empty;
            mSprHead.spriteName = string.Empty;
            mLblPos.text = string.Empty;

            mGoNull.SetActive(true);
        }
        else
        {
            XmlFamilyTask xml = XmlModel.Get<XmlFamilyTask>(mData.Info.Task_id);
            if (xml != null)
            {
                mLblName.text = mData.Info.Activate_nickname;
                mLblTaskDesc.text = xml.task_content;
                mPro.gameObject.SetActive(true);
                mLblProNum.gameObject.SetActive(true);
                // The bar and the label use the same numbers: Progress 350 of ratio 1000 gives a
                // value of 0.35 and the text "350/1,000", since N0 inserts the culture's group
                // separator.
                mPro.value = (float)mData.Info.Progress / xml.ratio;
                mLblProNum.text = mData.Info.Progress.ToString("N0") + "/" + xml.ratio.ToString("N0");
                // The head sprite name is "h" plus AvatarID. The position text comes from the
                // language key "family_post" plus Family_place, so Family_place 2 reads the key
                // "family_post2".
                mSprHead.spriteName = "h" + mData.Info.AvatarID;
                mLblPos.text = XmlModel.GetLanguage("family_post" + mData.Info.Family_place);
                // award_content holds comma-separated "type|amount" pairs. Only the first two are
                // shown, and the amount must parse as an int. When there is only one pair, the
                // second label is cleared.
                string[] temp = xml.award_content.Split(',');
                // For a pair such as "A|2500", this label becomes "#A# 2,500", the same "#type#
                // amount" form as the refresh cost label.
                mLblTaskAward1.text = "#" + temp[0].Split('|')[0] + "# " + int.Parse(temp[0].Split('|')[1]).ToString("N0");
                mLblTaskAward1.GetComponent<UIAddSpriteAtLabel>().Refresh();
                if (temp.Length > 1)
                {
                    mLblTaskAward2.text = "#" + temp[1].Split('|')[0] + "# " + int.Parse(temp[1].Split('|')[1]).ToString("N0");
                    mLblTaskAward2.GetComponent<UIAddSpriteAtLabel>().Refresh();
                }
                else
                {
                    mLblTaskAward2.text = string.Empty;
                    mLblTaskAward2.GetComponent<UIAddSpriteAtLabel>().Refresh();
                }
                mGoNull.SetActive(false);
            }
            else
            {
                // An active id with no config record gets the same blank state as Task_id 0.
                mPro.gameObject.SetActive(false);
                mLblProNum.gameObject.SetActive(false);
                mLblTaskAward1.text = string.Empty;
                mLblTaskAward1.GetComponent<UIAddSpriteAtLabel>().Refresh();
                mLblTaskAward2.text = string.Empty;
                mLblTaskAward2.GetComponent<UIAddSpriteAtLabel>().Refresh();
                mLblName.text = string.Empty;
                mLblTaskDesc.text = string.Empty;
                mSprHead.spriteName = string.Empty;
                mLblPos.text = string.Empty;

                mGoNull.SetActive(true);
            }
        }

    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    /// <summary>
    /// Clearing mInstance before removal lets a later Show create a new popup.
    /// </summary>
    private void Close()
    {
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// The prefab is instantiated and opened only when no instance exists. Every call then replaces
    /// mData and invalidates, so calling Show on an open popup just redraws it with the new data.
    /// </summary>
    public static void Show(FamilyTaskValue data, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            var prefab = AssetManager.LoadAtModule("FamilyTaskPopup", "Family");
            var obj = GameObject.Instantiate(prefab) as GameObject;
            mInstance = obj.GetComponent<FamilyTaskPopup>();
            mInstance.Open(parent);
        }
        mInstance.mData = data;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Does nothing when no popup is open.
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    /// <summary>
    /// mModel is assigned only in Start, so the null check covers a popup that is destroyed before
    /// Start has run.
    /// </summary>
    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("refreshTaskList", RefreshTaskList);
            mModel.RemoveObserver("getTaskSucceed", GetTaskSucceed);
        }
    }

}
