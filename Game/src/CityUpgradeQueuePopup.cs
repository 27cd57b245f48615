/*
 * Drives a collapsible city panel listing running cooldown queues: building slots in Grid1 and up
 * to three fixed slots in Grid2 for the building types the player's level has opened. Start builds
 * one renderer per slot, subscribes to model notifications and requests the list, and
 * GetUpgradeQueueListSucceed then matches each received UpgradeColdListValue to a renderer by
 * btype and qid. Clicks on a renderer come back through OnEventHandler, which asks for family
 * assist, sends a direct speed-up, or opens FastPopup and remembers mbtype and mqid so that
 * OnFastClearCD can send the chosen speed-up later. Success handlers patch ctime on the matching
 * renderer and report mList through eventHandler. OnClickArrow and OpenUpgradeQueue, gated by
 * mIsShow, remove and re-add the speed-up observers as the panel hides and shows.
 */
using UnityEngine;

public class CityUpgradeQueuePopup : Controller {
    ProductionCenterModel mProductionCenterModel;
    CityModel mCityModel;
    FamilyModel mFamilyModel;
    GlobalModel mGlobalModel;
    BagModel mBagModel;
    TrainingModel mTrainingModel;
    /// <summary>
    /// Renderers in hierarchy order; the code treats the first maxTimeCount entries as the Grid1
    /// building slots and the rest as the Grid2 slots typed by ResetUI.
    /// </summary>
    UICityUpgradeQueueItemRenderer[] mItems;
    UIGrid mGrid1;
    UIGrid mGrid2;
    GameObject mGoLines;
    /// <summary>
    /// btype and qid of the last entry handled by the click path, read by OnFastClearCD when
    /// FastPopup reports the chosen speed-up.
    /// </summary>
    int mbtype;
    int mqid;
    UISprite[] mSprLines;
    UISprite mSprBg;
    UIButton mBtnHide;
    /// <summary>
    /// Last list received by GetUpgradeQueueListSucceed; passed to eventHandler after hides and
    /// speed-ups, and null when the received data was null or not an UpgradeColdListValue array.
    /// </summary>
    UpgradeColdListValue[] mList;
    int mMeetingLevel;
    int mProductionCenter;
    int mTraining;
    TypeEventHandler mTypeEventHandler;
    /// <summary>
    /// Family id at the last check; OnUpdateUser compares against it to notice the user leaving a
    /// family.
    /// </summary>
    int mOldFamilyId;
    /// <summary>
    /// Starts true because Start adds the same observers that OpenUpgradeQueue adds, so the first
    /// OnClickArrow may remove them.
    /// </summary>
    private bool mIsShow = true;

    protected override void Start() {
        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        mFamilyModel.AddObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", GetSendFamilyAssistSucceed);

        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("GET_UPGRADE_QUEUE_LIST_SUCCEED", GetUpgradeQueueListSucceed);
        mCityModel.AddObserver("SPEED_QUEUE_METTING_SUCCEED", OnSpeedQueueMettingSucceed);
        mCityModel.AddObserver("Speedqueue", OnSpeedQueueMettingSucceed);
        mCityModel.AddObserver("Addbuildqueue", ClearOrAddColdTimeBack);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);
        mGlobalModel.AddObserver("GET_FAMILY_HELP_PUSH_SUCCEED", OnGetFamilyHelpPushSucceed);
        mGlobalModel.AddObserver("UpdateResource", OnUpdateUser);

        mProductionCenterModel = ModelManager.GetModel<ProductionCenterModel>();
        mProductionCenterModel.AddObserver("GET_SPEED_UP_SUCCEED", GetSpeedUpSucceed);

        mBagModel = ModelManager.GetModel<BagModel>();

        mTrainingModel = ModelManager.GetModel<TrainingModel>();
        mTrainingModel.AddObserver(TrainingEventType.OPEN_TYPE(EArenaType.City), OnSpeedTrainingSucceed);

