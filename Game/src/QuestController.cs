/*
 * Runs a quest window. The player picks a probe area from a list, spends gold, silver or a free
 * try to run a quest 1, 10 or 30 times, and sees the reward pool and personal and public result
 * logs. Server replies reach the view through three QuestModel observers. "Quest_Arena" starts a
 * short random highlight animation over the reward grid, and only when that animation ends are the
 * stored results written to the logs and popups. The window also tracks free tries and runs a
 * once-per-second countdown timer to refill them, which OnDestroy removes together with the
 * observers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 廿舫霖倨諏諉晤
/// </summary>
public class QuestController : Window {

    /// <summary>
    /// Holds one merged reward line for the result popup. mNum is kept as a string and summed by
    /// parsing, so "2" plus a later "3" becomes "5".
    /// </summary>
    public class QuestRewardInfo {

        public string mTypr;
        public string mId;
        public string mNum;

        public QuestRewardInfo(string typr , string id ,string num) {

            mTypr = typr;
            mId = id;
            mNum = num ;
        }
    }

    /// <summary>
    /// Area list at the top of the panel: one row per XmlProbe record. The selected row is marked
    /// through the record's selectLight flag.
    /// </summary>
    private UIListContent mArenaUIListContent;
    private ListCollection mArenaListCollection;

    /// <summary>
    /// Reward pool per probe id, built once in InitView and sorted so the highest probe_colour
    /// comes first. The reward grid and GetRewardInfo both read the list for the current
    /// mArenaInfo.probe.
    /// </summary>
    private Dictionary<int, List<XmlProbeReward>> mArenaRenderList = new Dictionary<int, List<XmlProbeReward>>();
    private QuestModel mQuestModel;
    private CampModel mCampModel;
    private GlobalModel mGlobalModel;

    private UILabel mLblPersonalTitle;
    private UILabel mLblPersonalInfo;
    private UILabel mLblPublicTitle;
    private UILabel mLblPublicInfo;

    private UIButton mBtnQuest1;
    private UIButton mBtnQuest10;
    private UIButton mBtnQuest30;

    private UILabel mLblBtnQuest1;
    private UILabel mLblBtnQuest10;
    private UILabel mLblBtnQuest30;
    private UILabel mLblBtnQuestCostNum1;
    private UILabel mLblBtnQuestCostNum10;
    private UILabel mLblBtnQuestCostNum30;
    private UISprite mSprBtnQuestCostCoin1;
    private UISprite mSprBtnQuestCostCoin10;
    private UISprite mSprBtnQuestCostCoin30;

    /// <summary>
    /// Cost icon on the single-quest button. It is hidden while a free try is available.
    /// </summary>
    private UISprite mSprBtnQuestCostIcon1;

    private UIListLayoutTiled mUIListLayoutTiled;
    private ListCollection mListCollection;

    private UILabel mGoldNum;
    private UILabel mGoldNumUnit;
    private UISprite mGoldNumCoin;

    private UILabel mLblFreeQuestNum;

    /// <summary>
    /// Currently selected probe. Quest requests, costs and reward lookups all read it, so it must
    /// be set (InitView selects the first entry) before any button or server callback runs.
    /// </summary>
    private XmlProbe mArenaInfo;

    /// <summary>
    /// Resting local y of each log's scroll panel, captured in InitView. It is the base for every
    /// later SpringPanel target.
    /// </summary>
    private float mLblPersonalInfoTopPointY;
    private float mLblPublicInfoTopPointY;

    /// <summary>
    /// Public history entries are only ever enqueued, never dequeued. The label text is rebuilt
    /// separately from the server list.
    /// </summary>
    private Queue mPublicQueue = new Queue();
    /// <summary>
    /// Rolling personal log of single gains, capped at 30 entries by UpdateQuestInfo.
    /// </summary>
    private Queue mPresultQueue = new Queue();

    /// <summary>
    /// 儀貌羔趣跰径仟ゞ笐
    /// </summary>
    private UISprite mListUp;
    /// <summary>
    /// Local y of the reward grid's scroll panel at its top. RefreshListPanelCuesArrow compares the
    /// current y against it.
    /// </summary>
    private float mTopNum = 195f;
    private UISprite mListDown;
    private float mListPanelHeight;

    /// <summary>
    /// Makes OpenView fill the public log only the first time a view reply arrives.
    /// </summary>
    private bool mIsShowPublicQueueInfo;
    /// <summary>
    /// Latest quest result, stored by UpdataView and read by UpdateQuestInfo once the animation
    /// finishes.
    /// </summary>
    private PresultOpenDiscoveryProbaValue mPresultOpenDiscoveryProbaValue;

    protected override void InitView()
    {
        HideTab();
        title = XmlModel.GetLanguage("quest_title");
        mQuestModel = ModelManager.GetModel<QuestModel>();
        // Each observer registered here has a matching RemoveObserver in OnDestroy, with the same
        // handler.
        mQuestModel.AddObserver("open_Quest_View", OpenView);
        mQuestModel.AddObserver("Quest_Arena", UpdataView);
        mQuestModel.AddObserver("QuestFailed", QuestFailed);
        
        mCampModel = ModelManager.GetModel<CampModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        mListUp = UnityHelper.GetSprite(transform, "Panel/Up");
        mListDown = UnityHelper.GetSprite(transform, "Panel/Down");

               //茉燴
        mArenaUIListContent = UnityHelper.GetObject(transform, "Panel/TopScrollView/ListContent").GetComponent<UIListContent>();
        mArenaUIListContent.ItemRenderer = AssetManager.LoadAtModule("QuestAreaItemRender", "Quest");
        mArenaUIListContent.eventHandler = OnClickAreaListItem;
        mArenaUIListContent.DataProvider = null;
        mArenaListCollection = new ListCollection();

        // Every XmlProbe record becomes a row, in the order XmlModel returns them.
        ArrayList XmlProbeList = XmlModel.GetAll("XmlProbe");
        foreach (XmlProbe info in XmlProbeList) {

            mArenaListCollection.Add(info);
        }
        mArenaUIListContent.DataProvider = mArenaListCollection;

        mLblPersonalTitle = UnityHelper.GetLabel(transform, "Panel/Info/LabelPersonalTitle");
        mLblPersonalTitle.text = XmlModel.GetLanguage("quest_mLblPersonalTitle");
        mLblPersonalInfo = UnityHelper.GetLabel(transform, "Panel/Info/PersonalInfoScrollView/LabelPersonalInfo");
        mLblPublicTitle = UnityHelper.GetLabel(transform, "Panel/Info/LabelPublicTitle");
        mLblPublicTitle.text = XmlModel.GetLanguage("quest_mLblPublicTitle");
        mLblPublicInfo = UnityHelper.GetLabel(transform, "Panel/Info/PublicInfoScrollView/LabelPublicInfo");

        mLblPersonalInfoTopPointY = mLblPersonalInfo.transform.parent.localPosition.y;
        mLblPublicInfoTopPointY = mLblPublicInfo.transform.parent.localPosition.y;

        mBtnQuest1 = UnityHelper.GetButton(transform, "Panel/Bottom/Button1");
        mBtnQuest10 = UnityHelper.GetButton(transform, "Panel/Bottom/Button10");
        mBtnQuest30 = UnityHelper.GetButton(transform, "Panel/Bottom/Button30");

        UIEventListener.Get(mBtnQuest1.gameObject).onClick = OnClickQuestButton;
        UIEventListener.Get(mBtnQuest10.gameObject).onClick = OnClickQuestButton;
        UIEventListener.Get(mBtnQuest30.gameObject).onClick = OnClickQuestButton;

        mLblBtnQuest1 = UnityHelper.GetLabel(mBtnQuest1, "Label");
        mLblBtnQuest1.text = XmlModel.GetLanguage("quest_title");
        mLblBtnQuest10 = UnityHelper.GetLabel(mBtnQuest10, "Label");
        mLblBtnQuest10.text = XmlModel.GetLanguage("quest_title") + "*10";
        mLblBtnQuest30 = UnityHelper.GetLabel(mBtnQuest30, "Label");
        mLblBtnQuest30.text = XmlModel.GetLanguage("quest_title") + "*30";
        
        mLblBtnQuestCostNum1 = UnityHelper.GetLabel(mBtnQuest1, "LabelGoldNum");
        mLblBtnQuestCostNum10 = UnityHelper.GetLabel(mBtnQuest10, "LabelGoldNum");
        mLblBtnQuestCostNum30 = UnityHelper.GetLabel(mBtnQuest30, "LabelGoldNum");
        mSprBtnQuestCostIcon1 = UnityHelper.GetSprite(mBtnQuest1, "Sprite");
        // Icon1 and Coin1 are looked up by the same child path under Button1.
        mSprBtnQuestCostCoin1 = UnityHelper.GetSprite(mBtnQuest1, "Sprite");
        mSprBtnQuestCostCoin10 = UnityHelper.GetSprite(mBtnQuest10, "Sprite");
        mSprBtnQuestCostCoin30 = UnityHelper.GetSprite(mBtnQuest30, "Sprite");
       
        mGoldNum = UnityHelper.GetLabel(transform, "Panel/Bottom/GoldNumBox/Label");
        mGoldNumCoin = UnityHelper.GetSprite(transform, "Panel/Bottom/GoldNumBox/Sprite");
        mGoldNumUnit = UnityHelper.GetLabel(transform, "Panel/Bottom/GoldNumBox/LabelUnit");
        mGoldNumUnit.text = "K";
        // The "K" unit is shown only when silver is shown in thousands; see UpdatePlayerGoldNum.
        mGoldNumUnit.gameObject.SetActive(false);
        mLblFreeQuestNum = UnityHelper.GetLabel(transform, "Panel/Bottom/LabelFreeNum");

        //濛剒
        mUIListLayoutTiled = UnityHelper.GetObject(transform, "Panel/EquipScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        mUIListLayoutTiled.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mUIListLayoutTiled.DataProvider = null;
        mUIListLayoutTiled.EventHandler = OnClickEquipItem;

        ArrayList XmlProbeRewardList = XmlModel.GetAll("XmlProbeReward");

        // Groups rewards by their probe id, creating each list on first sight of the id.
        foreach (XmlProbeReward info in XmlProbeRewardList) {

            if (mArenaRenderList.ContainsKey(info.probe)) {
                mArenaRenderList[info.probe].Add(info);
            } else {
                mArenaRenderList[info.probe] = new List<XmlProbeReward>();
                mArenaRenderList[info.probe].Add(info);
            }
        }

        foreach (var list in mArenaRenderList.Values) {

            // Sorts by probe_colour descending, then by the numeric middle part of probe_reward
            // descending. With equal colours, "1_731_1" comes before "1_283_1". Every probe_reward
            // must have at least two '_'-separated parts, and the middle part must be an integer.
            list.Sort((XmlProbeReward x, XmlProbeReward y) => {

                int compareNum = (y.probe_colour).CompareTo(x.probe_colour);

                if (compareNum == 0) {

                    compareNum = int.Parse(y.probe_reward.Split('_')[1]).CompareTo(int.Parse(x.probe_reward.Split('_')[1]));
                }

                return compareNum;
            });
        }

        // Selects the first probe as if it were clicked. This sets mArenaInfo and asks the server
        // for that area's view, and it needs at least one XmlProbe record.
        OnClickAreaListItem(string.Empty, mArenaListCollection[0]);
    }

    protected override void OnDestroy() {
        
        if (mQuestModel != null) {
            mQuestModel.RemoveObserver("open_Quest_View", OpenView);
            mQuestModel.RemoveObserver("Quest_Arena", UpdataView);
            mQuestModel.RemoveObserver("QuestFailed", QuestFailed);
        }

        // Clears the highlight on the selected record so it does not stay marked after the window
        // closes.
        if (mArenaInfo != null) {
            mArenaInfo.selectLight = false;
        }
        // Stops the free-try countdown, which would otherwise keep ticking against a destroyed
        // label.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
        base.OnDestroy();
    }

    #region 楷冞悜遠
    /// <summary>
    /// Handles the server reply for an area's view. It fills the public log once, then refreshes
    /// the free-try counter, the cost labels and the reward grid. Data must be a
    /// PresultOpenDiscoveryProbaValue.
    /// </summary>
    private void OpenView(object Data) {

        PresultOpenDiscoveryProbaValue presult = Data as PresultOpenDiscoveryProbaValue;

        if (presult.listvo != null && !mIsShowPublicQueueInfo) {

            mLblPublicInfo.text = string.Empty;
            mIsShowPublicQueueInfo = true;

            // Walks listvo backwards, from its last entry down to index 1, adding each entry to
            // the public queue and to the label text.
            for (int i = presult.listvo.Length - 1; i > 0; i--) {

                mPublicQueue.Enqueue(presult.listvo[i]);
                mLblPublicInfo.text += QuestInfoPublic(presult.listvo[i]);
            }

            UIPanel panel = mLblPublicInfo.transform.parent.gameObject.GetComponent<UIPanel>();

            // If the text is taller than the visible area, the target y is the top plus the
            // overflow, which scrolls to the bottom. For a 500-high label in a 300-high view the
            // target is the top plus 200. Otherwise the panel springs back to the top. The x of
            // -216 is fixed.
            if (mLblPublicInfo.localSize.y > panel.GetViewSize().y) {

                SpringPanel.Begin(mLblPublicInfo.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-216f, mLblPublicInfoTopPointY + mLblPublicInfo.localSize.y - panel.GetViewSize().y), 100f);
            } else {

                SpringPanel.Begin(mLblPublicInfo.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-216f, mLblPublicInfoTopPointY), 100f);
            }
        }
        // Runs on every reply, not only the first, so the free count and buttons follow each area
        // change.
        QuestEndUpdateFreeNum(presult);
        UpdateViewButtonAndEquipList();
    }

    /// <summary>
    /// Handles the result of a quest request. The animation starts first, and the reward logs and
    /// popups are written only when UpdateEffect finishes, using the value stored here.
    /// </summary>
    private void UpdataView(object Data) {
        Effect();
        mPresultOpenDiscoveryProbaValue = Data as PresultOpenDiscoveryProbaValue;
        QuestEndUpdateFreeNum(mPresultOpenDiscoveryProbaValue);
        UpdateViewButtonAndEquipList();
    }

    /// <summary>
    /// The request failed, so the buttons disabled in OnClickQuestButton are re-enabled.
    /// </summary>
    private void QuestFailed(object data) {

        mBtnQuest1.isEnabled = true;
        mBtnQuest10.isEnabled = true;
        mBtnQuest30.isEnabled = true;
    }

    /// <summary>
    /// 習〞謗極俶俴
    /// </summary>
    private int effectCountNum = 15;
    private int effectNum;
    /// <summary>
    /// Highlight child currently lit. While it is non-null, OnClickQuestButton ignores clicks.
    /// </summary>
    private GameObject select;

    /// <summary>
    /// 謗極崝
    /// </summary>
    private void Effect() {
        effectNum = 0;
        // Seeds Unity's random generator from the current ticks, so each run's highlight sequence
        // differs.
        int seed = (int)TimeHelper.ticks;
        UnityEngine.Random.seed = seed;
        // Calls UpdateEffect every 0.05 s, effectCountNum times.
        UpdateManager.GetInstance().AddTimerHandler(UpdateEffect, 0.05f, effectCountNum);
    }

    /// <summary>
    /// 輛俶俴
    /// </summary>
    private void UpdateEffect() {

        // Turns off the previous step's highlight before lighting a new random grid cell.
        if (select != null) {
            select.SetActive(false);
        }
        
        int id = UnityEngine.Random.Range(0, mUIListLayoutTiled.transform.childCount);
        select = UnityHelper.GetObject(mUIListLayoutTiled.transform.GetChild(UnityEngine.Random.Range(0, mUIListLayoutTiled.transform.childCount)), "Select");
        select.SetActive(true);

        effectNum++;

        // On the last step, the buttons are re-enabled and the results are shown. select is
        // cleared so that quest clicks are accepted again.
        if (effectNum == effectCountNum) {
            mBtnQuest1.isEnabled = true;
            mBtnQuest10.isEnabled = true;
            mBtnQuest30.isEnabled = true;
            UpdateQuestInfo();
            select.SetActive(false);
            select = null;
        }
    }

    /// <summary>
    /// 謗極贋划
    /// </summary>
    private void UpdateQuestInfo() {

        // Reads the result stored by UpdataView. It needs mArenaInfo, because every gain is tagged
        // with the current probe id.
        PresultOpenDiscoveryProbaValue presult = mPresultOpenDiscoveryProbaValue;

        bool isPublic = false;
        Dictionary<string, QuestRewardInfo> mQuestRewardList = new Dictionary<string, QuestRewardInfo>();

        foreach (GainInfoValue info in presult.gainvo) {

            info.arenaId = mArenaInfo.probe;
            // Keeps only the newest 30 gains. The 31st enqueue drops the oldest.
            mPresultQueue.Enqueue(info);

            if (mPresultQueue.Count > 30) {

                mPresultQueue.Dequeue();
            }

            // Once any gain with probe_colour above 3 is found, the public log is refreshed at the
            // end. Later gains skip the lookup.
            if (!isPublic) {

                XmlProbeReward renderInfo = GetRewardInfo(info.reward);

                if (renderInfo != null && renderInfo.probe_colour > 3) {

                    isPublic = true;
                }
            }

            string []rewardStr  =info.reward.Split('_');
            // Rewards are "type_id_num" strings. Gains with the same type and id are merged under
            // the key "type,id", so "1_731_1" and "1_731_2" give one entry "1,731" with 3.
            string rewardKey = rewardStr[0] + "," + rewardStr[1];//1_731_1
            if (mQuestRewardList.ContainsKey(rewardKey)) {
                mQuestRewardList[rewardKey].mNum = ((int.Parse(mQuestRewardList[rewardKey].mNum) + int.Parse(rewardStr[2])).ToString());
            }
            else {
                mQuestRewardList.Add(rewardKey, new QuestRewardInfo(rewardStr[0], rewardStr[1], rewardStr[2]));
            }

            //潤屈(崝紐)
            if (mCampModel.MedalData != null) {

                int reNum = int.Parse(rewardStr[2]);

                if (rewardKey == "13,1") {
                    mCampModel.MedalData.copper_medal += reNum;
                }

                if (rewardKey == "14,1") {
                    mCampModel.MedalData.sliver_medal += reNum;
                }

                if (rewardKey == "15,1") {
                    mCampModel.MedalData.gold_medal += reNum;
                }
            }
        }

        // The personal log is rebuilt from the whole rolling queue, oldest first.
        mLblPersonalInfo.text = string.Empty;

        foreach (GainInfoValue info in mPresultQueue) {

            mLblPersonalInfo.text += QuestInfoPersonal(info);
        }

        {
            UIPanel panel = mLblPersonalInfo.transform.parent.gameObject.GetComponent<UIPanel>();

            if (mLblPersonalInfo.localSize.y > panel.GetViewSize().y) {

                SpringPanel.Begin(mLblPersonalInfo.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-216f, mLblPersonalInfoTopPointY + mLblPersonalInfo.localSize.y - panel.GetViewSize().y), 100f);
            } else {

                SpringPanel.Begin(mLblPersonalInfo.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-216f, mLblPersonalInfoTopPointY), 100f);
            }

            // Flattens the merged rewards into "type,id,num" strings, in dictionary order, for the
            // popups.
            string[] rewards = new string[mQuestRewardList.Count];
            int index = 0;
            foreach (var item in mQuestRewardList.Values)
            {
                rewards[index] = item.mTypr + "," + item.mId ;
                rewards[index] += "," + item.mNum;
                index++;
            }

            // One distinct reward uses RewardPopup, while several use QuestRewardPopup.
            if (index == 1)
            {
                RewardPopup.Show(rewards, XmlModel.GetLanguage("quest_reward_title"), true);
            }
            else
            {
                QuestRewardPopup.Show(rewards, XmlModel.GetLanguage("quest_reward_title"), 1.5f, true, null);
            }
            // Refreshes the shown balance after spending.
            UpdatePlayerGoldNum();

            if (isPublic && presult.listvo != null) {

                mLblPublicInfo.text = string.Empty;

                // Rebuilds the public log from the server list in the same way as OpenView, from
                // the last entry down to index 1.
                for (int i = presult.listvo.Length - 1; i > 0; i--) {

                    mPublicQueue.Enqueue(presult.listvo[i]);
                    mLblPublicInfo.text += QuestInfoPublic(presult.listvo[i]);
                }

                UIPanel panel1 = mLblPublicInfo.transform.parent.gameObject.GetComponent<UIPanel>();

                if (mLblPublicInfo.localSize.y > panel1.GetViewSize().y) {

                    SpringPanel.Begin(mLblPublicInfo.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-216f, mLblPublicInfoTopPointY + mLblPublicInfo.localSize.y - panel1.GetViewSize().y), 100f);
                } else {

                    SpringPanel.Begin(mLblPublicInfo.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-216f, mLblPublicInfoTopPointY), 100f);
                }
            }
        }
    }
    #endregion

    #region 褒崔契隙雁伍
    /// <summary>
    /// Moves the selection highlight from the old record to the clicked one, redraws both rows and
    /// asks the server for the new area's view. OpenView then refreshes costs and the reward grid.
    /// </summary>
    private void OnClickAreaListItem(string type, object data) {

        if (mArenaInfo != null) {
            mArenaInfo.selectLight = false;
            mArenaUIListContent.DataProvider.UpdateItem(mArenaInfo);
        }

        XmlProbe xmlData = data as XmlProbe;
        xmlData.selectLight = true;
        mArenaInfo = xmlData;

        mArenaUIListContent.DataProvider.UpdateItem(mArenaInfo);

        mQuestModel.RequestOpenQuestView(mArenaInfo.probe);
    }
    #endregion

    #region 講倨諏諉崝
    /// <summary>
    /// Entry point for the three quest buttons. The button's GameObject name ("Button1",
    /// "Button10", "Button30") picks the cost and the repeat count.
    /// </summary>
    private void OnClickQuestButton(GameObject obj) {

        // Ignores clicks while the result animation is still running.
        if (select != null) {

            return;
        }

        int cost = 0;
        int times = 1;
        string costType = string.Empty;
        AudioManager.PlayButtonSound();
        // The cost is checked unless this is Button1 with a free try left. In that free case
        // costType stays empty and cost stays 0, so the gold confirmation below is skipped.
        if (mFreeNum <= 0 || !obj.name.Equals("Button1")) {

            if (obj.name.Equals("Button1")) {

                // Cost strings are "type_amount". Type "1" is paid in gold and any other type in
                // silver.
                string[] costArr = mArenaInfo.probe_cost1.Split('_');
                costType = costArr[0];
                cost = int.Parse(costArr[1]);
                times = 1;

            } else if (obj.name.Equals("Button10")) {

                string[] costArr = mArenaInfo.probe_cost10.Split('_');
                costType = costArr[0];
                cost = int.Parse(costArr[1]);
                times = 10;

            } else if (obj.name.Equals("Button30")) {

                string[] costArr = mArenaInfo.probe_cost30.Split('_');
                costType = costArr[0];
                cost = int.Parse(costArr[1]);
                times = 30;
            }

            if (costType == "1") {

                if (mGlobalModel.User.gold < cost) {
                    // When gold is short, an alert is shown. Choosing option 1 opens the Pay
                    // window, and the request is not sent.
                    Alert.Show(XmlModel.GetLanguage("tavern_holy_water_gem_shop_info"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail) {
                        if (detail == 1) {
                            Window.Show("Pay", 0);
                        }
                    });
                    return;
                }

            } else {

                if (mGlobalModel.User.silver < cost) {

                    // When silver is short, the resource popup opens. Its callback only refreshes
                    // the shown balance.
                    BigMapResourceUsePopup.Show(OpenType.Gold, eventHandler, 33, cost, 5);
                    return;
                }
            }
        }

        int num = 0;
        foreach (ItemValue info in mGlobalModel.Items) {

            if (info.hero_id == 0 && !info.isTemp) {

                num++;
            }
        }
        num = 0;
        // Counts unequipped FuWens (heroid 0). The quest is blocked when that count reaches the
        // bag maximum from GeneralsModel.
        foreach (StoneFuInfoVOListValue item in mGlobalModel.FuWens) {

            if (item.heroid == 0) {

                num++;
            }
        }
        if (ModelManager.GetModel<GeneralsModel>().mBag_num_max <= num) {

            LabelAlert.Show(XmlModel.GetLanguage("quest_fuwen_bag_is_full"), null, 1.5f, 888);
            return;
        }

        // Looks up the warehouse record for level clv + 1 of building 22000003. The quest is
        // blocked when forage has reached that record's granary value.
        XmlWarehouse xmlWarehouse = XmlModel.Get("XmlWarehouse", ModelManager.GetModel<CityModel>().GetBuildDataById(22000003).clv + 1) as XmlWarehouse;
        if (xmlWarehouse.granary <= GlobalModel.GetUser().forage) {

            LabelAlert.Show(XmlModel.GetLanguage("quest_forage_full"), null, 1.5f, 888);
            return;
        }

        // Gold costs need an extra confirmation when SettingConfig.isGoldQuest is on. The request
        // is sent only if option 1 is chosen.
        if (costType == "1" && cost > 0 && SettingConfig.isGoldQuest) {
            // Amounts of three digits or fewer get a leading space before formatting.
            string resouresStr = cost > 999 ? cost.ToString() : " " + cost;
            GoldAlert.Show(SettingConfig.isGoldQuest, string.Format(XmlModel.GetLanguage("quest_cost"), resouresStr, times),XmlModel.GetLanguage("com_tips"), 3, null, delegate(int deila) {
                if (deila == 1) {
                    // Buttons stay disabled until the animation ends in UpdateEffect or
                    // QuestFailed fires.
                    mBtnQuest1.isEnabled = false;
                    mBtnQuest10.isEnabled = false;
                    mBtnQuest30.isEnabled = false;
                    mQuestModel.QuestArena(mArenaInfo.probe, times);
                }
            });
            
        }else
        {
            mBtnQuest1.isEnabled = false;
            mBtnQuest10.isEnabled = false;
            mBtnQuest30.isEnabled = false;
            mQuestModel.QuestArena(mArenaInfo.probe, times);
        }        
    }

    void eventHandler(string type, object data)
    {
        UpdatePlayerGoldNum();
    }
    #endregion

    #region 褒崔濛剒髑秤
    /// <summary>
    /// Grid items carry "type,id,num" strings made in UpdateViewButtonAndEquipList. They are parsed
    /// into bid, id and num for the item description popup.
    /// </summary>
    private void OnClickEquipItem(string type, object data) {
        AudioManager.PlayButtonSound();
        string[] dataStr = data.ToString().Split(',');

        CommonRewardValue info = new CommonRewardValue();
        info.bid = int.Parse(dataStr[0]);
        info.id = int.Parse(dataStr[1]);
        info.num = int.Parse(dataStr[2]);

        ItemDescPopup.Show(info, null, 1);
    }
    #endregion

    #region 贋划諉晤衵嫖賤講俴濛剒跡宒
    /// <summary>
    /// Refreshes the three cost labels, the coin icons, the balance and the reward grid for
    /// mArenaInfo. It relies on mFreeNum already being updated by QuestEndUpdateFreeNum.
    /// </summary>
    private void UpdateViewButtonAndEquipList() {

        string[] cost1 = mArenaInfo.probe_cost1.Split('_');
        int num = int.Parse(cost1[1]);
        if (mFreeNum == 0)
        {
            mLblBtnQuestCostNum1.text = num.ToString();
        }else
        {
            mLblBtnQuestCostNum1.text = XmlModel.GetLanguage("quest_free");
        }
        mSprBtnQuestCostIcon1.gameObject.SetActive(mFreeNum == 0);


        mLblBtnQuestCostNum10.text = mArenaInfo.probe_cost10.Split('_')[1].ToString();
        mLblBtnQuestCostNum30.text = mArenaInfo.probe_cost30.Split('_')[1].ToString();

        // All three buttons take their coin icon from the single-quest cost type: "gold" for type
        // "2", otherwise "diamond".
        mSprBtnQuestCostCoin1.spriteName = mSprBtnQuestCostCoin10.spriteName = mSprBtnQuestCostCoin30.spriteName = cost1[0] == "2" ? "gold" : "diamond";

        UpdatePlayerGoldNum();

        mListCollection = new ListCollection();

        // Reward strings become "type,id,num" here, which is the form OnClickEquipItem parses
        // back. The probe must have an entry in mArenaRenderList.
        foreach (XmlProbeReward info in mArenaRenderList[mArenaInfo.probe]) {

            mListCollection.Add(info.probe_reward.Replace('_', ','));
        }
        mUIListLayoutTiled.DataProvider = mListCollection;

        // Recalculates the scroll cue arrows for the new item count.
        ListArrow();
    }
    #endregion

    #region 醱謹児聞喘
    /// <summary>
    /// 跡宒睿徭聞喘
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private string QuestInfoPersonal(GainInfoValue data) {

        // Builds one coloured personal log line from the probe name, the reward name and the
        // amount (the third reward part). It returns an empty string when the reward is not in the
        // current probe's pool.
        string[] rewardParts = data.reward.Split('_');
        int rewardId = int.Parse(rewardParts[1]);
        string info = string.Empty;

        // The area name comes from the gain's own arenaId, while the reward lookup below uses the
        // currently selected probe.
        XmlProbe xmlProbe = XmlModel.Get("XmlProbe", data.arenaId) as XmlProbe;
        string areaStr = xmlProbe.probe_name;

        XmlProbeReward openRenderInfo = GetRewardInfo(data.reward);

        if (openRenderInfo != null) {

            info = ColorConfig.QulityStr[openRenderInfo.probe_colour] + string.Format(XmlModel.GetLanguage("quest_mLblPersonaInfo"), areaStr, openRenderInfo.name, rewardParts[2]) + "[-]\n";
        }
        return info;
    }

    /// <summary>
    /// ん婓醱謹聞喘
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private string QuestInfoPublic(ProbaHistoryValue data) {

        //rewards:1_283_1 

        string[] rewardParts = data.reward.Split('_');
        int rewardId = int.Parse(rewardParts[1]);
        string info = string.Empty;
        // Same as the personal line, but with the player's nickname first and the area taken from
        // prob_id.
        XmlProbe xmlProbe = XmlModel.Get("XmlProbe", data.prob_id) as XmlProbe;
        string areaStr = xmlProbe.probe_name;

        XmlProbeReward openRenderInfo = GetRewardInfo(data.reward);
        if (openRenderInfo != null) {

            info = ColorConfig.QulityStr[openRenderInfo.probe_colour] + string.Format(XmlModel.GetLanguage("quest_mLblPublicInfo"), new object[] { data.nickname, areaStr, openRenderInfo.name, rewardParts[2] }) + "[-]\n";
        }

        return info;
    }
    #endregion

    #region 瑩垂跡宒匯旰講俴聞喘
    /// <summary>
    /// 瑩垂跡宒匯旰聞喘
    /// </summary>
    /// <param name="reward">聞喘ㄛ{type}_{id}_{num}</param>
    /// <returns></returns>
    private XmlProbeReward GetRewardInfo(string reward) {

        // Linear search for an exact "type_id_num" match in the current probe's pool. It returns
        // null when there is no match, and callers skip the line or the colour check.
        foreach (XmlProbeReward info in mArenaRenderList[mArenaInfo.probe]) {

            if (info.probe_reward == reward) {

                return info;
            }
        }
        return null;
    }
    /// <summary>
    /// Seconds left before free tries refill. UpdataFreeTime decrements it once per second.
    /// </summary>
    private int mColdTime;
    private int mMaxNum;
    private int mFreeNum;
    #endregion

    #region ѣ朕
    /// <summary>
    /// 贋划諉晤諏諒儺
    /// </summary>
    private void UpdatePlayerGoldNum() {
        // When the single-quest cost type is "1", gold is shown. Otherwise silver is shown, in
        // thousands above 1000, so 12500 displays as "12" with the "K" unit.
        string[] cost1 = mArenaInfo.probe_cost1.Split('_');

        if (cost1[0] == "1") {

            mGoldNumUnit.gameObject.SetActive(false);
            mGoldNum.text = mGlobalModel.User.gold.ToString();

        } else if (mGlobalModel.User.silver > 1000) {

            mGoldNum.text = (mGlobalModel.User.silver / 1000).ToString();
            mGoldNumUnit.gameObject.SetActive(true);
        } else {

            mGoldNum.text = mGlobalModel.User.silver.ToString();
            mGoldNumUnit.gameObject.SetActive(false);
        }

        mGoldNumCoin.spriteName = cost1[0] == "2" ? "gold" : "diamond";
    }
    #endregion
    private void QuestEndUpdateFreeNum(PresultOpenDiscoveryProbaValue data)
    {
        // Removes any running countdown before deciding whether to start a new one, so at most one
        // timer runs.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
        mFreeNum = data.curnum;
        mMaxNum = data.maxnum;
        if (data.curnum > 0)
        {
            // With free tries left, "cur/max" is shown. With none left, the cooldown is formatted
            // from seconds.
            mLblFreeQuestNum.text = string.Format(XmlModel.GetLanguage("quest_free_num").Replace("\\n", "\n"), mFreeNum, mMaxNum);
        }else
        {
            mColdTime = data.coldtime;
            // 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 1, "02" and "05".
            // Minutes and seconds are zero-padded, hours are not.
            int hourNum = mColdTime / 3600;
            int minutes = (mColdTime - mColdTime / 3600 * 3600) / 60;
            int secondNum = mColdTime % 60;
            mLblFreeQuestNum.text = string.Format(XmlModel.GetLanguage("quest_free_cold_time").Replace("\\n", "\n"), hourNum, minutes <= 9 ? ("0" + minutes) : minutes.ToString(), secondNum <= 9 ? ("0" + secondNum) : secondNum.ToString());
            string[] cost1 = mArenaInfo.probe_cost1.Split('_');
            // An interval of 1 s with a count of -1 repeats until the timer is removed.
            UpdateManager.GetInstance().AddTimerHandler(UpdataFreeTime, 1f, -1);
        }
        
    }


    /// <summary>
    /// Counts the cooldown down by one each second. When it reaches 0, free tries are restored to
    /// the maximum and the single-quest button shows as free again.
    /// </summary>
    private void UpdataFreeTime()
    {
        mColdTime-- ;
        if (mColdTime > 0 )
        {
            int hourNum = mColdTime / 3600;
            int minutes = (mColdTime - mColdTime / 3600 * 3600) / 60;
            int secondNum = mColdTime % 60 ;
            mLblFreeQuestNum.text = string.Format(XmlModel.GetLanguage("quest_free_cold_time").Replace("\\n", "\n"), hourNum, minutes <= 9 ? ("0" + minutes) : minutes.ToString(), secondNum <= 9 ? ("0" + secondNum) : secondNum.ToString());
        }else
        {
            mFreeNum = mMaxNum ;
            mLblFreeQuestNum.text = string.Format(XmlModel.GetLanguage("quest_free_num").Replace("\\n", "\n"), mFreeNum, mMaxNum);
            mLblBtnQuestCostNum1.text = XmlModel.GetLanguage("quest_free");
            mSprBtnQuestCostIcon1.gameObject.SetActive(false);
            // The countdown handler is removed once the free tries refill.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
        }

    }

    /// <summary>
    /// 跡跡宒皈
    /// </summary>
    private void ListArrow() {
        // Four items per row and 100 units per row. The count is divided as integers before Ceil,
        // so 9 items give 9/4 = 2 and a height of 200.
        mListPanelHeight = Mathf.Ceil(mUIListLayoutTiled.DataProvider.Count / 4) * 100;
        mListUp.gameObject.SetActive(false);
        // The up arrow starts hidden. The down arrow shows only when the content is taller than
        // the panel's view.
        mListDown.gameObject.SetActive(mListPanelHeight > mUIListLayoutTiled.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
        mUIListLayoutTiled.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
    }

    /// <summary>
    /// Runs each time the grid stops scrolling. Up shows once the panel has moved past mTopNum, and
    /// down shows while the bottom edge is still out of view.
    /// </summary>
    private void RefreshListPanelCuesArrow() {

        mListUp.gameObject.SetActive(mUIListLayoutTiled.transform.parent.localPosition.y > mTopNum);

        mListDown.gameObject.SetActive(mTopNum + mListPanelHeight - mUIListLayoutTiled.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mUIListLayoutTiled.transform.parent.localPosition.y);
    }
}
