/*
 * Drives a map screen where the player moves between NPCs and fights them, either one click at a
 * time or in an automatic run. Show creates or reuses a single instance and stores the map value.
 * Start then asks UnderPalaceModel for the current state, and each "Enter_palace" reply goes
 * through OpenViewCallBack: NPC prefabs load one at a time, then SetViewData rebuilds the markers,
 * labels, battle log and reward counters. Battle results come back through BattleModel and
 * GlobalModel observers, and each one triggers another enter request, so the screen always redraws
 * from a fresh server reply. global.underWinFlag and mMapValue.is_auto decide together whether an
 * automatic run resumes after the screen is reopened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnderBattlePopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Single live instance used by Show, Hide and IsActivity; Close sets it back to null.
    /// </summary>
    private static UnderBattlePopup mInstance;
    private GlobalModel global;
    private UnderPalaceModel mModel;
    private BattleModel mBattleModel;
    /// <summary>
    /// Latest server reply. OpenViewCallBack replaces it, and every label, marker and reward method
    /// reads from it.
    /// </summary>
    private PalaceNpcValue mValue;
    private UITexture mSpBg;
    private UIButton mBtnClose;
    private UIButton mBtnReset;
    private UIButton mBtnAuto;
    private UILabel mLblAuto;
    private PalaceMapValue mMapValue;
    /// <summary>
    /// One entry per npcinfo element. Entries for NPCs with is_beat other than 0 stay null because
    /// no marker is created for them.
    /// </summary>
    private GameObject[] mAllNpc;
    /// <summary>
    /// Container for every NPC marker. SetAllNpcData destroys it and builds it again on each
    /// refresh, which removes stale markers in one step.
    /// </summary>
    private Transform builds;
    private GameObject mArrow;
    private UISprite mSpArrow1, mSpArrow2;
    private UIActionAnimation mPlayerAnim;

    private UILabel mLblHeartNum; //剩余心数
    private UILabel mLblName;//第几页
    private UILabel mLblNum;//第几层
    private TweenScale mHeartTween;
    private UILabel mLblReward1;
    private UILabel mLblReward2;
    private UILabel mLblReward3;
    private UILabel mLblReward4;
    private UILabel mLblCost;
    private UIListContent mZhanBao;
    /// <summary>
    /// The NPC whose can_beat is 1 in the latest reply, as chosen by SetCurNpcData; max is derived
    /// from its npc_id.
    /// </summary>
    private PalaceNpcInfoValue mCurValue;
    /// <summary>
    /// The NPC beaten most recently. When it differs from mCurValue and has a nonzero npc_id, the
    /// player tweens from its position instead of appearing at the new spot.
    /// </summary>
    private PalaceNpcInfoValue mUpValue;
    /// <summary>
    /// Position of the current NPC within the whole dungeon, worked out in SetViewData from
    /// mCurValue.npc_id. Its last digit, with 0 shown as 10, is the progress label.
    /// </summary>
    public int max;
    private UISprite mSpReward1, mSpReward2, mSpReward3, mSpReward4;
    /// <summary>
    /// True while results are handled automatically. BattleViewCallBack only redraws when this is
    /// set, and OnClickEnterBattle ignores clicks while it is set.
    /// </summary>
    private bool isAutoBattle;
    /// <summary>
    /// Mirrors the auto button's toggle and decides which arrow sprite shows and whether the player
    /// loops its attack.
    /// </summary>
    private bool isClickAuto;
    /// <summary>
    /// Set by a win in SetNextAnim and consumed once by the next SetViewData, so reward counters
    /// only pulse after a battle.
    /// </summary>
    private bool isPlayRewardAnim;
    /// <summary>
    /// Suffixes that LoadingAnimation cycles through every 0.3 seconds to animate the text next to
    /// the auto label.
    /// </summary>
    private string[] STRLOAD = new string[] { string.Empty, ".", "..", "..."};

    private int mHeroPrefabCount;
    public EventHandler eventHandler;
    /// <summary>
    /// Distinct NPC prefab names that still need loading. OpenViewCallBack fills it and
    /// StartLoadHero drains it one entry per load callback.
    /// </summary>
    protected Queue<string> mNeedLoadPrefabs;
    private CampModel mCampModel;
    /// <summary>
    /// Reward list from the previous reply. Its bids choose which counters animate; the values
    /// still come from the current reply.
    /// </summary>
    private CommonRewardValue[] lastReward;

    private GameObject mAutoLabel;
    private UILabel mLbAutoPoint;

    private UILabel mLbTime;
    /// <summary>
    /// Countdown value, with -1 meaning no countdown. SetColdTime sets it to 20, and manual mode or
    /// stopping auto resets it to -1.
    /// </summary>
    private int cTime = -1;

    protected void OnEnable()
    {
        // Restarts the screen's looping music whenever the object is enabled. SetNextAnim plays it
        // again after each battle.
        AudioManager.GetInstance().PlayMusic("lingmu", true, true);
    }

    // Use this for initialization
    protected override void Start()
    {
        // Start reads mMapValue, so Show must assign it first. Show does this right after
        // Instantiate, before Unity calls Start.
        mValue = new PalaceNpcValue();
        mCurValue = new PalaceNpcInfoValue();
        mUpValue = new PalaceNpcInfoValue();
        mNeedLoadPrefabs = new Queue<string>();
        mSpBg = UnityHelper.Get<UITexture>(transform, "bg");
        // The background name takes an offset from the mausoleum id; for example, 16020003 gives
        // "under3".
        mSpBg.mainTexture = AssetManager.Load<Texture>(AssetURI.GetBackgroundPath("under"+(mMapValue.mausoleum_id-16020000)));

        global = ModelManager.GetModel<GlobalModel>();
        global.isInUnderBattleView = true; //进入地宫界面
        #region 初始化数据层
        mModel = ModelManager.GetModel<UnderPalaceModel>();
        // The request is sent before the observers are added on the next lines, so the reply is
        // expected to arrive after this method returns.
        mModel.RequestEnterPalace(mMapValue.mausoleum_id);
        mModel.AddObserver("Enter_palace", OpenViewCallBack);
        mModel.AddObserver("Reset_back", ResetCallBack);
        mModel.AddObserver("Relive_back", RelifeCallBack);
        mModel.AddObserver("StarAutoBattle", SetAutoBattle);
        mModel.AddObserver("StopAutoBattle", StopAutoBattle);
        mBattleModel = ModelManager.GetModel<BattleModel>();
        mBattleModel.AddObserver("Close", BattleFinishCallBack);
        mBattleModel.AddObserver("Result", BattleViewCallBack);//战斗成功
        mBattleModel.AddObserver("Error", BattleLoseCallBack);
        global.AddObserver("AutoBattleSuc", AutoBattleViewCallBack);
        global.AddObserver("AutoBattleLose", AutoBattleLoseCallBack);
        mCampModel = ModelManager.GetModel<CampModel>();
        #endregion

        #region 初始化View
        Transform topLeft = UnityHelper.GetObject(transform, "AnchorTopLeft").transform;
        Transform bottomRight = UnityHelper.GetObject(transform, "AnchorBottomRight").transform;
        mBtnClose = UnityHelper.GetButton(transform, "btnClose");
        EventDelegate.Add(mBtnClose.onClick, Close);
        mBtnReset = UnityHelper.GetButton(bottomRight, "reset");
        EventDelegate.Add(mBtnReset.onClick, ClickReset);
        UnityHelper.GetLabel(mBtnReset, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_reset");

        mAutoLabel = UnityHelper.GetObject(transform, "bg/AutoLabel");
        UnityHelper.GetLabel(mAutoLabel.gameObject, "Label").text = XmlModel.GetLanguage("under_jinxing");
        mLbAutoPoint = UnityHelper.GetLabel(mAutoLabel.gameObject, "point");
        mLbTime = UnityHelper.GetLabel(mAutoLabel.gameObject,"Time");
        mAutoLabel.gameObject.SetActive(false);
        mCount = 0;
        // Removing the handler before adding it keeps one registration even if Start runs again on
        // a reused object.
        UpdateManager.GetInstance().RemoveTimerHandler(LoadingAnimation);
        UpdateManager.GetInstance().AddTimerHandler(LoadingAnimation, 0.3f, -1);

        mBtnAuto = UnityHelper.GetButton(bottomRight, "auto");
        EventDelegate.Add(mBtnAuto.onClick, OnClickAuto);
        mLblAuto = UnityHelper.GetLabel(mBtnAuto, "Lbl");
        mLblAuto.text = XmlModel.GetLanguage("under_auto");

        mArrow = UnityHelper.GetObject(mSpBg, "arrow");
        mSpArrow1 = UnityHelper.GetSprite(mArrow, "Sprite1");
        mSpArrow2 = UnityHelper.GetSprite(mArrow, "Sprite2");

        mLblHeartNum = UnityHelper.GetLabel(topLeft, "heartNum");
        UIEventListener.Get(mLblHeartNum.gameObject).onClick = ClickShowReward0;
        mLblName = UnityHelper.GetLabel(transform, "AnchorTopLeft/name");
        mLblNum = UnityHelper.GetLabel(transform, "AnchorTopLeft/num");
        mLblReward1 = UnityHelper.GetLabel(topLeft, "gold/num");
        UIEventListener.Get(mLblReward1.gameObject).onClick = ClickShowReward1;
        mLblReward2 = UnityHelper.GetLabel(topLeft, "yellow/num");
        UIEventListener.Get(mLblReward2.gameObject).onClick = ClickShowReward2;
        mLblReward3 = UnityHelper.GetLabel(topLeft, "white/num");
        UIEventListener.Get(mLblReward3.gameObject).onClick = ClickShowReward3;
        mLblReward4 = UnityHelper.GetLabel(topLeft, "jin/num");
        UIEventListener.Get(mLblReward4.gameObject).onClick = ClickShowReward4;
        mLblCost = UnityHelper.GetLabel(bottomRight, "costNum");

        mSpReward1 = UnityHelper.GetSprite(topLeft, "gold/icon");
        mSpReward2 = UnityHelper.GetSprite(topLeft, "yellow/icon");
        mSpReward3 = UnityHelper.GetSprite(topLeft, "white/icon");
        mSpReward4 = UnityHelper.GetSprite(topLeft, "jin/icon");

        mHeartTween = UnityHelper.Get<TweenScale>(topLeft, "heart");

        mZhanBao = UnityHelper.Get<UIListContent>(bottomRight, "ScrollView/ListContent");
        mZhanBao.ItemRenderer = AssetManager.LoadAtModule("UnderPalaceLabelItemRenderer", "UnderPalace");

        #endregion
        // The player prefab loads asynchronously. CreatePlayer makes it inactive, and
        // changeArrowPos shows it once the current NPC is known.
        LoadPlayer("bossx0004");
        // An automatic run resumes only when the map is flagged auto and underWinFlag is 1, 2 or
        // 3. A value of 4 means auto was stopped, and 0 is handled just below.
        isAutoBattle = mMapValue.is_auto == 1 && global.underWinFlag > 0 && global.underWinFlag < 4;
        if (global.underWinFlag == 0)
        {//当全部打完的时候在进来游戏 不需要做断点续跑处理
            // Sets underWinFlag to 4 and clears is_auto for this map in the model's map list, so a
            // finished run is not resumed.
            SetStopAuto();
        }
        base.Start();
    }

    private int mCount;
    private void LoadingAnimation()
    {
        // mCount keeps growing and the modulo wraps it; for example, mCount 5 gives index 1 and
        // the text ".".
        int index = mCount % STRLOAD.Length;
        mLbAutoPoint.text = STRLOAD[index];
        mCount++;
    }

    protected void OnDestroy()
    {
        #region 反注册
        // These null checks cover an object destroyed before Start ran, when the models were never
        // fetched.
        if (mModel != null)
        {
            mModel.RemoveObserver("Enter_palace", OpenViewCallBack);
            mModel.RemoveObserver("Reset_back", ResetCallBack);
            mModel.RemoveObserver("Relive_back", RelifeCallBack);
            mModel.RemoveObserver("StarAutoBattle", SetAutoBattle);
            mModel.RemoveObserver("StopAutoBattle", StopAutoBattle);
        }
        if (mBattleModel != null)
        {
            mBattleModel.RemoveObserver("Close", BattleFinishCallBack);
            mBattleModel.RemoveObserver("Result", BattleViewCallBack);
            mBattleModel.RemoveObserver("Error", BattleLoseCallBack);
        }
        if (global != null)
        {
            global.needDelay = false;
            global.isInUnderBattleView = false;//打完了
            global.RemoveObserver("AutoBattleSuc", AutoBattleViewCallBack);
            global.RemoveObserver("AutoBattleLose", AutoBattleLoseCallBack);
            // An empty resource array is sent so that resource listeners refresh after the player
            // leaves the screen.
            global.NotifyAnObserver("UpdateResource", new PushResourceValue[0]);
        }

        UpdateManager.GetInstance().RemoveTimerHandler(LoadingAnimation);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        #endregion
    }

    private bool isBattleFinishOpenView;
    #region CallBack
    /// <summary>
    /// Handles BattleModel's "Close" notice. A non-null payload is read as the win flag. The next
    /// reply is marked as post-battle so that OpenViewCallBack runs SetNextAnim before redrawing.
    /// </summary>
    private void BattleFinishCallBack(object data)
    {
        if(data!=null){
            isWin = (bool)data;
            isBattleFinishOpenView = true;
            mModel.RequestEnterPalace(mMapValue.mausoleum_id);
        }
    }

    /// <summary>
    /// 战斗成功完成 设置下一次战斗自动数据
    /// </summary>
    private void SetNextAnim()
    {
        if (isWin)
        {
            // max still holds the value from before this reply, because SetViewData recomputes it
            // only after this method. A multiple of 10 means the last NPC of a set of ten was just
            // beaten, so the background fades to half alpha over one second and back, and the
            // player returns to the start corner.
            if (max % 10 == 0)
            {
                TweenAlpha twAlpha = TweenAlpha.Begin(mSpBg.gameObject, 1, 0.5f);
                mPlayerAnim.transform.localPosition = new Vector3(-700, -450, 0);
                EventDelegate.Add(twAlpha.onFinished, delegate()
                {
                    TweenAlpha.Begin(mSpBg.gameObject, 1, 1);
                }, true);
                List<XmlMausoleumStrong> xmlstrong = XmlModel.GetAll<XmlMausoleumStrong>();
                // Once max reaches the number of rows in the XmlMausoleumStrong table, or
                // underWinFlag is 2, the win popup opens with the dungeon name, or an empty name
                // if the dungeon row is missing.
                if (max >= xmlstrong.Count || global.underWinFlag == 2)
                {
                    XmlMausolenumDungeon xml = XmlModel.Get<XmlMausolenumDungeon>(mValue.mausoleum_id);
                    OpenWinView(xml == null ? string.Empty : xml.name, false);
                }
            }
            // Remembers the beaten NPC so that changeArrowPos can tween the player from it to the
            // next target.
            mUpValue = mCurValue;
            isPlayRewardAnim = true;
        }
        else
        {
            // The language string stores line breaks as the two characters backslash and n; they
            // are turned into real newlines before the remaining lives are formatted in.
            Alert.Show(string.Format(XmlModel.GetLanguage("under_loseTip").Replace("\\n", "\n"), mValue.Reborn), string.Empty, 1);
            SetShouDong();
        }
        isFirstClick = false;
        isBattleFinishOpenView = false;
        AudioManager.GetInstance().PlayMusic("lingmu",true,true);
    }

    private void ResetCallBack(object data)
    {
        // After a reset the player goes back to the start corner and the screen reloads. The
        // background fade matches the one used when a set of ten ends.
        mPlayerAnim.transform.localPosition = new Vector3(-700, -450, 0);
        mModel.RequestEnterPalace(mMapValue.mausoleum_id);
        LabelAlert.Show(XmlModel.GetLanguage("under_reset"), null, 1.5f, 888);
        TweenAlpha twAlpha = TweenAlpha.Begin(mSpBg.gameObject, 1, 0.5f);
        EventDelegate.Add(twAlpha.onFinished, delegate()
        {
            TweenAlpha.Begin(mSpBg.gameObject, 1, 1);
        }, true);
    }

    private void RelifeCallBack(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("under_relifesuc"), null, 1.5f, 888);
        mModel.RequestEnterPalace(mMapValue.mausoleum_id);
    }
    private void SetAutoBattle(object data)
    {
        isAutoBattle = true;
    }
    private void StopAutoBattle(object data)
    {
        // Close runs first and clears the instance. The map value is then marked as broken off,
        // one NPC before the current one, before it is handed to the ready popup.
        isAutoBattle = false;
        Close();
        mMapValue.is_auto = 0;
        mMapValue.is_broken = 1;
        mMapValue.npc_id = mCurValue.npc_id-1;
        UnderBattleReadyPopup.Show(mMapValue);
    }

    /// <summary>
    /// Puts the screen back into manual mode: the auto flags are cleared, the single arrow shows,
    /// the countdown is hidden and the player stands. SetStopAuto then marks the run as stopped.
    /// </summary>
    private void SetShouDong()
    {
        isAutoBattle = false;
        isClickAuto = false;
        mSpArrow1.gameObject.SetActive(true);
        mSpArrow2.gameObject.SetActive(false);
        mLblAuto.text = XmlModel.GetLanguage("under_auto");
        mAutoLabel.gameObject.SetActive(false);
        cTime = -1;
        mLbTime.text = string.Empty;
        mPlayerAnim.PlayStandAction();
        SetStopAuto();
    }

    private void SetStopAuto()
    {
        // Only the entry with the same mausoleum_id is changed; the loop stops at the first match.
        if (mMapValue.is_auto != 0)
        {
            for (int i = 0; i < mModel.AllPalaceMap.Count; i++)
            {
                if (mModel.AllPalaceMap[i].mausoleum_id == mMapValue.mausoleum_id)
                {
                    mModel.AllPalaceMap[i].is_auto = 0;
                    break;
                }
            }
        }
        global.underWinFlag = 4;
    }
    private void OpenViewCallBack(object data)
    {
        // If data is not a PalaceNpcValue, mValue becomes null and the npcinfo loop below fails.
        mValue = data as PalaceNpcValue;
        if (isBattleFinishOpenView)
        {
            SetNextAnim();
        }
        foreach (var item in mValue.npcinfo)
        {
            XmlMausoleumStrong xml = XmlModel.Get<XmlMausoleumStrong>(item.npc_id);
            // Contains skips duplicate image names, so a prefab shared by several NPCs loads once
            // and the percentage counts each distinct prefab.
            if (xml != null && !mNeedLoadPrefabs.Contains(xml.npcImg))
            {
                mNeedLoadPrefabs.Enqueue(xml.npcImg);
            }
        }
        // The total is fixed before loading begins, so StartLoadHero can turn the remaining queue
        // length into a percentage.
        mHeroPrefabCount = mNeedLoadPrefabs.Count;
        CloudAlert.SetText("0%");
        StartLoadHero();
        // This restores the auto UI state for a resumed auto run.
        if (mMapValue.is_auto == 1 && global.underWinFlag > 0 && global.underWinFlag < 4)
        {
            isClickAuto = true;
            mLblAuto.text = XmlModel.GetLanguage(isClickAuto ? "under_stop" : "under_auto");
            mAutoLabel.gameObject.SetActive(isClickAuto);
            mSpArrow1.gameObject.SetActive(false);
            mSpArrow2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs as its own load callback: each call dequeues one prefab and asks AssetManager to call
    /// back when it is loaded, so prefabs load one after another until the queue is empty and
    /// SetViewData runs.
    /// </summary>
    protected void StartLoadHero(object data = null)
    {
        // An empty queue returns here before the division below, so a reply with no prefabs to
        // load never divides by a zero total.
        if (mNeedLoadPrefabs.Count <= 0)
        {
            CloudAlert.SetText("100%");
            SetViewData();
            return;
        }

        // With 4 prefabs and 3 still queued, this gives (4 - 3) / 4 * 100 = 25, shown as "25%" by
        // the "0." format.
        CloudAlert.SetText(((float)(mHeroPrefabCount - mNeedLoadPrefabs.Count) / mHeroPrefabCount * 100).ToString("0.") + "%");

        AssetManager.LoadHeroPrefab(mNeedLoadPrefabs.Dequeue(), StartLoadHero, UIActionAnimation.Dire.RIGHTUP);
    }

    private void SetViewData()
    {
        // The current NPC has to be chosen before the markers are built, because SetAllNpcData and
        // changeArrowPos compare mUpValue with mCurValue.
        SetCurNpcData(mValue.npcinfo);
        SetAllNpcData(mValue);
        CloudAlert.Hide();

        #region 设置页数和层数

        // Each mausoleum subtracts its own base from npc_id. For example, id 16020002 with npc_id
        // 16000117 gives max 17. Unknown ids leave max unchanged.
        switch (mValue.mausoleum_id)
        {
            case 16020001:
                max = mCurValue.npc_id - 16000000;
                break;
            case 16020002:
                max = mCurValue.npc_id - 16000100;
                break;
            case 16020003:
                max = mCurValue.npc_id - 16000200;
                break;
            case 16020004:
                max = mCurValue.npc_id - 16000300;
                break;
            default:
                break;
        }
        XmlMausolenumDungeon xmlDung = XmlModel.Get<XmlMausolenumDungeon>(mValue.mausoleum_id);
        // For example, lay_id 16000305 gives (305) % 100 = 5.
        mLblName.text = string.Format(XmlModel.GetLanguage("under_num"), (mValue.lay_id - 16000000) % 100);
        // A zero remainder shows as 10, so max 20 displays "10/10" and max 17 displays "7/10" when
        // npcinfo has 10 entries.
        mLblNum.text = (max % 10 == 0 ? 10 : max % 10) + "/" + mValue.npcinfo.Length;
        mLblHeartNum.text = "x " + mValue.Reborn;
        SetHeartSpeed(mValue.Reborn);
        #endregion
        #region 设置战报
        ListCollection lc = new ListCollection();
        if (mValue.result_record != null)
        {
            for (int i = 0; i < mValue.result_record.Length; i++)
            {
                lc.Add(mValue.result_record[i]);
            }
            mZhanBao.DataProvider = lc;
            mZhanBao.InvalidAnimateNow(3);
        }
        #endregion

        // With no lives left, the lose popup opens on top of the redrawn view.
        if (mValue.Reborn <= 0)
        {
            CheckIsLose();
        }
        #region 设置扫荡数据
        if (mValue.free_time > 0)
        {
            mLblCost.text = "0";
        }
        else
        {
            // With no free resets left, the price comes from the buy row after buy_proc; for
            // example, buy_proc 2 reads row 3. ClickReset uses the same lookup.
            XmlMausolenumBuy xmlBuy = XmlModel.Get<XmlMausolenumBuy>(mValue.buy_proc + 1);
            mLblCost.text = xmlBuy.buy_price.ToString();
        }
        #endregion

        #region 奖励动画
        // RewardAnimation has to run before SetRewardData, because it reads the counter labels as
        // the old totals before SetRewardData overwrites them.
        if (isPlayRewardAnim)
        {
            if (lastReward != null && lastReward.Length > 0)
            {
                RewardAnimation(lastReward);
            }
            else
            {
                RewardAnimation(mValue.reward_record);
            }
            isPlayRewardAnim = false;
        }
        // Stored after the animation so that the next post-battle redraw animates the bids from
        // this reply.
        lastReward = mValue.reward_record;
        #endregion

        #region 奖励数据设置
        SetRewardData(mValue);
        #endregion
    }

    private void CheckIsLose()
    {
        XmlMausolenumDungeon xml = XmlModel.Get<XmlMausolenumDungeon>(mValue.mausoleum_id);
        GameObject ready = AssetManager.LoadAtModule("UnderPalaceLosePopup","UnderPalace");
        GameObject readyGo = GameObject.Instantiate(ready) as GameObject;
        readyGo.transform.parent = transform;
        readyGo.transform.localScale = Vector3.one;
        readyGo.transform.localPosition = Vector3.zero;
        UnderPalaceLosePopup readyCs = readyGo.GetComponent<UnderPalaceLosePopup>();
        UnderPalaceLoseData data = new UnderPalaceLoseData();
        // The layer part uses the same zero-as-10 rule as max. For example, lay_id 16000110 gives
        // 110 % 10 = 0, shown as 10.
        data.lose = string.Format(XmlModel.GetLanguage("under_loseShow"),xml.name,(mValue.lay_id-16000000)%10==0?10:(mValue.lay_id-16000000)%10,max % 10 == 0 ? 10 : max % 10);
        if (mBattleModel.battleResult != null)
        {
            data.rewardValue = mBattleModel.battleResult.rewardinfo;
        }
        readyCs.SetData(data);
        // The lose popup reports the player's choice to ClosePalace: 0 leaves the dungeon and 1
        // offers a revive.
        readyCs.eventHandler = ClosePalace;
    }

    /// <summary>
    /// For each bid in data, finds the matching entry in the current reward_record and animates
    /// only when its number differs from the label. For bids 13, 14 and 15 the difference between
    /// the new total and the old label is also added to the matching medal count in CampModel.
    /// </summary>
    private void RewardAnimation(CommonRewardValue[] data)
    {
        for (int i = 0; i < data.Length; i++)
        {
            switch (data[i].bid)
            {
                case 2:
                    if (mValue.reward_record != null)
                    {
                        for (int j = 0; j < mValue.reward_record.Length; j++)
                        {
                            if (mValue.reward_record[j].bid == 2 && mLblReward1.text != mValue.reward_record[j].num.ToString())
                            {
                                PingAnimation(mSpReward1.gameObject);
                                UITweenNumber.Begin(mLblReward1, mValue.reward_record[j].num, 1f, onFinish: null);
                                break;
                            }
                        }
                    }
                    break;
                case 13:
                    if (mValue.reward_record != null)
                    {
                        for (int j = 0; j < mValue.reward_record.Length; j++)
                        {
                            if (mValue.reward_record[j].bid == 13 && mLblReward2.text != mValue.reward_record[j].num.ToString())
                            {
                                PingAnimation(mSpReward2.gameObject);
                                // The label still shows the old total. For example, a label of
                                // "40" and a new total of 55 adds 15 copper medals. An empty label
                                // counts as 0.
                                int delt = mValue.reward_record[j].num - int.Parse(mLblReward2.text == string.Empty ? "0" : mLblReward2.text);
                                if (mCampModel.MedalData != null)
                                {
                                    mCampModel.MedalData.copper_medal += delt;
                                }
                                UITweenNumber.Begin(mLblReward2, mValue.reward_record[j].num, 1f, onFinish: null);
                                break;
                            }
                        }
                    }
                    break;
                case 14:
                    if (mValue.reward_record != null)
                    {
                        for (int j = 0; j < mValue.reward_record.Length; j++)
                        {
                            if (mValue.reward_record[j].bid == 14 && mLblReward3.text != mValue.reward_record[j].num.ToString())
                            {
                                PingAnimation(mSpReward3.gameObject);
                                int delt = mValue.reward_record[j].num - int.Parse(mLblReward3.text == string.Empty ? "0" : mLblReward3.text);
                                if (mCampModel.MedalData != null)
                                {
                                    mCampModel.MedalData.sliver_medal += delt;
                                }
                                UITweenNumber.Begin(mLblReward3, mValue.reward_record[j].num, 1f, onFinish: null);
                                break;
                            }
                        }
                    }
                    break;
                case 15:
                    if (mValue.reward_record != null)
                    {
                        for (int j = 0; j < mValue.reward_record.Length; j++)
                        {
                            if (mValue.reward_record[j].bid == 15 && mLblReward4.text != mValue.reward_record[j].num.ToString())
                            {
                                PingAnimation(mSpReward4.gameObject);
                                int delt = mValue.reward_record[j].num - int.Parse(mLblReward4.text == string.Empty ? "0" : mLblReward4.text);
                                if (mCampModel.MedalData != null)
                                {
                                    mCampModel.MedalData.gold_medal += delt;
                                }
                                UITweenNumber.Begin(mLblReward4, mValue.reward_record[j].num, 1f, onFinish: null);
                                break;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private void PingAnimation(GameObject go)
    {
        // Enlarges the icon to 1.5 over 0.5 seconds, then shrinks it back over 0.3 seconds; the
        // true argument removes the delegate after one run.
        TweenScale twScale = TweenScale.Begin(go, 0.5f, new Vector3(1.5f, 1.5f, 1.5f));
        EventDelegate.Add(twScale.onFinished, delegate()
        {
            TweenScale.Begin(go, 0.3f, Vector3.one);
        }, true);
    }

    private bool isFirstClick;
    private bool isWin;
    /// <summary>
    /// Handles BattleModel's "Result" notice. During an auto run the result is taken as a win and
    /// the screen reloads right away; in manual mode the reload waits for the "Close" notice.
    /// </summary>
    private void BattleViewCallBack(object data)
    {
        if (isAutoBattle)
        {
            // This sets isWin to true and starts the post-battle enter request.
            BattleFinishCallBack(true);
        }
        // Clearing this lets the next NPC click start a battle again.
        isFirstClick = false;
    }

    private void AutoBattleViewCallBack(object data)
    {
        BattleViewCallBack(data);
        SetColdTime();
    }

    private void SetColdTime()
    {
        // Starts a 20-step countdown, but the timer is only registered while the auto label is
        // visible.
        cTime = 20;
        if (mAutoLabel.activeSelf)
        {
            StartServerTime();//开启计时器
        }
    }

    private void StartServerTime()
    {
        if (cTime > 0)
        {
            UpdateServerTime();
            // Removing the handler before adding it keeps a single one-second handler even if
            // several results arrive.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1,-1);//实例化计时器
        }
        else
        {
            mLbTime.text = string.Empty;
        }
    }
    private void UpdateServerTime()
    {
    }
    void UpdataCountDownTime()
    {
        UpdateServerTime();
        // The handler removes itself once cTime drops below zero.
        if (cTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        }
    }

    private void BattleLoseCallBack(object data)
    {
        SetShouDong();
        isFirstClick = false;
    }


    private void AutoBattleLoseCallBack(object data)
    {
        SetShouDong();
        // The life count drops locally so the label and the alert show the new count before the
        // screen closes and the ready popup reopens with the same map value.
        mValue.Reborn--;
        mLblHeartNum.text = "x " + mValue.Reborn;
        Alert.Show(string.Format(XmlModel.GetLanguage("under_loseTip").Replace("\\n", "\n"), mValue.Reborn), XmlModel.GetLanguage("under_name"), 1);
        Close();
        UnderBattleReadyPopup.Show(mMapValue);
    }
    #endregion

    private void ClickShowReward0(GameObject go)
    {
        ItemDescPopup.Show(24);
    }
    private void ClickShowReward1(GameObject go)
    {
        ItemDescPopup.Show(2);
    }
    private void ClickShowReward2(GameObject go)
    {
        ItemDescPopup.Show(13);
    }
    private void ClickShowReward3(GameObject go)
    {
        ItemDescPopup.Show(14);
    }
    private void ClickShowReward4(GameObject go)
    {
        ItemDescPopup.Show(15);
    }

    /// <summary>
    /// 获取当前寻路的npc
    /// </summary>
    /// <param name="data"></param>
    private void SetCurNpcData(PalaceNpcInfoValue[] data)
    {
        // No break, so when more than one entry has can_beat 1 the last one wins. If none has it,
        // mCurValue keeps its previous value.
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i].can_beat == 1)
            {
                mCurValue = data[i];
            }
        }
    }

    /// <summary>
    /// 设置寻路人
    /// </summary>
    /// <param name="mValueData"></param>
    private void SetAllNpcData(PalaceNpcValue mValueData)
    {
        if (builds != null)
        {
            Destroy(builds.gameObject);
        }
        builds = new GameObject("builds").GetComponent<Transform>();
        builds.parent = mSpBg.transform;
        builds.localPosition = Vector3.zero;
        builds.localScale = Vector3.one;
        // The arrow is hidden first and only shown again for an NPC that can be beaten, so a fully
        // cleared layer shows no arrow.
        mArrow.gameObject.SetActive(false);
        int num = mValueData.npcinfo.Length;
        GameObject npc = AssetManager.LoadAtModule("UnderBattleNpcItemRenderer", "UnderPalace");
        mAllNpc = new GameObject[num];
        for (var i = 0; i < num; i++)
        {
            if (mValueData.npcinfo[i].is_beat == 0)
            {
                mAllNpc[i] = GameObject.Instantiate(npc) as GameObject;
                mAllNpc[i].transform.parent = builds;
                mAllNpc[i].transform.localScale = Vector3.one;
                mAllNpc[i].transform.localPosition = GetMapPositionByID(mValueData.npcinfo[i].npc_id);
                mAllNpc[i].GetComponent<UnderBattleNpcItem>().Data = mValueData.npcinfo[i];
                mAllNpc[i].GetComponent<UnderBattleNpcItem>().eventHandler = new TypeEventHandler(OnClickEnterBattle);
            }
            if (mValueData.npcinfo[i].can_beat == 1)
            {
                mArrow.gameObject.SetActive(true);
                // Sprite1 is the manual arrow and Sprite2 the auto arrow, the same pairing used by
                // OnClickAuto and SetShouDong.
                mSpArrow1.gameObject.SetActive(!isClickAuto);
                mSpArrow2.gameObject.SetActive(isClickAuto);
                changeArrowPos(mValueData.npcinfo[i].npc_id);
            }
        }
    }
    private Vector3 GetMapPositionByID(int npc_id)
    {
        Vector3 pos = Vector3.zero;
        // Positions come from the NPC's XmlMausoleumStrong row and z stays 0. An npc_id with no
        // row makes Get return nothing to read.
        pos.x = XmlModel.Get<XmlMausoleumStrong>(npc_id).xPos;
        pos.y = XmlModel.Get<XmlMausoleumStrong>(npc_id).yPos;
        return pos;
    }
    private void SetHeartSpeed(int num)
    {
        // Fewer lives give a faster heart pulse: 0 or 1 lives give 0.3 seconds, 2 lives give 0.5,
        // and any other count, including negative ones, gives 0.7.
        switch (num)
        {
            case 0:
                mHeartTween.duration = 0.3f;
                break;
            case 1:
                mHeartTween.duration = 0.3f;
                break;
            case 2:
                mHeartTween.duration = 0.5f;
                break;
            case 3:
            default:
                mHeartTween.duration = 0.7f;
                break;
        }
    }

    private void SetRewardData(PalaceNpcValue mValueData)
    {
        // Every counter is reset to "0" first, so a bid missing from reward_record shows zero
        // instead of an earlier total.
        ClearAwardData();
        // A current NPC with npc_id 0 means no beatable NPC was ever found, so the win popup opens
        // and shows the rewards already earned.
        if (mCurValue != null && mCurValue.npc_id != 0)
        {
            if (mValueData.reward_record != null)
            {
                for (int i = 0; i < mValueData.reward_record.Length; i++)
                {
                    switch (mValueData.reward_record[i].bid)
                    {
                        case 2:
                            mLblReward1.text = mValueData.reward_record[i].num.ToString();
                            break;
                        case 13:
                            mLblReward2.text = mValueData.reward_record[i].num.ToString();
                            break;
                        case 14:
                            mLblReward3.text = mValueData.reward_record[i].num.ToString();
                            break;
                        case 15:
                            mLblReward4.text = mValueData.reward_record[i].num.ToString();
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else
        {
            XmlMausolenumDungeon xmlDung = XmlModel.Get<XmlMausolenumDungeon>(mValue.mausoleum_id);
            OpenWinView(xmlDung == null ? string.Empty : xmlDung.name, true);
        }
    }

    private void ClearAwardData()
    {
        mLblReward1.text = "0";
        mLblReward2.text = "0";
        mLblReward3.text = "0";
        mLblReward4.text = "0";
    }

    private void LoadPlayer(string img)
    {
        AssetManager.LoadHeroPrefab(img,data=>{
            CreatePlayer(data as GameObject);
        },UIActionAnimation.Dire.RIGHTUP);
    }

    private void CreatePlayer(GameObject prefab)
    {
        GameObject playerGo = GameObject.Instantiate(prefab) as GameObject;
        playerGo.transform.parent = this.transform;
        playerGo.transform.localScale = new Vector3(1, 1, 1);
        // The player stays hidden until changeArrowPos places it next to the current target.
        playerGo.SetActive(false);
        mPlayerAnim = playerGo.GetComponent<UIActionAnimation>();
        if (mUpValue != mCurValue && mUpValue.npc_id != 0)
        {
            Vector3 pos = GetMapPositionByID(mUpValue.npc_id);
            playerGo.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
        }
    }


    private void changeArrowPos(int npc_id)
    {
        Vector3 pos = GetMapPositionByID(npc_id);
        // The arrow sits 150 units above the NPC, and the player stands 130 units to the left at
        // the NPC's own height. For example, an NPC at (200, 100) puts the arrow at (200, 250) and
        // the player at (70, 100).
        mArrow.transform.localPosition = new Vector3(pos.x, pos.y + 150, pos.z);
        if (mUpValue != mCurValue && mUpValue.npc_id != 0)
        {
            mPlayerAnim.gameObject.SetActive(true);
            // Walks the player from its previous spot to the new target over 1.5 seconds with
            // ease-out, then attacks once the tween finishes.
            TweenPosition twPos = TweenPosition.Begin(mPlayerAnim.gameObject, 1.5f, new Vector3(mArrow.transform.localPosition.x - 130, mArrow.transform.localPosition.y - 150, mArrow.transform.localPosition.z));
            mPlayerAnim.PlayMoveAction();
            twPos.method = UITweener.Method.EaseOut;
            EventDelegate.Add(twPos.onFinished, delegate()
            {
                if (isClickAuto)
                {
                    mPlayerAnim.PlayAttackLoop(UIActionAnimation.Dire.NULL, false);
                }
                else
                {
                    mPlayerAnim.PlayAttackAction();
                }
            }, true);
        }
        else
        {
            mPlayerAnim.gameObject.SetActive(true);
            mPlayerAnim.transform.localPosition = new Vector3(mArrow.transform.localPosition.x - 130, mArrow.transform.localPosition.y - 150, mArrow.transform.localPosition.z);
            // This is the first placement, with no earlier NPC, so the player snaps into place and
            // loops its attack only when an auto run is being resumed.
            if (mMapValue.is_auto == 1 && global.underWinFlag > 0 && global.underWinFlag < 4)
            {
                mPlayerAnim.PlayAttackLoop();
            }
            else
            {
                mPlayerAnim.PlayAttackAction();
            }
        }
    }

    #region 进入战斗
    private void OnClickEnterBattle(string type, object data)
    {
        if (!isAutoBattle)
        {
            PalaceNpcInfoValue value = data as PalaceNpcInfoValue;
            // isFirstClick stays set from the battle request until a result or lose notice, which
            // blocks a second request for the same fight.
            if (value.can_beat == 1&&!isFirstClick)
            {
                GoToBattle(value, true);
            }
        }
    }
    #endregion

    private void OpenWinView(string name,bool isShowHasReward)
    {
        GameObject ready = AssetManager.LoadAtModule("UnderPalaceWinPopup","UnderPalace");
        GameObject readyGo = GameObject.Instantiate(ready) as GameObject;
        readyGo.transform.parent = transform;
        readyGo.transform.localScale = Vector3.one;
        readyGo.transform.localPosition = Vector3.zero;
        UnderPalaceWinPopup readyCs = readyGo.GetComponent<UnderPalaceWinPopup>();
        UnderPalaceLoseData data = new UnderPalaceLoseData();
        data.lose = string.Format(XmlModel.GetLanguage("under_win"), name);
        if (mValue != null)
        {
            data.mausoleum_id = mValue.mausoleum_id;
            // Adds the latest battle's rewards into the reward totals by bid, matching each record
            // to the first rewardinfo entry with the same bid. This changes mValue.reward_record
            // itself, so a later read of mValue sees the merged totals.
            if (mBattleModel != null && mBattleModel.battleResult != null && mValue.reward_record != null && mBattleModel.battleResult.rewardinfo != null && mBattleModel.battleResult.rewardinfo.Length > 0)
            {
                for (int i = 0; i < mValue.reward_record.Length; i++)
                {
                    for (int j = 0; j < mBattleModel.battleResult.rewardinfo.Length; j++)
                    {
                        if (mValue.reward_record[i].bid == mBattleModel.battleResult.rewardinfo[j].bid)
                        {
                            mValue.reward_record[i].num += mBattleModel.battleResult.rewardinfo[j].num;
                            break;
                        }
                    }
                }
            }
            data.rewardValue = mValue.reward_record;
        }
        readyCs.SetData(data);
    }

    private void GoToBattle(PalaceNpcInfoValue value, bool isShow)
    {
        // A fight is requested only with at least one life left. Otherwise a tip is shown, and an
        // auto run falls back to manual.
        if (mValue.Reborn > 0 )
        {
            // The arguments are the mausoleum, the layer and the target NPC in that order. isShow
            // is passed for both display flags.
            mBattleModel.RequestBattleFight("palacebattle", new object[]{ mValue.mausoleum_id, mValue.lay_id, value.npc_id },isShow,isShow);
            isFirstClick = true;
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("19_7"), null, 1.5f, 888);
            if (isAutoBattle)
            {
                SetShouDong();
            }
        }
    }

    public static void Show(PalaceMapValue mapValue,EventHandler handler = null)
    {
        // Reuses the live instance if one exists, so calling Show again only replaces the map
        // value and the handler before refreshing.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("UnderBattlePopup","UnderPalace");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(go);
            mInstance = go.GetComponent<UnderBattlePopup>();
        }
        mInstance.mMapValue = mapValue;
        mInstance.eventHandler = handler;
        mInstance.InvalidNow();
        // The city view is hidden while this screen is open and shown again by Close.
        ModuleManager.City.SetActive(false);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(gameObject);
        if (eventHandler != null)
        {
            // The handler receives the latest server reply, which may be null if none has arrived
            // yet.
            eventHandler(mValue);
        }
        // Clearing the instance lets the next Show create a fresh popup; IsActivity returns false
        // from this point on.
        mInstance = null;
        ModuleManager.City.SetActive(true);
    }

    private void ClosePalace(int detail)
    {
        // The revive price row comes from the row after Buy_life; for example, Buy_life 1 reads
        // row 2. If the row is missing, the revive offer is skipped.
        XmlMausolenumBuy xml = XmlModel.Get<XmlMausolenumBuy>(mValue.Buy_life + 1);
        if (detail == 0)
        {
            isClickAuto = false;
            Close();
            // The finish request is sent after Close, so it goes out even though the screen is
            // already gone.
            mModel.FinishThisBattle(mMapValue.mausoleum_id);
        }
        if (detail == 1)
        {
            if (xml == null)
            {
                return;
            }
            Alert.Show(string.Format(XmlModel.GetLanguage("under_reLife"), xml.resurrection_price), null, 3, null, delait =>
            {
                if (delait == 1)
                {
                    CheckResume(xml.resurrection_price);
                }
                else if (delait == 0)
                {
                    // Declining the revive reopens the lose popup, so the player keeps returning
                    // to it until they leave or revive.
                    CheckIsLose();//回到失败界面
                }
            });
        }

    }

    private void CheckResume(int cost)
    {
        // Not enough gold leads to the pay screen. Otherwise the revive request is sent and
        // RelifeCallBack reloads the screen on "Relive_back".
        if (cost > global.User.gold)
        {
            Alert ale = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, Detail =>
            {
                if (Detail == 1)
                {
                    ModuleManager.Hide();
                    ModuleManager.Show("Pay");
                    Close();//关闭用来打自己的界面
                }
                else if (Detail == 0)
                {
                    CheckIsLose();//回到失败界面
                }
            });
            ale.LabelYes = XmlModel.GetLanguage("under_pay");
        }
        else
        {
            mModel.RequstReLive(mMapValue.mausoleum_id);
        }
    }

    private void ClickReset()
    {
        AudioManager.PlayButtonSound();
        int costNum = 0;//花费
        if (mValue.free_time > 0)
        {
            costNum = 0;
        }
        else
        {
            XmlMausolenumBuy xml = XmlModel.Get<XmlMausolenumBuy>(mValue.buy_proc + 1);
            costNum = xml.buy_price;
        }
        // This setting decides whether the player confirms a reset first; only a confirm result of
        // 1 continues.
        if (SettingConfig.isGoldReUnderPalace)
        {
            GoldAlert.Show(SettingConfig.isGoldReUnderPalace, string.Format(XmlModel.GetLanguage("under_resetTip"), costNum), null, 3, null, delait =>
            {
                if (delait == 1)
                {
                    CheckReset(costNum);
                }
            });
        }
        else
        {
            CheckReset(costNum);
        }
    }
    private void CheckReset(int costNum)
    {
        if (costNum > global.User.gold)
        {
            Alert ale = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, detail =>
            {
                if (detail == 1)
                {
                    ModuleManager.Hide();
                    ModuleManager.Show("Pay");
                    Close();//关闭用来打自己的界面
                }
            });
            ale.LabelYes = XmlModel.GetLanguage("under_pay");
        }
        else
        {
            // A successful reset comes back as "Reset_back" and is handled by ResetCallBack.
            mModel.RequstReset(mMapValue.mausoleum_id);
        }
    }

    private void OnClickAuto()
    {
        AudioManager.PlayButtonSound();
        isClickAuto = !isClickAuto;
        mLblAuto.text = XmlModel.GetLanguage(isClickAuto ? "under_stop" : "under_auto");
        if (isClickAuto)
        {
            LabelAlert.Show(XmlModel.GetLanguage("under_zidong_tips"), null, 2, 888);
        }
        mAutoLabel.gameObject.SetActive(isClickAuto);

        mSpArrow1.gameObject.SetActive(!isClickAuto);
        mSpArrow2.gameObject.SetActive(isClickAuto);
        // 1 marks an automatic run in progress and 4 marks a stopped one; Start and
        // OpenViewCallBack read these values when deciding whether to resume.
        global.underWinFlag = isClickAuto ? 1 : 4;//1代表没打完的情况下打完了
        if (isClickAuto)
        {
            // The model is only told to start or stop when the map's stored is_auto flag disagrees
            // with the new state, which avoids repeat requests.
            if (mMapValue.is_auto != 1)
            {
                mModel.SetAutoBreak(mMapValue.mausoleum_id);
            }
            mPlayerAnim.PlayAttackLoop(UIActionAnimation.Dire.NULL, false);
        }
        else
        {
            if (mMapValue.is_auto != 0)
            {
                mModel.StopAutoBreak(mMapValue.mausoleum_id);
            }
            mPlayerAnim.PlayStandAction();
            // Stopping auto also clears the countdown, so a running timer cannot outlive the auto
            // run.
            cTime = -1;
            mLbTime.text = string.Empty;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        }
    }

    public static bool IsActivity
    {
        get
        {
            if (mInstance == null)
                return false;
            return true;
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