        mGrid1 = UnityHelper.Get<UIGrid>(transform, "Grid1");
        mGrid2 = UnityHelper.Get<UIGrid>(transform, "Grid2");
        mGoLines = UnityHelper.GetObject(transform, "Lines");
        // Each sprite under Lines belongs to one Grid2 slot; all start hidden and ResetUI turns on
        // one per opened slot.
        mSprLines = UnityHelper.GetObject(transform, "Lines").GetComponentsInChildren<UISprite>();
        for (int iIndex = 0; iIndex < mSprLines.Length; ++iIndex) {
            mSprLines[iIndex].gameObject.SetActive(false);
        }
        mSprBg = UnityHelper.GetSprite(transform, "Background");

        GameObject obj = AssetManager.LoadAtModule("CityUpgradeQueueItemRenderer", "City");
        // Example: maxTimeCount 2 creates 5 renderers, two under Grid1 and three under Grid2, one
        // for each Grid2 type ResetUI can open.
        for (int iIndex = 0; iIndex < mCityModel.maxTimeCount + 3; ++iIndex) {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            if (iIndex < mCityModel.maxTimeCount)
                go.transform.parent = mGrid1.transform;
            else
                go.transform.parent = mGrid2.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }

        mGrid1.repositionNow = true;
        mGrid2.repositionNow = true;
        mBtnHide = UnityHelper.GetButton(transform, "Arrow");

        EventDelegate.Add(mBtnHide.onClick, OnClickArrow);

        mItems = gameObject.GetComponentsInChildren<UICityUpgradeQueueItemRenderer>();
        // Index counts from 1, so only the first two renderers stay active here; the Grid2 ones
        // are switched on later by ResetUI.
        int index = 1;
        foreach (UICityUpgradeQueueItemRenderer item in mItems) {
            item.Index = index;
            if (index > 2) {
                item.gameObject.SetActive(false);
            }
            ++index;
            item.eventHandler = this.OnEventHandler;
            item.Data = null;
        }

        mCityModel.DoCityUpgradeQueue();
        ResetUI();

        // Recorded so OnUpdateUser reacts only to a change of family id.
        mOldFamilyId = GlobalModel.GetUser().family_id;

        base.Start();
    }
    /// <summary>
    /// Each level check that passes (mMeetingLevel, then mProductionCenter, then mTraining, each
    /// the open_point of an XmlBuild record) activates the next unused Grid2 slot and one line
    /// sprite and gives it Index 4, 5 or 6 and Btype 3, 2 or 4; the background, grid, lines and
    /// arrow are then placed to fit the count.
    /// </summary>
    public void ResetUI() {
        int itvipIndex = 0;

        XmlBuild meeting = XmlModel.Get<XmlBuild>(22000006);
        mMeetingLevel = meeting.open_point;
        XmlBuild productCenter = XmlModel.Get<XmlBuild>(22000009);
        mProductionCenter = productCenter.open_point;
        XmlBuild trainingCenter = XmlModel.Get<XmlBuild>(22000005);
        mTraining = trainingCenter.open_point;

        if (mMeetingLevel <= GlobalModel.GetUser().level) {
            mItems[itvipIndex + mCityModel.maxTimeCount].gameObject.SetActive(true);
            mSprLines[itvipIndex].gameObject.SetActive(true);
            mItems[itvipIndex + mCityModel.maxTimeCount].Index = 4;
            mItems[itvipIndex + mCityModel.maxTimeCount].Btype = 3;
            ++itvipIndex;
        }
        if (mProductionCenter <= GlobalModel.GetUser().level) {
            // Slots are packed: if the first check fails, this Btype 2 entry takes the first Grid2
            // slot instead of the second.
            mItems[itvipIndex + mCityModel.maxTimeCount].gameObject.SetActive(true);
            mSprLines[itvipIndex].gameObject.SetActive(true);
            mItems[itvipIndex + mCityModel.maxTimeCount].Index = 5;
            mItems[itvipIndex + mCityModel.maxTimeCount].Btype = 2;
            ++itvipIndex;
        }
        if (mTraining <= GlobalModel.GetUser().level) {
            mItems[itvipIndex + mCityModel.maxTimeCount].gameObject.SetActive(true);
            mSprLines[itvipIndex].gameObject.SetActive(true);
            mItems[itvipIndex + mCityModel.maxTimeCount].Index = 6;
            mItems[itvipIndex + mCityModel.maxTimeCount].Btype = 4;
            ++itvipIndex;
        }
        // Example with maxTimeCount 2 and two slots open: Grid2 y is -45 - 110 = -155, background
        // height 80 + 110 + 120 = 310, arrow y -310 + 31 = -279, lines y -140.
        mGrid2.transform.localPosition = new Vector3(171, -45 - mCityModel.maxTimeCount * 55, 0);
        mSprBg.height = 80 + 55 * mCityModel.maxTimeCount + itvipIndex * 60;
        mBtnHide.transform.localPosition = new Vector3(352, -mSprBg.height + 31, 0);
        mGoLines.transform.localPosition = new Vector3(197, -30 - mCityModel.maxTimeCount * 55);
    }
    /// <summary>
    /// Slides the panel 400 units left of the shown position StartTween uses, fires FinishHide with
    /// mList once the tween ends, and drops the speed-up observers while hidden. The mIsShow guard
    /// keeps a second click from removing them again.
    /// </summary>
    public void OnClickArrow() {

        if (!mIsShow)
            return;

        AudioManager.PlayButtonSound();
        TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f, new Vector3(-Config.RealWidth / 2f + 1f -400, 183, 0));
        tp.method = UITweener.Method.EaseIn;
        // The trailing true registers the callback as one-shot, so repeated hides do not stack
        // FinishHide calls.
        EventDelegate.Add(tp.onFinished, delegate () {
            if (eventHandler != null) {
                eventHandler("FinishHide", mList);
            }
        }, true);

        if (mGlobalModel != null) {
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
            mGlobalModel.RemoveObserver("UpdateResource", OnUpdateUser);
            mGlobalModel = null;
        }
        if (mCityModel != null) {
            mCityModel.RemoveObserver("SPEED_QUEUE_METTING_SUCCEED", OnSpeedQueueMettingSucceed);
            mCityModel.RemoveObserver("Speedqueue", OnSpeedQueueMettingSucceed);
        }
        if (mProductionCenterModel != null) {
            mProductionCenterModel.RemoveObserver("GET_SPEED_UP_SUCCEED", GetSpeedUpSucceed);
            mProductionCenterModel = null;
        }

        // Also removes a pending BuyItem subscription left by OnFastClearCD.
        if (mBagModel != null) {
            mBagModel.RemoveObserver("BuyItem", OnBuyItemSucceed);
            mBagModel = null;
        }
        if (mTrainingModel != null) {
            mTrainingModel.RemoveObserver(TrainingEventType.OPEN_TYPE(EArenaType.City), OnSpeedTrainingSucceed);
            mTrainingModel = null;
        }

        mIsShow = false;
    }

    /// <summary>
    /// One-shot follow-up to the production purchase in OnFastClearCD: applies the bought item_id
    /// and num as a production speed-up, then unsubscribes so a later purchase is not handled here.
    /// </summary>
    void OnBuyItemSucceed(object data) {
        ASObject item = data as ASObject;
        mProductionCenterModel.DoProductSpeedTime((int)item["item_id"], (int)item["num"], 0, 0);

        mBagModel.RemoveObserver("BuyItem", OnBuyItemSucceed);
    }

    /// <summary>
    /// Clears the quick flag for the qid whose assist request succeeded, on the first renderer
    /// holding it and on every cached coldlist entry with it, so renderer and cache agree.
    /// </summary>
    void GetSendFamilyAssistSucceed(object data) {
        int id = (int)data;
        foreach (UICityUpgradeQueueItemRenderer item in mItems) {
            UpgradeColdListValue value = item.Data as UpgradeColdListValue;
            if (value != null) {
                if (id == value.qid) {
                    value.quick = 0;
                    item.SetQuickType(value.quick);
                    break;
                }
            }
        }
        if (mCityModel.buildsCache != null && mCityModel.buildsCache.coldlist != null) {
            if (mCityModel.buildsCache.coldlist.Length > 0) {
                for (int iIndex = 0; iIndex < mCityModel.buildsCache.coldlist.Length; ++iIndex) {
                    if (mCityModel.buildsCache.coldlist[iIndex].qid == id) {
                        mCityModel.buildsCache.coldlist[iIndex].quick = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds slot contents in two passes. First, every renderer whose Data has no list entry
    /// with equal btype, qid and lv is emptied, so finished or level-changed entries disappear.
    /// Second, each entry is placed by btype: 1 into Grid1, 2, 3 and 4 into the Grid2 slot with
    /// that Btype, and only once the user level reaches the matching open_point.
    /// </summary>
    void GetUpgradeQueueListSucceed(object data) {
        mList = data as UpgradeColdListValue[];
        // Filled from the btype 3 entry; if none is placed it is still published below, with
        // default fields and isNew set.
        TechColdTeamValue tct = new TechColdTeamValue();
        if (mList == null) {
            ClearQueue();
        } else {
            foreach (UICityUpgradeQueueItemRenderer item in mItems) {
                bool isHas = false;
                foreach (UpgradeColdListValue value in mList) {
                    if (item.Data != null) {
                        if ((item.Data as UpgradeColdListValue).btype == value.btype && (item.Data as UpgradeColdListValue).qid == value.qid
                        && (item.Data as UpgradeColdListValue).lv == value.lv) {
                            isHas = true;
                            break;
                        }
                    }
                }
                if (!isHas)
                    item.Data = null;
            }

            foreach (UpgradeColdListValue value in mList) {
                if (value.btype == 1) {
                    bool isHas = false;
                    int index = 0;
                    // A btype 1 entry reuses the Grid1 slot already holding its qid, else takes
                    // the first empty Grid1 slot; with every slot full and no match, it is not
                    // shown. Example: slot 0 holds qid 7 and slot 1 is empty, so an entry with qid
                    // 9 goes to slot 1.
                    for (int iIndex = 0; iIndex < mCityModel.maxTimeCount; ++iIndex) {
                        if (mItems[iIndex].Data != null) {
                            if ((mItems[iIndex].Data as UpgradeColdListValue).qid == value.qid)
                            {
                                isHas = true;
                                index = iIndex;
                            }
                        }
                    }
                    for (int iIndex = 0; iIndex < mCityModel.maxTimeCount; ++iIndex) {
                        if (!isHas && mItems[iIndex].Data == null) {
                            mItems[iIndex].Data = value;
                            break;
                        }
                        // With a match, the first iteration writes to the matched slot and stops.
                        if (isHas) {
                            mItems[index].Data = value;
                            break;
                        }
                    }
                } else if (value.btype == 3) {
                    if (GlobalModel.GetUser().level >= mMeetingLevel) {
                        for (int iIndex = mCityModel.maxTimeCount; iIndex < mItems.Length; ++iIndex) {
                            if (mItems[iIndex].Btype == value.btype) {
                                mItems[iIndex].Data = value;
                                tct.btype = value.btype;
                                tct.ctime = value.ctime;
                                tct.lv = value.lv;
                                tct.quick = value.quick;
                                tct.stype = value.stype;
                                tct.tid = value.qid;

                                break;
                            }
                        }
                    }
                }
                else if (value.btype == 2 ) {
                    if (GlobalModel.GetUser().level >= mProductionCenter) {
                        for (int iIndex = mCityModel.maxTimeCount; iIndex < mItems.Length; ++iIndex) {
                            if (mItems[iIndex].Btype == value.btype) {
                                mItems[iIndex].Data = value;
                                break;
                            }
                        }
                    }
                } else if (value.btype == 4) {
                    if (GlobalModel.GetUser().level >= mTraining) {
                        for (int iIndex = mCityModel.maxTimeCount; iIndex < mItems.Length; ++iIndex) {
                            if (mItems[iIndex].Btype == value.btype) {
                                mItems[iIndex].Data = value;
                                break;
                            }
                        }
                    }
                }
            }
        }
        tct.isNew = true;
        MeetingQueueBarController.coolTime = tct;
    }

    void ClearQueue() {
        foreach (UICityUpgradeQueueItemRenderer item in mItems) {
            item.Data = null;
        }
    }

    /// <summary>
    /// OnClickControl chooses a speed-up path for the clicked entry, OnClickUnLock offers to buy
    /// another building slot, and OnJumpToModule opens the screen for the btype passed as data.
    /// </summary>
    void OnEventHandler(string type, object data) {
        AudioManager.PlayButtonSound();
        if (type == "OnClickControl") {
            UpgradeColdListValue value = data as UpgradeColdListValue;
            // Family assist comes first only when ctime is above 300, the entry is marked quick
            // and the user has a family; otherwise btype decides.
            if (value.ctime > 300 && value.quick == 1 && GlobalModel.GetUser().family_id > 0)
                mFamilyModel.DoSendFamilyAssist(value.btype, value.stype, value.qid);
            else
            {
                // For btype 1, 2 and 3 a ctime from 1 to 300 goes straight to the model with a
                // final argument of 1, while a larger or non-positive ctime opens FastPopup; btype
                // 4 always opens FastPopup.
                if (value.btype == 1) {
                    if (value.ctime > 0 && value.ctime <= 300) {
                        mCityModel.RequestSpeedqueue(value.qid, 1, 0, 0, 0, 1);
                    }
                    else {
                        FastPopup.Show(value.ctime, QueueName((data as UpgradeColdListValue).qid), QueueLevel((data as UpgradeColdListValue).qid), 300, true, EFastType.Normal);
                    }
                } else if (value.btype == 2) {
                    if (value.ctime > 0 && value.ctime <= 300) {
                        mProductionCenterModel.DoProductSpeedTime(0, 0, 0, 1);
                    }
                    else {
                        FastPopup.Show(value.ctime, QueueName((data as UpgradeColdListValue).qid), QueueLevel((data as UpgradeColdListValue).qid), 300, true, EFastType.Normal);
                    }
                } else if (value.btype == 3) {
                    if (value.ctime > 0 && value.ctime <= 300) {
                        mCityModel.RequestSpeedqueue(value.qid, 3, 0, 0, 0, 1);
                    }
                    else
                        FastPopup.Show(value.ctime, QueueName((data as UpgradeColdListValue).qid), QueueLevel((data as UpgradeColdListValue).qid), 300, ((data as UpgradeColdListValue).qid != 19000035), EFastType.Normal);
                } else if (value.btype == 4) {
                    FastPopup.Show(value.ctime, QueueName((data as UpgradeColdListValue).qid), QueueLevel((data as UpgradeColdListValue).qid), int.MinValue, true, EFastType.Traning);
                }
                // Recorded after every non-assist branch, so a later FastClearCD reply targets
                // this entry.
                mbtype = (data as UpgradeColdListValue).btype;
                mqid = (data as UpgradeColdListValue).qid;
            }
        } else if (type =="OnClickUnLock")
        {
            // Price key: price_1 while nowTimeCount is at most maxTimeCount - 1, else price_2;
            // with maxTimeCount 3, nowTimeCount 2 uses price_1 and 3 uses price_2. Both language
            // values must parse as integers, and the same choice is made again when the player
            // confirms.
            Alert.Show(string.Format(XmlModel.GetLanguage("city_addTime"), mCityModel.nowTimeCount <= mCityModel.maxTimeCount - 1 ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2"))), null, 15, null,
                delegate (int iResult) {
                    if (iResult == (int)EAlertResult.YES)
                    {
                        CheckHasGold(mCityModel.nowTimeCount <= mCityModel.maxTimeCount - 1?int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2")));
                    }
                });
        }
        else if (type == "OnJumpToModule") {
            // Here data carries the btype as a boxed int, not an UpgradeColdListValue.
            int btype = (int)data;
            if (btype == 1) {
                Window.Show("Town", 0);
            } else if (btype == 2) {
                ModuleManager.Show("ProductionCenter", false);
            } else if (btype == 3) {
                Window.Show("Meeting", (int)EMeetingIndex.POSITION);
            } else if (btype == 4) {
                Window.Show("Training", (int)EArenaType.City);
            }
        }
    }

    /// <summary>
    /// Short of gold, shows a YES/NO prompt whose YES opens the Pay module; otherwise requests the
    /// extra slot, whose Addbuildqueue notification reaches ClearOrAddColdTimeBack.
    /// </summary>
    private void CheckHasGold(int cost)
    {
        if(mGlobalModel.User.gold < cost)
        {
            Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, (int)EAlertType.YESNO, null, delegate (int iResult)
            {
                if (iResult == (int)EAlertResult.YES)
                {
                    ModuleManager.Show("Pay", false);
                }
            }, null, null, false);
            alert.LabelYes = XmlModel.GetLanguage("under_pay");
        }
        else
        {
            mCityModel.RequestAddbuildqueue();
        }
    }

    /// <summary>
    /// Applies a speed-up reply to the renderer whose qid equals id. With an item, ctime drops by
    /// the number after the first '_' in its effect_type times num, plus 1: ctime 1000, a value of
    /// 300 and num 2 give 401. With item_id 0 or less the entry is set to 0.
    /// </summary>
    void OnSpeedQueueMettingSucceed(object data) {
        ASObject value = data as ASObject;
        int itemId = (int)value["item_id"];
        int num = (int)value["num"];
        int qid = (int)value["id"];
        int free = (int)value["free"];
        // free 1 only adds a success text; the ctime update runs either way.
        if(free==1)
        TextAlert.Show(XmlModel.GetLanguage("metting_jiasuchenggong"), Color.green); 
        int time = 0;
        foreach (UICityUpgradeQueueItemRenderer itme in mItems) {
            if (itme.Data != null) {
                if ((itme.Data as UpgradeColdListValue).qid == qid) {
                    if (itemId > 0) {
                        XmlEquip xml = XmlModel.Get<XmlEquip>(itemId);
                        string[] effectType = xml.effect_type.Split(new char[] { '_' });
                        time = (itme.Data as UpgradeColdListValue).ctime - int.Parse(effectType[1]) * num + 1;
                    } else {
                        time = 0;
                    }
                    (itme.Data as UpgradeColdListValue).ctime = time;
                    // Reassigning Data passes the changed value through the renderer's setter
                    // again.
                    itme.Data = itme.Data as UpgradeColdListValue;

                    // FastPopup is told the new time only while Config.IsInModule is false.
                    if (mGlobalModel != null && !Config.IsInModule) {
                        mGlobalModel.NotifyAnObserver("UpdateFastPopup", time);
                    }
                    break;
                }
            }
        }
        // An empty type with mList reports the changed list to the owner.
        if (eventHandler != null) {
            eventHandler(string.Empty, mList);
        }
    }
    /// <summary>
    /// Production reply: a ctime of 0 clears the first btype 2 renderer, while a positive ctime
    /// goes to the renderer whose qid equals the reply's tid. UpdateFastPopup is sent here without
    /// checking Config.IsInModule.
    /// </summary>
    void GetSpeedUpSucceed(object data) {
        PresultProductListValue value = data as PresultProductListValue;
        int time = value.listvo.listvo.ctime;
        if (mGlobalModel != null) {
            mGlobalModel.NotifyAnObserver("UpdateFastPopup", time);
        }
        foreach (UICityUpgradeQueueItemRenderer itme in mItems) {
            if (time == 0 && itme.Data != null && (itme.Data as UpgradeColdListValue).btype == 2) {
                (itme.Data as UpgradeColdListValue).ctime = time;
                itme.Data = itme.Data as UpgradeColdListValue;
                break;
            } else if (time > 0 && itme.Data != null && (itme.Data as UpgradeColdListValue).qid == value.listvo.listvo.tid) {
                (itme.Data as UpgradeColdListValue).ctime = time;
                itme.Data = itme.Data as UpgradeColdListValue;
                break;
            }
        }
        if (eventHandler != null) {
            eventHandler(string.Empty, mList);
        }
    }
    /// <summary>
    /// Same pattern for training: 0 clears the first btype 4 renderer, and a positive countTime
    /// goes to the renderer whose qid equals trainValue.id parsed as an int.
    /// </summary>
    void OnSpeedTrainingSucceed(object data) {
        ArenaOpenSoldierValue arenaOpenSoldierValue = data as ArenaOpenSoldierValue;
        if (data == null)
            return;
        int time = arenaOpenSoldierValue.trainValue.countTime;
        if (mGlobalModel != null && !Config.IsInModule) {
            mGlobalModel.NotifyAnObserver("UpdateFastPopup", time);
        }
        foreach (UICityUpgradeQueueItemRenderer itme in mItems) {
            if (time == 0 && itme.Data != null && (itme.Data as UpgradeColdListValue).btype == 4) {
                (itme.Data as UpgradeColdListValue).ctime = time;
                itme.Data = itme.Data as UpgradeColdListValue;
                break;
            } else if (time > 0 && itme.Data != null && (itme.Data as UpgradeColdListValue).qid == int.Parse(arenaOpenSoldierValue.trainValue.id)) {
                (itme.Data as UpgradeColdListValue).ctime = time;
                itme.Data = itme.Data as UpgradeColdListValue;
                break;
            }
        }
        if (eventHandler != null) {
            eventHandler(string.Empty, mList);
        }
    }

    /// <summary>
    /// A family help push can change cooldowns, so the whole list is requested again.
    /// </summary>
    void OnGetFamilyHelpPushSucceed(object data) {
        mCityModel.DoCityUpgradeQueue();
    }
    /// <summary>
    /// Only a change to family id 0 is handled: every shown entry loses its quick flag, so assist
    /// is no longer offered. mOldFamilyId moves only in that case, so a switch to another nonzero
    /// id leaves it unchanged.
    /// </summary>
    void OnUpdateUser(object data) {
        if (mOldFamilyId == GlobalModel.GetUser().family_id)
            return;
        if (GlobalModel.GetUser().family_id == 0)
        {
            foreach (UICityUpgradeQueueItemRenderer item in mItems) {
                UpgradeColdListValue value = item.Data as UpgradeColdListValue;
                if (value != null) {
                    value.quick = 0;
                    item.SetQuickType(value.quick);
                }
            }
            mOldFamilyId = GlobalModel.GetUser().family_id;
        }
    }

    /// <summary>
    /// Sends the speed-up chosen in FastPopup for the entry stored in mbtype and mqid; nothing
    /// happens while this panel is inactive in the hierarchy.
    /// </summary>
    void OnFastClearCD(object obj) {
        SFastClearCD sFastClearCD = (SFastClearCD)obj;
        if (!gameObject.activeInHierarchy) {
           return;
        }
        if (mbtype == 1) {
            mCityModel.RequestSpeedqueue(mqid, 1, sFastClearCD.itemID, sFastClearCD.number, sFastClearCD.buyFlag, 0);
        } else if (mbtype == 2) {
            // With buyFlag 1 for production the item is bought first and OnBuyItemSucceed applies
            // it; removing before adding keeps a single BuyItem subscription.
            if (sFastClearCD.buyFlag == 1) {
                mBagModel.RemoveObserver("BuyItem", OnBuyItemSucceed);
                mBagModel.AddObserver("BuyItem", OnBuyItemSucceed);
                mBagModel.RequestBuyItem(sFastClearCD.itemID, sFastClearCD.number, (int)EMessageBoxType.BUY_PRODUCT_SPEED);
            }
            else
            {
                mProductionCenterModel.DoProductSpeedTime(sFastClearCD.itemID, sFastClearCD.number, sFastClearCD.buyFlag, 0);
            }
        } else if (mbtype == 3) {
            mCityModel.RequestSpeedqueue(mqid, 3, sFastClearCD.itemID, sFastClearCD.number, sFastClearCD.buyFlag, 0);
        } else if (mbtype == 4) {
            mTrainingModel.FastSoldierProcess(EArenaType.City, sFastClearCD.itemID, sFastClearCD.number, sFastClearCD.buyFlag);
        }
    }
    /// <summary>
    /// Shows the purchase message and reloads the list so the new slot or changed entry appears.
    /// </summary>
    void ClearOrAddColdTimeBack(object data) {
        LabelAlert.Show(XmlModel.GetLanguage("shop_buysuccess"));
        mCityModel.DoCityUpgradeQueue();
    }
    /// <summary>
    /// QueueLevel and QueueName look up the renderer holding qid tid for FastPopup's labels,
    /// falling back to 0 and an empty string when no renderer holds it.
    /// </summary>
    int QueueLevel(int tid) {
        foreach (UICityUpgradeQueueItemRenderer itme in mItems) {
            if (itme.Data != null) {
                if ((itme.Data as UpgradeColdListValue).qid == tid) {
                    return itme.SpeedUpLevel;
                }
            }
        }
        return 0;
    }

    string QueueName(int tid) {
        foreach (UICityUpgradeQueueItemRenderer itme in mItems) {
            if (itme.Data != null) {
                if ((itme.Data as UpgradeColdListValue).qid == tid) {
                    return itme.SpeedUpName;
                }
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Reverses OnClickArrow: fetches the models it nulled and re-adds the speed-up and FastClearCD
    /// observers; the mIsShow guard keeps repeated calls from adding them twice.
    /// </summary>
    public void OpenUpgradeQueue()
    {
        if (mIsShow)
            return;

        mCityModel.AddObserver("SPEED_QUEUE_METTING_SUCCEED", OnSpeedQueueMettingSucceed);
        mCityModel.AddObserver("Speedqueue", OnSpeedQueueMettingSucceed);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);
        mProductionCenterModel = ModelManager.GetModel<ProductionCenterModel>();
        mProductionCenterModel.AddObserver("GET_SPEED_UP_SUCCEED", GetSpeedUpSucceed);
        mBagModel = ModelManager.GetModel<BagModel>();
        mTrainingModel = ModelManager.GetModel<TrainingModel>();
        mTrainingModel.AddObserver(TrainingEventType.OPEN_TYPE(EArenaType.City), OnSpeedTrainingSucceed);
        mIsShow = true;
    }

    /// <summary>
    /// Does nothing until the base class sets mIsStart; otherwise refreshes slots with ResetUI and
    /// slides to x = -RealWidth/2 + 1. During the guide, GuideModel is notified once the tween
    /// finishes.
    /// </summary>
    public void StartTween()
    {
        if (!mIsStart) return;
        ResetUI();
        TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f, new Vector3(-Config.RealWidth / 2f + 1f, 183, 0));
        tp.method = UITweener.Method.EaseIn;
        if (GlobalModel.GetInstance().isInGuide)
        {
            EventDelegate.Add(tp.onFinished, delegate ()
            {
                ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenUpgradeQueue", null);
            }, true);
        }
    }
    /// <summary>
    /// Owner callback for FinishHide and list updates; it receives mList as data.
    /// </summary>
    public TypeEventHandler eventHandler {
        get {
            return mTypeEventHandler;
        }
        set {
            mTypeEventHandler = value;
        }
    }
}
