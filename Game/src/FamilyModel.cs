/*
 * Client-side model for alliance ("family") features. For each feature it registers a (main, sub)
 * protocol id pair, a reply type and a handler with the socket manager, then exposes Request/Do
 * methods that push that id with an ASObject payload. Each reply handler checks the embedded
 * ActionResult, updates cached state and tells observers by event name. The shared caches are
 * selfFamilyValue (own alliance and members), plus boss, temple, task, banquet, box, battle-team
 * and red-point data. Several handlers patch a cache locally and feed it back through its own
 * callback (RefreshSelfFamily, RefreshBoss) instead of asking the server again. Ids 100_104,
 * 100_105, 100_106 and 100_170 have handlers but no request method here, so they run whenever such
 * a message arrives.
 */
using UnityEngine;
using System;

/// <summary>
/// Inherits NotifyAnObserver from Model, which is how every result here leaves the class. Observers
/// tell replies apart only by the event-name strings passed to it, so renaming one detaches its
/// listener. Some names are shared by more than one reply type, for example "openCityWar" and
/// "openCityWarAll".
/// </summary>
public class FamilyModel : Model
{
    /// <summary>
    /// Socket singleton used both for the registrations in the constructor and for every outgoing
    /// PushMessage.
    /// </summary>
    private SocketManager mSocketManager;

    /// <summary>
    /// Page cursor for the message board, starting at 1. GetOpenFamilyBoardCallBack compares each
    /// requested page against it to choose between the first-page and next-page events. It moves
    /// the cursor only when the returned page has entries.
    /// </summary>
    private int mNowMessagePage = 1;

    public bool isAnimate1 = true;
    public bool isAnimate2 = true;
    public bool isAnimate3 = true;
    public bool isAnimate4 = true;

    /// <summary>
    /// Alliance currently selected in the list view. The join and cancel-join callbacks set its
    /// familyValue.Have_apply to "1" or to empty. Both return silently while familyValue is null.
    /// </summary>
    public AllPerFamilyData nowFamilyValue;
    public int nowFamilySelectedID;
    /// <summary>
    /// Incremented by one on every successful 12_1 reply. It is separate from the page argument of
    /// RequestGetAllFamily and is not read anywhere in this class.
    /// </summary>
    public int page;
    /// <summary>
    /// Total alliance count from the last 12_1 reply. It is zero until that reply, so
    /// RequestGetAllFamily accepts only page 1 or lower at first: 0 / 10 + 1 = 1.
    /// </summary>
    public int familyMaxNum;
    public int canCreateFamily;
    public string findName;
    /// <summary>
    /// Own alliance and member list, replaced wholesale by 12_14 replies. Many callbacks patch it
    /// in place and then republish it through RefreshSelfFamily. It starts as an empty
    /// FamilyListValue, so handlers that reach into familyVO or listMember rely on a 12_14 reply
    /// having arrived first.
    /// </summary>
    public FamilyListValue selfFamilyValue;
    public int agreeNum;
    /// <summary>
    /// Donation counters, copied from both the 12_19 (tech list) and 12_20 (donate) replies.
    /// </summary>
    public int donateCurNum;
    public int donateMaxNum;
    /// <summary>
    /// Tech entry the user is working on. CheckIfTechLevelUp announces only the reply entry whose
    /// tid equals nowTechData.techValue.tid. The constructor creates techValue so that this lookup
    /// has an object to read before any selection.
    /// </summary>
    public FamilyTechData nowTechData;
    /// <summary>
    /// Entry with tid 19000101 from the last tech reply. setLevelTechData compares its lv with the
    /// new reply to detect a change and copy it into the family level.
    /// </summary>
    public TechValue levelTechData;
    public TechValue[] TechData;
    /// <summary>
    /// Written only by the failure branch of DonateTechCallBack in this class, and never reset
    /// here.
    /// </summary>
    public bool isNeedResetTechPopup;
    /// <summary>
    /// Contribution balance, refreshed from both store replies (12_22 open and 12_23 buy).
    /// </summary>
    public int crontribute;
    /// <summary>
    /// Last successful 15_2 reply. OpenTianxiaReportCallBack pairs it with the 15_9 report. Until a
    /// 15_2 reply succeeds it is the empty object created in the constructor.
    /// </summary>
    private FamilyBattleTeamAgainstFigureValue figureValue;
    public bool isSendTianxiaMessage;
    public bool isJoined;
    /// <summary>
    /// Not read or written by any method in this class.
    /// </summary>
    private int mTianxiaSendSecond;
    private string familyName;
    /// <summary>
    /// City id that the city-war reply handlers use for their follow-up refreshes, instead of the
    /// id carried by the request they answer. RequestGiveCityWarAward also sends it. Callers
    /// therefore have to point it at the city being acted on before sending.
    /// </summary>
    public int nowCityID;
    /// <summary>
    /// Badge string in the form "a,b,c", stored by RequestFamilyBadge. FamilyBadgeCallBack writes
    /// it into the user and family huid on success.
    /// </summary>
    public string lastEM;
    /// <summary>
    /// Last task list from an open (16_12) or refresh (16_13) reply. RequestRefreshTask builds its
    /// payload from the first three Task_array entries.
    /// </summary>
    private FamilyTaskValue taskValue;
    /// <summary>
    /// Two fixed-length arrays of seven ints. No method in this class reads or writes them after
    /// creation.
    /// </summary>
    public int[] intCityBattleState = new int[7];
    public int[] intCityBuffState = new int[7];
    public bool isWaring;

    /// <summary>
    /// Number of 12_33 entries whose isu is 0. It is recounted from scratch on each 12_33 success,
    /// then lowered by one or set to zero by 12_35 successes.
    /// </summary>
    private int mFamilyHelpNum;
    /// <summary>
    /// Box list replaced by successful 12_42, 12_43 and 12_44 replies. It starts as an empty object
    /// from the constructor.
    /// </summary>
    private PresultFamilyBoxListValue mFamilyBoxListValue;

    /// <summary>
    /// Set to true only through the IsGettingReward property. GetFamilyBoxRewardCallBack clears it
    /// when a reward claim fails; a successful claim leaves it as it is.
    /// </summary>
    private bool mIsGettingReward = false;

    private bool mIsShowReward = false;

    private FamilyBattleTeamRankValue mFamilyBattleTeamRankValue;

    /// <summary>
    /// strDesc through changeLeaderID hold request arguments. Each Request method stores its
    /// argument here, and the matching callback reads it back on success. A reply therefore applies
    /// the value of the most recent request of that kind, not necessarily the one it answers.
    /// </summary>
    private string strDesc;
    private string strInnerDesc;
    private int kickMemberID;
    private int setType;
    private int setLevel;
    private int changeType;
    private int changeID;
    private int changeLeaderID;
    /// <summary>
    /// Null until the first successful 12_24 reply. The hp (100_104) and cold-time (100_105)
    /// handlers do nothing while it is null.
    /// </summary>
    private FamilyBossValue bossValue;

    /// <summary>
    /// Last successful 15_7 reply. The Find* helpers search its List_troupe and List_register
    /// arrays.
    /// </summary>
    private FamilyBattleTeamMemberValue battleTeamMemberValue;
    /// <summary>
    /// mOldId, mNewPos and mFlag are stored by RequestTianxiaChangePos. The Find* helpers match
    /// members against mOldId and mNewPos.
    /// </summary>
    private int mOldId;
    private int mNewPos;
    private int mFlag;
    /// <summary>
    /// Both red-point arrays are null until a 21_18 reply succeeds. GetEarningCallBack walks
    /// Red_income, so an earnings claim relies on red points having been fetched first.
    /// </summary>
    public BattleCityRedPointListValue[] Red_joinBattle;
    public BattleCityRedPointListValue[] Red_income;
    /// <summary>
    /// Set by OpenTempleCallBack. TempleGiveCallBack patches it in place, so a donation reply
    /// relies on a successful 16_1 reply before it.
    /// </summary>
    public FamilyTempleValue mTempleValue;
    public FamilyBanquetValue mFamilyBanquetValue;
    /// <summary>
    /// Creates the caches that other methods dereference without a null check, then registers every
    /// protocol id the class handles. The registrations run once per instance, so creating a second
    /// FamilyModel would register the same ids again.
    /// </summary>
    public FamilyModel()
    {
        // Fetched first because every registration below goes through it.
        mSocketManager = SocketManager.GetInstance();
        nowFamilyValue = new AllPerFamilyData();
        selfFamilyValue = new FamilyListValue();
        nowTechData = new FamilyTechData();
        nowTechData.techValue = new TechValue();
        levelTechData = new TechValue();
        figureValue = new FamilyBattleTeamAgainstFigureValue();
        mFamilyBoxListValue = new PresultFamilyBoxListValue();
        mFamilyBattleTeamRankValue = new FamilyBattleTeamRankValue();

        // Default city used by the city-war follow-up requests until a caller changes nowCityID.
        nowCityID = 13000002;
        //12_1
        mSocketManager.RegisterProtocol(12, 1, typeof(AllFamilyValue));
        // Each feature is wired in two steps. RegisterProtocol pairs the id with the type its
        // handler later casts response["data"] to with as; RegisterCallback binds that handler. A
        // cast to a different type than the registered one yields null.
        mSocketManager.RegisterCallback(12, 1, new SocketCallback(GetAllFamilyCallBack), true);
        //12_2
        mSocketManager.RegisterProtocol(12, 2, typeof(CreateFamilyValue));
        mSocketManager.RegisterCallback(12, 2, new SocketCallback(CreateFamilyCallBack), true);
        //12_3
        mSocketManager.RegisterProtocol(12, 3, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 3, new SocketCallback(UpdateDescCallBack), true);
        //12_4
        mSocketManager.RegisterProtocol(12, 4, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 4, new SocketCallback(UpdateInnerDescCallBack), true);
        //12_5
        mSocketManager.RegisterProtocol(12, 5, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 5, new SocketCallback(JoinFamilyCallBack), true);
        //12_6
        mSocketManager.RegisterProtocol(12, 6, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 6, new SocketCallback(ApplyCallBack), true);
        //12_7
        mSocketManager.RegisterProtocol(12, 7, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 7, new SocketCallback(KickMemberCallBack), true);
        //12_8
        mSocketManager.RegisterProtocol(12, 8, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 8, new SocketCallback(GetOutFamilyCallBack), true);
        //12_9
        mSocketManager.RegisterProtocol(12, 9, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 9, new SocketCallback(RefuseCallBack), true);
        //12_10
        mSocketManager.RegisterProtocol(12, 10, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 10, new SocketCallback(CancelJoinCallBack), true);
        //12_11
        mSocketManager.RegisterProtocol(12, 11, typeof(AllFamilyValue));
        mSocketManager.RegisterCallback(12, 11, new SocketCallback(FindFamilyCallBack), true);
        //12_12
        mSocketManager.RegisterProtocol(12, 12, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 12, new SocketCallback(FamilySetCallBack), true);
        //12_13
        mSocketManager.RegisterProtocol(12, 13, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 13, new SocketCallback(FamilyBadgeCallBack), true);
        //12_14
        mSocketManager.RegisterProtocol(12, 14, typeof(FamilyListValue));
        mSocketManager.RegisterCallback(12, 14, new SocketCallback(GetAllMemberCallBack), true);
        //12_15
        mSocketManager.RegisterProtocol(12, 15, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 15, new SocketCallback(ChangePostCallBack), true);
        //12_16
        mSocketManager.RegisterProtocol(12, 16, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 16, new SocketCallback(ChangeLeaderCallBack), true);
        //12_17
        mSocketManager.RegisterProtocol(12, 17, typeof(FamilyApplyListValue));
        mSocketManager.RegisterCallback(12, 17, new SocketCallback(GetAllApplyCallBack), true);
        //12_18
        mSocketManager.RegisterProtocol(12, 18, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 18, new SocketCallback(TanLeaderCallBack), true);
        //12_19
        mSocketManager.RegisterProtocol(12, 19, typeof(FamilyTechValue));
        mSocketManager.RegisterCallback(12, 19, new SocketCallback(GetFamilyTechCallBack), true);
        //12_20
        mSocketManager.RegisterProtocol(12, 20, typeof(FamilyTechValue));
        mSocketManager.RegisterCallback(12, 20, new SocketCallback(DonateTechCallBack), true);
        //12_21
        mSocketManager.RegisterProtocol(12, 21, typeof(FamilyHistoryValue));
        mSocketManager.RegisterCallback(12, 21, new SocketCallback(GetFamilyHistoryCallBack), true);
        //12_22
        mSocketManager.RegisterProtocol(12, 22, typeof(FamilyStoreValue));
        mSocketManager.RegisterCallback(12, 22, new SocketCallback(GetFamilyStoreCallBack), true);
        //12_23
        mSocketManager.RegisterProtocol(12, 23, typeof(FamilyStoreValue));
        mSocketManager.RegisterCallback(12, 23, new SocketCallback(BuyStoreCallBack), true);
        //12_24
        mSocketManager.RegisterProtocol(12, 24, typeof(FamilyBossValue));
        mSocketManager.RegisterCallback(12, 24, new SocketCallback(OpenBossCallBack), true);
        //12_25
        mSocketManager.RegisterProtocol(12, 25, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 25, new SocketCallback(CallBossCallBack), true);
        //12_26
        mSocketManager.RegisterProtocol(12, 26, typeof(FamilyBossInspireValue));
        mSocketManager.RegisterCallback(12, 26, new SocketCallback(InspireCallBack), true);
        //12_29
        mSocketManager.RegisterProtocol(12, 29, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 29, new SocketCallback(DecreLiveCallBack), true);
        //12_32
        mSocketManager.RegisterProtocol(12, 32, typeof(FamilyBossTopListValue));
        mSocketManager.RegisterCallback(12, 32, new SocketCallback(GetTopListCallBack), true);
        //100_104
        mSocketManager.RegisterProtocol(100, 104, typeof(BossBloodValue));
        mSocketManager.RegisterCallback(100, 104, new SocketCallback(BossBloodCallBack), true);
        //100_105
        mSocketManager.RegisterProtocol(100, 105, typeof(int));
        // Registered with a plain int. BossColdTimeCallBack therefore reads the value through
        // ToString and int.Parse rather than with an as cast.
        mSocketManager.RegisterCallback(100, 105, new SocketCallback(BossColdTimeCallBack), true);
        //100_106
        mSocketManager.RegisterProtocol(100, 106, typeof(BossEndRewardValue));
        mSocketManager.RegisterCallback(100, 106, new SocketCallback(BossEndRewardCallBack), true);
        //15_1
        mSocketManager.RegisterProtocol(15, 1, typeof(FamilyBattleTeamRankValue));
        mSocketManager.RegisterCallback(15, 1, new SocketCallback(OpenTianxiaCallBack), true);
        //15_2
        mSocketManager.RegisterProtocol(15, 2, typeof(FamilyBattleTeamAgainstFigureValue));
        mSocketManager.RegisterCallback(15, 2, new SocketCallback(GetTianxiaAgainstCallBack), true);
        //15_3
        mSocketManager.RegisterProtocol(15, 3, typeof(ActionResult));
        mSocketManager.RegisterCallback(15, 3, new SocketCallback(TianxiaSignCallBack), true);
        //15_4
        mSocketManager.RegisterProtocol(15, 4, typeof(FamilyBattleTeamJoinValue));
        mSocketManager.RegisterCallback(15, 4, new SocketCallback(OpenTianxiaJoinerCallBack), true);
        //15_5
        mSocketManager.RegisterProtocol(15, 5, typeof(FamilyBattleTeamAwardValue));
        mSocketManager.RegisterCallback(15, 5, new SocketCallback(OpenTianxiaAwardCallBack), true);
        //15_6
        mSocketManager.RegisterProtocol(15, 6, typeof(ActionResult));
        mSocketManager.RegisterCallback(15, 6, new SocketCallback(GiveTianxiaAwardCallBack), true);
        //15_7
        mSocketManager.RegisterProtocol(15, 7, typeof(FamilyBattleTeamMemberValue));
        mSocketManager.RegisterCallback(15, 7, new SocketCallback(OpenTianxiaRedyCallBack), true);
        //15_8
        mSocketManager.RegisterProtocol(15, 8, typeof(ActionResult));
        mSocketManager.RegisterCallback(15, 8, new SocketCallback(TianxiaChangePosCallBack), true);
        //15_9
        mSocketManager.RegisterProtocol(15, 9, typeof(FamilyBattleTeamReportValue));
        mSocketManager.RegisterCallback(15, 9, new SocketCallback(OpenTianxiaReportCallBack), true);
        //15_10
        mSocketManager.RegisterProtocol(15, 10, typeof(ActionResult));
        mSocketManager.RegisterCallback(15, 10, new SocketCallback(OpenTianxiaWarCallBack), true);
        //15_11
        mSocketManager.RegisterProtocol(15, 11, typeof(ActionResult));
        mSocketManager.RegisterCallback(15, 11, new SocketCallback(CancelJoinTianxiaCallBack), true);
        //21_1
        mSocketManager.RegisterProtocol(21, 1, typeof(FamilyBattleCityInfoBaseValue));
        mSocketManager.RegisterCallback(21, 1, new SocketCallback(OpenCityWarCallBack), true);
        //21_2
        mSocketManager.RegisterProtocol(21, 2, typeof(FamilyBattleCityWarInfoValue));
        mSocketManager.RegisterCallback(21, 2, new SocketCallback(OpenCityWarAllFamilyCallBack), true);
        //21_3
        mSocketManager.RegisterProtocol(21, 3, typeof(ActionResult));
        mSocketManager.RegisterCallback(21, 3, new SocketCallback(GiveTokenCallBack), true);
        //21_4
        mSocketManager.RegisterProtocol(21, 4, typeof(FamilyBattleCityWarOrderValue));
        mSocketManager.RegisterCallback(21, 4, new SocketCallback(OpenSelfCityWarCallBack), true);
        //21_5
        mSocketManager.RegisterProtocol(21, 5, typeof(FamilyBattleCityApplyInfoValue));
        mSocketManager.RegisterCallback(21, 5, new SocketCallback(OpenCityApplyCallBack), true);
        //21_6
        mSocketManager.RegisterProtocol(21, 6, typeof(ActionResult));
        mSocketManager.RegisterCallback(21, 6, new SocketCallback(JoinCityWarCallBack), true);
        //21_7
        mSocketManager.RegisterProtocol(21, 7, typeof(ActionResult));
        mSocketManager.RegisterCallback(21, 7, new SocketCallback(CancelJoinCityWarCallBack), true);
        //21_8
        mSocketManager.RegisterProtocol(21, 8, typeof(FamilyBattleCityReportInfoValue));
        mSocketManager.RegisterCallback(21, 8, new SocketCallback(OpenCityWarReportCallBack), true);
        //21_9
        mSocketManager.RegisterProtocol(21, 9, typeof(FamilyBattleCityRankingInfoValue));
        mSocketManager.RegisterCallback(21, 9, new SocketCallback(OpenCityWarKillCallBack), true);
        //21_10
        mSocketManager.RegisterProtocol(21, 10, typeof(FamilyBattleCityRankingInfoValue));
        mSocketManager.RegisterCallback(21, 10, new SocketCallback(OpenCityWarBuildCallBack), true);
        //21_11
        mSocketManager.RegisterProtocol(21, 11, typeof(FamilyBattleCityIncomeInfoValue));
        mSocketManager.RegisterCallback(21, 11, new SocketCallback(OpenCityWarEarningCallBack), true);
        //21_12
        mSocketManager.RegisterProtocol(21, 12, typeof(ActionResult));
        mSocketManager.RegisterCallback(21, 12, new SocketCallback(GetEarningCallBack), true);
        //21_13
        mSocketManager.RegisterProtocol(21, 13, typeof(FamilyBattleTeamAwardValue));
        mSocketManager.RegisterCallback(21, 13, new SocketCallback(OpenCityWarAwardCallBack), true);
        //21_14
        mSocketManager.RegisterProtocol(21, 14, typeof(ActionResult));
        mSocketManager.RegisterCallback(21, 14, new SocketCallback(GiveCityWarAwardCallBack), true);
        //21_16
        mSocketManager.RegisterProtocol(21, 16, typeof(ActionResult));
        mSocketManager.RegisterCallback(21, 16, new SocketCallback(BuildCityCallBack), true);
        //21_17
        mSocketManager.RegisterProtocol(21, 17, typeof(ActionResult));
        mSocketManager.RegisterCallback(21, 17, new SocketCallback(InspireCityCallBack), true);
        //21_18
        mSocketManager.RegisterProtocol(21, 18, typeof(BattleCityRedPointValue));
        mSocketManager.RegisterCallback(21, 18, new SocketCallback(GetCityRedPointCallBack), true);
        //16_1
        mSocketManager.RegisterProtocol(16, 1, typeof(FamilyTempleValue));
        mSocketManager.RegisterCallback(16, 1, new SocketCallback(OpenTempleCallBack), true);
        //16_2
        mSocketManager.RegisterProtocol(16, 2, typeof(ActionResult));
        mSocketManager.RegisterCallback(16, 2, new SocketCallback(TempleGiveCallBack), true);
        //16_3
        mSocketManager.RegisterProtocol(16, 3, typeof(FamilyRankingValue));
        mSocketManager.RegisterCallback(16, 3, new SocketCallback(OpenTempleRankCallBack), true);
        //16_4
        mSocketManager.RegisterProtocol(16, 4, typeof(FamilyTempleCanWarFamilyListValue));
        mSocketManager.RegisterCallback(16, 4, new SocketCallback(OpenTempleWarCallBack), true);
        //16_5
        mSocketManager.RegisterProtocol(16, 5, typeof(ActionResult));
        mSocketManager.RegisterCallback(16, 5, new SocketCallback(MakeWarToFamilyCallBack), true);
        //16_6
        mSocketManager.RegisterProtocol(16, 6, typeof(FamilyCircleValue));
        mSocketManager.RegisterCallback(16, 6, new SocketCallback(OpenCircleCallBack), true);
        //16_7
        mSocketManager.RegisterProtocol(16, 7, typeof(FamilyCircleValue));
        mSocketManager.RegisterCallback(16, 7, new SocketCallback(MakeCircleCallBack), true);
        //16_9
        mSocketManager.RegisterProtocol(16, 9, typeof(FamilyBanquetValue));
        mSocketManager.RegisterCallback(16, 9, new SocketCallback(OpenBanquetCallBack), true);
        //16_10
        mSocketManager.RegisterProtocol(16, 10, typeof(FamilyBanquetValue));
        mSocketManager.RegisterCallback(16, 10, new SocketCallback(GiveBanquetCallBack), true);
        //16_11
        mSocketManager.RegisterProtocol(16, 11, typeof(FamilyBanquetValue));
        mSocketManager.RegisterCallback(16, 11, new SocketCallback(GetBanquetCallBack), true);
        //16_12
        mSocketManager.RegisterProtocol(16, 12, typeof(FamilyTaskValue));
        mSocketManager.RegisterCallback(16, 12, new SocketCallback(OpenTaskCallBack), true);
        //16_13
        mSocketManager.RegisterProtocol(16, 13, typeof(FamilyTaskValue));
        mSocketManager.RegisterCallback(16, 13, new SocketCallback(RefreshTaskCallBack), true);
        //16_14
        mSocketManager.RegisterProtocol(16, 14, typeof(FamilyTaskValue));
        mSocketManager.RegisterCallback(16, 14, new SocketCallback(ActivateTaskCallBack), true);
        //16_15
        mSocketManager.RegisterProtocol(16, 15, typeof(FamilyTaskValue));
        mSocketManager.RegisterCallback(16, 15, new SocketCallback(FinishTaskCallBack), true);
        //16_16
        mSocketManager.RegisterProtocol(16, 16, typeof(TempleDailvRewardValue));
        mSocketManager.RegisterCallback(16, 16, new SocketCallback(OpenTempleBoxCallBack), true);
        //16_17
        mSocketManager.RegisterProtocol(16, 17, typeof(TempleDailvRewardValue));
        mSocketManager.RegisterCallback(16, 17, new SocketCallback(GetTempleBoxCallBack), true);
        //16_18
        mSocketManager.RegisterProtocol(16, 18, typeof(ResultTempleRankingValue));
        mSocketManager.RegisterCallback(16, 18, new SocketCallback(GetTempleFamilyRankCallBack), true);

        //12_33 协助战争
        mSocketManager.RegisterProtocol(12, 33, typeof(FamilyAssistOtherValue));
        mSocketManager.RegisterCallback(12, 33, new SocketCallback(GetFamilyAssistOtherCallBack), true);

        //12_34 申请协助战争
        mSocketManager.RegisterProtocol(12, 34, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 34, new SocketCallback(GetSendFamilyAssistCallBack), true);

        //12_35 同意协助
        mSocketManager.RegisterProtocol(12, 35, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 35, new SocketCallback(GetFamilyHelpAssistCallBack), true);

        //12_36 获取联盟公告
        mSocketManager.RegisterProtocol(12, 36, typeof(PresultOpenFamilyMessageValue));
        mSocketManager.RegisterCallback(12, 36, new SocketCallback(GetFamilyOpenMessageCallBack), true);

        //12_37 修改联盟公告
        mSocketManager.RegisterProtocol(12, 37, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 37, new SocketCallback(GetUpdateFamilyOpenMessageCallBack), true);

        //12_38 获取联盟留言
        mSocketManager.RegisterProtocol(12, 38, typeof(PresultOpenFamilyBoardValue));
        mSocketManager.RegisterCallback(12, 38, new SocketCallback(GetOpenFamilyBoardCallBack), true);

        //12_39 留言
        mSocketManager.RegisterProtocol(12, 39, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 39, new SocketCallback(GetWriteFamilyBoardCallBack), true);

        //12_40 修改联盟简称
        mSocketManager.RegisterProtocol(12, 40, typeof(ActionResult));
        mSocketManager.RegisterCallback(12, 40, new SocketCallback(GetChangeFamilyShortNameCallBack), true);

        //12_41 获取联盟成员战力
        mSocketManager.RegisterProtocol(12, 41, typeof(PresultFamilyPowerListValue));
        mSocketManager.RegisterCallback(12, 41, new SocketCallback(GetFamilyPowerOrderCallBack), true);

        //12_42 获取联盟宝箱数据
        mSocketManager.RegisterProtocol(12, 42, typeof(PresultFamilyBoxListValue));
        mSocketManager.RegisterCallback(12, 42, new SocketCallback(GetFamilyBoxListCallBack), true);

        //12_43 领取联盟宝箱
        mSocketManager.RegisterProtocol(12, 43, typeof(PresultFamilyBoxListValue));
        mSocketManager.RegisterCallback(12, 43, new SocketCallback(GetFamilyBoxRewardCallBack), true);

        //12_44 删除联盟宝箱
        mSocketManager.RegisterProtocol(12, 44, typeof(PresultFamilyBoxListValue));
        mSocketManager.RegisterCallback(12, 44, new SocketCallback(GetDeleteFamilyBoxCallBack), true);

        //12_45获取boss信息
        mSocketManager.RegisterProtocol(12, 45, typeof(PresultFamilyBossValue));
        mSocketManager.RegisterCallback(12, 45, new SocketCallback(GetFamilyBossInfoCallBack), true);

        mSocketManager.RegisterProtocol(100, 170, typeof(ReturnPushResourceValue));
        // Id 100_170 has no request method in this class. SetUpFamilyBossCallBack handles it
        // whenever such a message arrives.
        mSocketManager.RegisterCallback(100, 170, new SocketCallback(SetUpFamilyBossCallBack), true);

    }

    /// <summary>
    /// 设置BOSS信息返回
    /// </summary>
    private void SetUpFamilyBossCallBack(ASObject response, ASObject request)
    {
        // Reads the first listvo entry without a length check, so the message must carry at least
        // one entry.
        ReturnPushResourceValue rpr = response["data"] as ReturnPushResourceValue;
        // Only a first entry of type "mineRefresh" produces the notification; any other type is
        // ignored.
        if(rpr.listvo[0].type == "mineRefresh")
        {
            NotifyAnObserver("GET_SET_UP_FAMILY_BOSS_SUCCEED", null);
        }
    }
    #region 联盟相关
    /// <summary>
    /// 12_1请求获取联盟列表
    /// </summary>
    public void RequestGetAllFamily(int page)
    {
        // Pages are assumed to hold ten alliances, using integer division. With familyMaxNum 25:
        // 25 / 10 + 1 = 3, so page 3 is sent and page 4 only shows the no-more alert, with nothing
        // sent.
        if (page > familyMaxNum / 10 + 1)
        {
            Alert.Show(XmlModel.GetLanguage("family_nomoreFamily"), string.Empty, 1, null);
        }
        else
        {
            ASObject data = new ASObject();
            // The requested page goes out as page_id; the reply handler does not read it back.
            data["page_id"] = page;

            mSocketManager.PushMessage(12, 1, data);
        }
    }

    private void GetAllFamilyCallBack(ASObject response, ASObject request)
    {
        AllFamilyValue result = response["data"] as AllFamilyValue;

        if (ActionResult.Check(result.actionResult))
        {
            // can_create, the page counter and the total are updated before observers get the
            // list, so a listener reading familyMaxNum sees the new total.
            canCreateFamily = result.can_create;
            page++;
            familyMaxNum = result.total_num;
            NotifyAnObserver("getFamilyList", result.listVO);
        }
    }

    /// <summary>
    /// 12_2请求创建联盟
    /// </summary>
    public void RequestCreateFamily(ASObject obj)
    {
        // The caller builds the payload itself. It must contain family_name, pos1, pos2 and pos3,
        // because CreateFamilyCallBack reads exactly those keys back from the request.
        mSocketManager.PushMessage(12, 2, obj);
    }
    private void CreateFamilyCallBack(ASObject response, ASObject request)
    {
        CreateFamilyValue result = response["data"] as CreateFamilyValue;

        if (ActionResult.Check(result.actionResult))
        {
            GlobalModel.GetUser().family_name = (string)request["family_name"];
            // Builds the user's badge string from the three positions sent. For example, pos
            // values 3, 7 and 1 give huid "3,7,1", the same comma form RequestFamilyBadge splits.
            string str1 = request["pos1"].ToString();
            string str2 = request["pos2"].ToString();
            string str3 = request["pos3"].ToString();
            GlobalModel.GetUser().huid = str1 + "," + str2 + "," + str3;
            // City building info is re-requested before observers learn of the new alliance. The
            // new huid is passed along with the success event.
            ModelManager.GetModel<CityModel>().RequsetBuildingInfo(true);
            NotifyAnObserver("createFamilySucceed", GlobalModel.GetUser().huid);
        }
    }

    /// <summary>
    /// 12_3请求更新联盟描述
    /// </summary>
    public void RequestUpdateDesc(string str)
    {
        ASObject data = new ASObject();

        // The text is kept so that the success handler can write it into the cached family without
        // the server echoing it back.
        strDesc = str;
        data["desc"] = str;

        mSocketManager.PushMessage(12, 3, data);
    }
    private void UpdateDescCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;

        if (ActionResult.Check(result, false))
        {
            // The cache is patched only after a successful reply, then republished as
            // "getSelfFamily" through RefreshSelfFamily.
            selfFamilyValue.familyVO.Desc = strDesc;
            RefreshSelfFamily();
        }
    }

    /// <summary>
    /// 12_4请求更新联盟内容
    /// </summary>
    public void RequestUpdateInnerDesc(string str)
    {
        // Stored for UpdateInnerDescCallBack, which writes it into familyVO.Inner_desc on success.
        strInnerDesc = str;
        ASObject data = new ASObject();

        data["inner_desc"] = str;
        mSocketManager.PushMessage(12, 4, data);
    }
    private void UpdateInnerDescCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;

        if (ActionResult.Check(result, false))
        {
            selfFamilyValue.familyVO.Inner_desc = strInnerDesc;
            RefreshSelfFamily();
        }
    }

    /// <summary>
    /// 12_5请求加入联盟
    /// </summary>
    public void RequestJoinFamily(int id)
    {
        ASObject item = new ASObject();
        item["family_id"] = id;
        mSocketManager.PushMessage(12, 5, item);
    }
    private void JoinFamilyCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result, true))
        {
            // Without a selected alliance there is nothing to mark, so the success is not
            // announced at all.
            if (nowFamilyValue.familyValue == null)
            {
                return;
            }
            nowFamilyValue.familyValue.Have_apply = "1";
            // The id comes back out of the original request, where RequestJoinFamily stored it as
            // an int, so the unboxing cast matches.
            int id = (int)request["family_id"];
            NotifyAnObserver("changeSelectedFamilyState", id);
        }
    }

    /// <summary>
    /// 12_6请求审批
    /// </summary>
    public void RequestApply(int id, bool isAll)
    {
        ASObject data = new ASObject();
        // Batch mode sends apply_id 0 and is_batch 1, and the id argument is ignored. Single mode
        // sends the given id with is_batch 0.
        if (isAll)
        {
            data["apply_id"] = 0;
            data["is_batch"] = 1;
        }
        else
        {
            data["apply_id"] = id;
            data["is_batch"] = 0;
        }

        mSocketManager.PushMessage(12, 6, data);
    }
    private void ApplyCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result, false))
        {
            // A successful approval changes both the applicant list and the member list, so both
            // are fetched again as two separate requests.
            RequestGetAllApply();
            RequestGetAllMember();
        }
    }
    /// <summary>
    /// Counter kept up to date by the 12_33 and 12_35 handlers; the setter lets callers overwrite
    /// it directly.
    /// </summary>
    public int FamilyHelpNum
    {
        get { return mFamilyHelpNum; }
        set { mFamilyHelpNum = value; }
    }
    /// <summary>
    /// Exposes the box list cached by the 12_42, 12_43 and 12_44 handlers.
    /// </summary>
    public PresultFamilyBoxListValue FamilyBoxListValue
    {
        get { return mFamilyBoxListValue; }
        set { mFamilyBoxListValue = value; }
    }
    /// <summary>
    /// Exposes the board page cursor, so a caller can reset it before loading page 1 again.
    /// </summary>
    public int NowMessagePage
    {
        get { return mNowMessagePage; }
        set { mNowMessagePage = value; }
    }

    /// <summary>
    /// Flag that callers set while a box reward claim is in flight. The handler clears it only when
    /// the claim fails.
    /// </summary>
    public bool IsGettingReward
    {
        get { return mIsGettingReward; }
        set { mIsGettingReward = value; }
    }

    public bool IsShowReward
    {
        get { return mIsShowReward; }
        set { mIsShowReward = value; }
    }



    /// <summary>
    /// 12_7请求踢出成员
    /// </summary>
    public void RequestKickMember(int id)
    {
        // Stored for KickMemberSucceed, which removes this id from the cached list once the server
        // confirms.
        kickMemberID = id;
        ASObject data = new ASObject();
        data["member_id"] = id;

        mSocketManager.PushMessage(12, 7, data);
    }
    private void KickMemberCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result, false))
        {
            KickMemberSucceed();
        }
    }
    private void KickMemberSucceed()
    {
        // Builds a list one shorter and copies every member except the kicked one, with j running
        // ahead of i by one after the skip. Example: [A, B, C, D] kicking B gives i=0 → A; i=1
        // finds B, steps j to 2 → C; i=2 → D; result [A, C, D]. The kicked id has to be present in
        // the list.
        FamilyMemberInfoValue[] listMember = new FamilyMemberInfoValue[selfFamilyValue.listMember.Length - 1];

        int j = 0;
        for (int i = 0; i < listMember.Length; i++)
        {
            if (selfFamilyValue.listMember[j].User_id == kickMemberID)
            {
                j++;
                listMember[i] = selfFamilyValue.listMember[j];
            }
            else
            {
                listMember[i] = selfFamilyValue.listMember[j];
            }
            j++;
        }

        // The member count is lowered to match the shortened list before republishing it.
        selfFamilyValue.familyVO.Cur_player--;
        selfFamilyValue.listMember = listMember;
        RefreshSelfFamily();
    }

    /// <summary>
    /// 12_8请求退出联盟
    /// </summary>
    public void RequestGetOutFamily()
    {
        // Leaving needs no payload, so null is pushed.
        mSocketManager.PushMessage(12, 8, null);
    }
    private void GetOutFamilyCallBack(ASObject response, ASObject request)
    {
        // Passes the whole response to Check rather than response["data"], unlike most handlers
        // here.
        if (ActionResult.Check(response, false))
        {
            // The big-map model is told to clear its assembly icon before this model announces the
            // departure. Big-map views therefore update in the same step.
            BigMapModel bigMapModel = ModelManager.GetModel<BigMapModel>();
            BigMapQueuePushListValue listValue = new BigMapQueuePushListValue();
            listValue.type = "wangChengAssemblyClear";
            bigMapModel.NotifyAnObserver("PushUpdateIcon", listValue);

            NotifyAnObserver("LEAVE_FAMILY_BY_MYSELF", null);
        }
    }
    
    /// <summary>
    /// 12_9请求拒绝
    /// </summary>
    public void RequestRefuse(int id, bool isAll)
    {

        // Same payload rules as RequestApply: batch sends apply_id 0 with is_batch 1, and single
        // sends the id with is_batch 0.
        ASObject data = new ASObject();
        if (isAll)
        {
            data["apply_id"] = 0;
            data["is_batch"] = 1;
        }
        else
        {
            data["apply_id"] = id;
            data["is_batch"] = 0;
        }

        mSocketManager.PushMessage(12, 9, data);
    }
    private void RefuseCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;

        // Called with a third false argument, so failures fall through to the else branch below
        // and are reported there.
        if (ActionResult.Check(result, false, false))
        {
            RequestGetAllApply();
        }
        else
        {
            // is_batch is read back from the request, where RequestRefuse always stores an int.
            int is_batch = (int)request["is_batch"];

            // A batch refusal that fails with msg "12_39" is turned into a clear-list
            // notification. Every other failure has its message printed.
            if(is_batch == 1 && result.msg == "12_39")
            {
                NotifyAnObserver("CLEAN_FAMILY_APPLY_LIST", null);
            }else
            {
                ActionResult.PrintMsg(result.msg);
            }

        }
    }

    /// <summary>
    /// 12_10请求取消申请
    /// </summary>
    public void RequestCancelJoin(int id)
    {
        ASObject data = new ASObject();
        data["family_id"] = id;

        mSocketManager.PushMessage(12, 10, data);
    }
    private void CancelJoinCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result, false))
        {
            // Same silent guard as JoinFamilyCallBack: with no selected alliance, nothing is reset
            // or announced.
            if (nowFamilyValue.familyValue == null)
            {
                return;
            }
            // Resetting to empty rather than "1" is what marks the selected alliance as no longer
            // applied. The notification carries no id.
            nowFamilyValue.familyValue.Have_apply = string.Empty;
            NotifyAnObserver("changeSelectedFamilyState");
        }
    }

    /// <summary>
    /// 12_11查询联盟
    /// </summary>
    public void RequestFindFamily(string name, int stype = 1)
    {
        ASObject data = new ASObject();
        // stype defaults to 1 when the caller omits it; both stype and the name are sent as given.
        data["stype"] = stype;
        data["family_name"] = name;
        mSocketManager.PushMessage(12, 11, data);
    }
    private void FindFamilyCallBack(ASObject response, ASObject request)
    {
        AllFamilyValue result = response["data"] as AllFamilyValue;

        // Results go out under their own "findFamilySucceed" event, so they do not mix with the
        // paged list.
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("findFamilySucceed", result.listVO);
        }
    }

    /// <summary>
    /// 12_12设置加入等级限制
    /// </summary>
    public void RequestFamilySet(int type, int level)
    {
        // setType and setLevel are kept for FamilySetCallBack, because the reply itself carries
        // only an ActionResult.
        setType = type;
        setLevel = level;
        ASObject data = new ASObject();
        data["setid"] = type;
        data["setlv"] = level;
        mSocketManager.PushMessage(12, 12, data);
    }
    private void FamilySetCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result, false))
        {
            // The cache is updated, with the type stored as Is_check and the level as Check_lv. No
            // notification is sent, so views see the change only on their next read or refresh.
            selfFamilyValue.familyVO.Is_check = setType;
            selfFamilyValue.familyVO.Check_lv = setLevel;
        }
    }

    /// <summary>
    /// 12_13变更联盟徽章
    /// </summary>
    public void RequestFamilyBadge(string str)
    {
        ASObject data = new ASObject();
        // The string must hold at least three comma-separated integers. Otherwise the indexing or
        // int.Parse throws before anything is sent.
        string[] str2 = str.Split(',');

        data["pos1"] = int.Parse(str2[0]);
        data["pos2"] = int.Parse(str2[1]);
        data["pos3"] = int.Parse(str2[2]);

        // Stored so that FamilyBadgeCallBack can apply exactly the string that was sent.
        lastEM = str;

        mSocketManager.PushMessage(12, 13, data);
    }
    private void FamilyBadgeCallBack(ASObject response, ASObject request)
    {
        // Like GetOutFamilyCallBack, this checks the whole response rather than response["data"].
        if (ActionResult.Check(response))
        {
            // Closes the badge popup first. It then applies the badge to both the user and the
            // family cache, refreshes city buildings, and republishes the family.
            FamilyChangeIconPopup.Hide();
            GlobalModel.GetUser().huid = lastEM;
            selfFamilyValue.familyVO.Huid = lastEM;
            ModelManager.GetModel<CityModel>().RequsetBuildingInfo(true);
            RefreshSelfFamily();
        }
    }

    /// <summary>
    /// 12_14查看成员列表
    /// </summary>
    public void RequestGetAllMember()
    {
        // No payload is needed; the reply replaces selfFamilyValue wholesale.
        mSocketManager.PushMessage(12, 14, null);
    }
    /// <summary>
    /// selfFamilyValue is replaced only after the result check passes, so a failed reply leaves the
    /// cached family data as it was. User name and badge are only copied on success.
    /// </summary>
    private void GetAllMemberCallBack(ASObject response, ASObject request)
    {
        FamilyListValue result = response["data"] as FamilyListValue;

        if (ActionResult.Check(result.actionResult))
        {
            selfFamilyValue = result;
            // The connect alert is hidden only on success, so a failed reply leaves it on screen.
            ConnectAlert.Hide();
            GlobalModel.GetUser().family_name = result.familyVO.Name;
            GlobalModel.GetUser().huid = result.familyVO.Huid;
            NotifyAnObserver("getSelfFamily", result);
        }
    }
    /// <summary>
    /// Wraps the cached selfFamilyValue as if it were a fresh 12_14 reply and runs it through
    /// GetAllMemberCallBack. Local edits thus reach observers as "getSelfFamily" and are copied
    /// again into the user's family name and huid. The request is passed as null, which that
    /// handler does not read.
    /// </summary>
    private void RefreshSelfFamily()
    {
        ASObject obj = new ASObject();
        obj["data"] = selfFamilyValue;
        GetAllMemberCallBack(obj, null);
    }

    /// <summary>
    /// 12_15变更成员职位
    /// </summary>
    public void RequestChangePost(int type, int id)
    {
        // changeType and changeID are stored for ChangePostCallBack, which applies them to the
        // cached member list.
        changeType = type;
        changeID = id;

        ASObject data = new ASObject();
        data["type"] = type;
        data["member_id"] = id;

        mSocketManager.PushMessage(12, 15, data);
    }
    private void ChangePostCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result, false))
        {
            // Every member with the stored id is updated. Type 0 sets Family_place 3 and type 1
            // sets Family_place 2; any other type leaves the member as is.
            for (int i = 0; i < selfFamilyValue.listMember.Length; i++)
            {

                if (changeID == selfFamilyValue.listMember[i].User_id)
                {
                    if (changeType == 0)
                    {
                        selfFamilyValue.listMember[i].Family_place = 3;
                    }
                    else if (changeType == 1)
                    {
                        selfFamilyValue.listMember[i].Family_place = 2;
                    }
                }
            }
            RefreshSelfFamily();
        }
    }

    /// <summary>
    /// 12_16变更族长
    /// </summary>
    public void RequestChangeLeader(int id)
    {
        // Stored for ChangeLeaderCallBack, which promotes this member in the cache.
        changeLeaderID = id;
        ASObject data = new ASObject();
        data["member_id"] = id;
        mSocketManager.PushMessage(12, 16, data);
    }
    private void ChangeLeaderCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result, false))
        {
            // The new leader gets Family_place 1 and becomes familyVO's owner id and name. The
            // current user's entry is set to 3 in the else branch, so it is skipped only when the
            // user is the new leader.
            for (int i = 0; i < selfFamilyValue.listMember.Length; i++)
            {
                if (changeLeaderID == selfFamilyValue.listMember[i].User_id)
                {
                    selfFamilyValue.listMember[i].Family_place = 1;
                    selfFamilyValue.familyVO.Owner_id = changeLeaderID.ToString();
                    selfFamilyValue.familyVO.Owner_name = selfFamilyValue.listMember[i].Nickname;
                }
                else if (GlobalModel.GetUser().id == selfFamilyValue.listMember[i].User_id)
                {
                    selfFamilyValue.listMember[i].Family_place = 3;
                }
            }
            RefreshSelfFamily();
        }
    }

    /// <summary>
    /// 12_17查看申请列表
    /// </summary>
    public void RequestGetAllApply()
    {
        // Fetches the applicant list; it is also re-requested after every successful approval or
        // refusal.
        mSocketManager.PushMessage(12, 17, null);
    }
    private void GetAllApplyCallBack(ASObject response, ASObject request)
    {
        FamilyApplyListValue result = response["data"] as FamilyApplyListValue;

        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("getAllApply", result);
        }
    }

    /// <summary>
    /// 12_18弹劾族长
    /// </summary>
    public void RequestTanLeader()
    {
        // Sends no payload; the success handler works out the new leader from the local user.
        mSocketManager.PushMessage(12, 18, null);
    }
    private void TanLeaderCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;

        if (ActionResult.Check(result, true))
        {
            // The first member at place 1 is demoted to 3 before the current user is promoted.
            // Because of this order, the loop ends with exactly the current user at place 1, even
            // if that user was already the leader.
            for (int i = 0; i < selfFamilyValue.listMember.Length; i++)
            {
                if (selfFamilyValue.listMember[i].Family_place == 1)
                {
                    selfFamilyValue.listMember[i].Family_place = 3;
                    break;
                }
            }
            for (int i = 0; i < selfFamilyValue.listMember.Length; i++)
            {
                if (selfFamilyValue.listMember[i].User_id == GlobalModel.GetUser().id)
                {
                    // The owner fields and the user's own family_place are set together, so the
                    // user record and the family cache agree.
                    selfFamilyValue.listMember[i].Family_place = 1;
                    selfFamilyValue.familyVO.Owner_id = GlobalModel.GetUser().id.ToString();
                    selfFamilyValue.familyVO.Owner_name = GlobalModel.GetUser().nickname;
                    GlobalModel.GetUser().family_place = 1;
                    break;
                }
            }
            RefreshSelfFamily();
        }
    }

    #endregion
    #region 联盟科技
    /// <summary>
    /// 请求联盟科技
    /// </summary>
    public void RequestGetFamilyTech()
    {
        // Replies with the whole tech list and the donation counters.
        mSocketManager.PushMessage(12, 19, null);
    }
    private void GetFamilyTechCallBack(ASObject response, ASObject request)
    {
        FamilyTechValue result = response["data"] as FamilyTechValue;
        if (ActionResult.Check(result.actionResult))
        {
            donateCurNum = result.curNum;
            donateMaxNum = result.maxNum;

            // The counters are updated even when listVO is null, but then levelTechData, TechData
            // and observers are left untouched.
            if (result.listVO != null)
            {
                for (int i = 0; i < result.listVO.Length; i++)
                {
                    // The last entry with tid 19000101 wins if there are several.
                    if (result.listVO[i].tid == 19000101)
                    {
                        levelTechData = result.listVO[i];
                    }
                }

                TechData = result.listVO;

                NotifyAnObserver("getAllTech", result.listVO);
            }
        }
    }

    /// <summary>
    /// 捐献
    /// </summary>
    public void RequestDonateTech(int tid, int num)
    {
        // Sends the tech id and the amount as devote_num.
        ASObject data = new ASObject();
        data["tid"] = tid;
        data["devote_num"] = num;
        mSocketManager.PushMessage(12, 20, data);
    }
    private void DonateTechCallBack(ASObject response, ASObject request)
    {
        FamilyTechValue result = response["data"] as FamilyTechValue;
        if (ActionResult.Check(result.actionResult))
        {
            // The success path runs in a fixed order. It updates the counters, then the level
            // entry (which may republish the family), hides the popup, announces the selected
            // tech, stores the new list and finally shows a toast.
            donateCurNum = result.curNum;
            donateMaxNum = result.maxNum;
            setLevelTechData(result.listVO);
            FamilyTechPopup.Hide();
            CheckIfTechLevelUp(result.listVO);
            TechData = result.listVO;
            LabelAlert.Show(XmlModel.GetLanguage("family_techSuccess"), null, 1.5f);
        }
        else
        {
            // On failure nothing else changes; the flag is the only trace left for later readers.
            isNeedResetTechPopup = true;
        }
    }
    /// <summary>
    /// For the entry with tid 19000101, copies its lv into the family level and republishes the
    /// family only when it differs from the stored lv. For example, stored lv 3 and new lv 4 set
    /// Level to 4 and refresh; the stored entry is replaced afterwards either way.
    /// </summary>
    private void setLevelTechData(TechValue[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].tid == 19000101)
            {
                if (levelTechData.lv != list[i].lv)
                {
                    selfFamilyValue.familyVO.Level = list[i].lv;
                    RefreshSelfFamily();
                }
                levelTechData = list[i];
            }
        }
    }
    /// <summary>
    /// Announces "techLevelUp" for every entry whose tid matches the selected tech. This happens on
    /// every successful donation, whether or not the lv changed.
    /// </summary>
    private void CheckIfTechLevelUp(TechValue[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].tid == nowTechData.techValue.tid)
            {
                NotifyAnObserver("techLevelUp", list[i]);
            }
        }
    }
    #endregion

    #region 联盟行会
    /// <summary>
    /// 获取行会历史记录
    /// </summary>
    public void RequestGetFamilyHistory()
    {
        // Sends no payload; the history reply goes straight to observers.
        mSocketManager.PushMessage(12, 21, null);
    }
    private void GetFamilyHistoryCallBack(ASObject response, ASObject request)
    {
        FamilyHistoryValue result = response["data"] as FamilyHistoryValue;

        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("getAllHistory", result);
        }
    }
    #endregion

    #region 联盟商店
    /// <summary>
    /// 获取联盟商店
    /// </summary>
    public void RequestGetFamilyStore()
    {
        mSocketManager.PushMessage(12, 22, null);
    }
    private void GetFamilyStoreCallBack(ASObject response, ASObject request)
    {
        FamilyStoreValue result = response["data"] as FamilyStoreValue;
        if (ActionResult.Check(result.actionResult))
        {
            // The contribution balance is taken from the reply before observers see it.
            crontribute = result.crontribute;
            NotifyAnObserver("getAllStore", result);
        }
    }

    /// <summary>
    /// 购买物品
    /// </summary>
    public void RequestBuyStore(int id, int num)
    {
        ASObject data = new ASObject();
        data["item_id"] = id;
        data["num"] = num;
        mSocketManager.PushMessage(12, 23, data);
    }
    private void BuyStoreCallBack(ASObject response, ASObject request)
    {
        FamilyStoreValue result = response["data"] as FamilyStoreValue;
        // Check receives true here as its second argument, unlike the store listing, then the
        // balance is updated from the reply.
        if (ActionResult.Check(result.actionResult, true))
        {
            crontribute = result.crontribute;
            NotifyAnObserver("BUY_FAMILY_STORE_SUCCEED", result);
        }
    }

    #endregion

    #region 联盟副本

    /// <summary>
    /// 打开联盟副本界面
    /// </summary>
    public void RequestOpenBoss()
    {
        // Also re-sent after calling the boss, after a boss-end message and from RefreshBoss's
        // paths, to reload the panel.
        mSocketManager.PushMessage(12, 24, null);
    }
    private void OpenBossCallBack(ASObject response, ASObject request)
    {
        FamilyBossValue result = response["data"] as FamilyBossValue;

        if (ActionResult.Check(result.actionResult))
        {
            // Stored before notifying, so the push handlers and RefreshBoss have something to work
            // on.
            bossValue = result;
            NotifyAnObserver("openBoss", result.bossVO);
        }
    }
    /// <summary>
    /// Runs the cached bossValue back through OpenBossCallBack, so local edits reach observers as
    /// "openBoss". It relies on bossValue being non-null.
    /// </summary>
    private void RefreshBoss()
    {
        ASObject obj = new ASObject();
        obj["data"] = bossValue;
        OpenBossCallBack(obj, null);
    }

    /// <summary>
    /// 召唤BOSS
    /// </summary>
    public void RequestCallBoss()
    {
        mSocketManager.PushMessage(12, 25, null);
    }
    private void CallBossCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;

        // A successful summon does not carry boss data, so the panel is reloaded with 12_24.
        if (ActionResult.Check(result))
        {
            RequestOpenBoss();
        }
    }

    /// <summary>
    /// 激励流程
    /// </summary>
    public void RequestInspire(int type)
    {
        // The type argument is sent as-is; the reply decides success through Suc_flag.
        ASObject data = new ASObject();
        data["type"] = type;
        mSocketManager.PushMessage(12, 26, data);
    }
    private void InspireCallBack(ASObject response, ASObject request)
    {
        FamilyBossInspireValue result = response["data"] as FamilyBossInspireValue;
        if (ActionResult.Check(result.actionResult))
        {
            // A successful inspire is applied locally rather than re-fetched. Ht_add rises by 10
            // and Inspir_proc by 1, for example 20 and 2 become 30 and 3. The result is then
            // republished through RefreshBoss.
            if (result.Suc_flag == 1)
            {
                LabelAlert.Show(XmlModel.GetLanguage("worldboss_bossInspireSuccess"), null, 1.5f);
                bossValue.bossVO.Ht_add += 10;
                bossValue.bossVO.Inspir_proc++;
                RefreshBoss();
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("worldboss_bossInspireFail"), null, 1.5f);
            }
        }
    }

    /// <summary>
    /// 减少lives次数
    /// </summary>
    public void RequestDecreLive()
    {
        mSocketManager.PushMessage(12, 29, null);
    }
    private void DecreLiveCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        // A reply with result 0 and msg "12_92" is treated like success: buyBossLive is notified
        // and Check is skipped. Any other reply goes through Check, and only a passing check
        // notifies.
        if (result.result == 0)
        {
            if (result.msg == "12_92")
            {
                NotifyAnObserver("buyBossLive");
                return;
            }
        }
        if (ActionResult.Check(result))
        {
            NotifyAnObserver("buyBossLive");
        }
    }

    /// <summary>
    /// 查看BOSS排行
    /// </summary>
    public void RequestGetTopList()
    {
        // Sends no payload; the ranking reply goes straight to observers.
        mSocketManager.PushMessage(12, 32, null);
    }
    private void GetTopListCallBack(ASObject response, ASObject request)
    {
        FamilyBossTopListValue result = response["data"] as FamilyBossTopListValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openBossRank", result);
        }
    }

    /// <summary>
    /// 接收伤害
    /// </summary>
    private void BossBloodCallBack(ASObject response, ASObject request)
    {
        BossBloodValue result = response["data"] as BossBloodValue;

        // Hp messages that arrive before the boss panel has loaded are dropped.
        if (bossValue == null)
        {
            return;
        }
        // Only the hp is updated. Observers get the full boss data first and then the hurt details
        // from the message.
        bossValue.bossVO.Boss_hp = result.Hp;
        NotifyAnObserver("refreshBossData", bossValue.bossVO);
        NotifyAnObserver("showBossHurt", result);
    }
    /// <summary>
    /// 接收掉血需要的时间
    /// </summary>
    private void BossColdTimeCallBack(ASObject response, ASObject request)
    {
        // The data is turned into text and parsed, matching the int registered for 100_105. Text
        // that is not a number makes int.Parse throw.
        int result = int.Parse(response["data"].ToString());

        if (bossValue == null)
        {
            return;
        }
        bossValue.bossVO.Cold_time = result;
        NotifyAnObserver("refreshBossData", bossValue.bossVO);
    }
    private void BossEndRewardCallBack(ASObject response, ASObject request)
    {
        // No result check: the end reward is shown first, then the boss panel is reloaded.
        BossEndRewardValue result = response["data"] as BossEndRewardValue;
        NotifyAnObserver("showBossEnd", result);
        RequestOpenBoss();
    }
    #endregion

    #region 天下第一盟
    /// <summary>
    /// 请求天下第一盟
    /// </summary>
    public void RequestOpenTianxia()
    {
        // Sends no payload; the reply refreshes the rank cache and isJoined.
        mSocketManager.PushMessage(15, 1, null);
    }
    private void OpenTianxiaCallBack(ASObject response, ASObject request)
    {
        FamilyBattleTeamRankValue result = response["data"] as FamilyBattleTeamRankValue;

        if (ActionResult.Check(result.actionResult))
        {
            mFamilyBattleTeamRankValue = result;
            // isJoined is true exactly when the reply's Join field is 0.
            isJoined = (mFamilyBattleTeamRankValue.Join == 0) ? true : false;
            NotifyAnObserver("openTianxia", result);
        }
    }

    /// <summary>
    /// 战局及图形对比界面
    /// </summary>
    public void RequestOpenTianxiaAgainst()
    {
        mSocketManager.PushMessage(15, 2, null);
    }
    private void GetTianxiaAgainstCallBack(ASObject response, ASObject request)
    {
        FamilyBattleTeamAgainstFigureValue result = response["data"] as FamilyBattleTeamAgainstFigureValue;

        if (ActionResult.Check(result.actionResult))
        {
            // The figure data is stored rather than announced. The report request that follows
            // delivers it together with the report as one "openTianxiaAgainst" payload.
            figureValue = response["data"] as FamilyBattleTeamAgainstFigureValue;
            RequestOpenTianxiaReport();
        }
    }

    /// <summary>
    /// 报名
    /// </summary>
    public void RequestTianxiaSign()
    {
        mSocketManager.PushMessage(15, 3, null);
    }
    private void TianxiaSignCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // A successful sign-up reloads both the main panel and the member list, as two
            // requests.
            RequestOpenTianxia();
            RequestTianxiaRedy();
        }
    }

    /// <summary>
    /// 打开报名界面
    /// </summary>
    public void RequestTianxiaJoiner()
    {
        mSocketManager.PushMessage(15, 4, null);
    }
    private void OpenTianxiaJoinerCallBack(ASObject response, ASObject request)
    {
        FamilyBattleTeamJoinValue result = response["data"] as FamilyBattleTeamJoinValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openTianxiaJoiner", result);
        }
    }

    /// <summary>
    /// 奖励面板
    /// </summary>
    public void RequestTianxiaAward()
    {
        mSocketManager.PushMessage(15, 5, null);
    }
    private void OpenTianxiaAwardCallBack(ASObject response, ASObject request)
    {
        FamilyBattleTeamAwardValue result = response["data"] as FamilyBattleTeamAwardValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openTianxiaAward", result);
        }
    }

    /// <summary>
    /// 发奖励
    /// </summary>
    public void RequestGiveTianxiaAward(int id)
    {
        // Sends the recipient's id as userid; on success the award panel is reloaded.
        ASObject data = new ASObject();
        data["userid"] = id;
        mSocketManager.PushMessage(15, 6, data);
    }
    private void GiveTianxiaAwardCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The award panel is reloaded to show the remaining awards after a grant.
            RequestTianxiaAward();
        }
    }

    /// <summary>
    /// 请求成员列表
    /// </summary>
    public void RequestTianxiaRedy()
    {
        mSocketManager.PushMessage(15, 7, null);
    }
    private void OpenTianxiaRedyCallBack(ASObject response, ASObject request)
    {
        FamilyBattleTeamMemberValue result = response["data"] as FamilyBattleTeamMemberValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Cached so the Find* helpers and RefreshBattleMember work on the latest list.
            battleTeamMemberValue = result;
            NotifyAnObserver("openTianxiaRedy", result);
        }
    }

    /// <summary>
    /// 改变部队位置
    /// <para>flag:动作标志 0:行动中 1:准备行动(此时不发战斗 界面关闭 提醒)</para>
    /// </summary>
    public void RequestTianxiaChangePos(int oldID, int newPos, int flag)
    {
        // The three arguments are kept in fields as well as sent, so the Find* helpers can look
        // members up by them afterwards.
        mOldId = oldID;
        mNewPos = newPos;
        mFlag = flag;

        ASObject data = new ASObject();
        data["oldUserid"] = oldID;
        data["chargNewPos"] = newPos;
        // The stored mFlag is sent, which at this point equals the flag argument.
        data["flag"] = mFlag;
        mSocketManager.PushMessage(15, 8, data);
    }
    private void TianxiaChangePosCallBack(ASObject response, ASObject request)
    {
        // The result is not inspected: the member list is re-fetched after any reply, so the view
        // resyncs whether the move succeeded or not.
        RequestTianxiaRedy();
    }
    /// <summary>
    /// Pushes the cached battleTeamMemberValue back through OpenTianxiaRedyCallBack. This
    /// republishes "openTianxiaRedy" without asking the server again.
    /// </summary>
    private void RefreshBattleMember()
    {
        ASObject obj = new ASObject();
        obj["data"] = battleTeamMemberValue;
        OpenTianxiaRedyCallBack(obj, null);
    }
    /// <summary>
    /// Linear search of List_troupe for the stored mOldId; it returns the first match or null.
    /// </summary>
    private BattleTeamMemberListValue FindMemberById()
    {
        for (int i = 0; i < battleTeamMemberValue.List_troupe.Length; i++)
        {
            if (battleTeamMemberValue.List_troupe[i].User_id == mOldId)
            {
                return battleTeamMemberValue.List_troupe[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Linear search of List_troupe for the entry whose Pos equals mNewPos; it returns the first
    /// match or null.
    /// </summary>
    private BattleTeamMemberListValue FindMemberByPos()
    {
        for (int i = 0; i < battleTeamMemberValue.List_troupe.Length; i++)
        {
            if (battleTeamMemberValue.List_troupe[i].Pos == mNewPos)
            {
                return battleTeamMemberValue.List_troupe[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same id search as FindMemberById, but over List_register.
    /// </summary>
    private BattleTeamMemberListValue FindMemberByIDInRegister()
    {
        for (int i = 0; i < battleTeamMemberValue.List_register.Length; i++)
        {
            if (battleTeamMemberValue.List_register[i].User_id == mOldId)
            {
                return battleTeamMemberValue.List_register[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Looks in List_troupe for the entry at mNewPos and returns the first match or null, the same
    /// as FindMemberByPos.
    /// </summary>
    private BattleTeamMemberListValue FindMemberByPosInRegister()
    {
        for (int i = 0; i < battleTeamMemberValue.List_troupe.Length; i++)
        {
            if (battleTeamMemberValue.List_troupe[i].Pos == mNewPos)
            {
                return battleTeamMemberValue.List_troupe[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 打开战报界面
    /// </summary>
    public void RequestOpenTianxiaReport()
    {
        // Sends no payload; the reply is paired with the last stored figure data.
        mSocketManager.PushMessage(15, 9, null);
    }
    private void OpenTianxiaReportCallBack(ASObject response, ASObject request)
    {
        FamilyBattleTeamReportValue result = response["data"] as FamilyBattleTeamReportValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Combines the report with whatever figureValue holds at this moment. When the report
            // follows GetTianxiaAgainstCallBack, that is the matching 15_2 data.
            FamilyTianxiaAgainstData data = new FamilyTianxiaAgainstData();
            data.figureValue = figureValue;
            data.reportValue = response["data"] as FamilyBattleTeamReportValue;
            NotifyAnObserver("openTianxiaAgainst", data);
        }
    }

    /// <summary>
    /// 开启战斗
    /// </summary>
    public void RequestOpenTianxiaWar()
    {
        mSocketManager.PushMessage(15, 10, null);
    }
    private void OpenTianxiaWarCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The battle key arrives in msg. An empty msg means there is no battle to start, so
            // BattleModel is not called.
            if (result.msg == string.Empty)
            {
                return;
            }
            ModelManager.GetModel<BattleModel>().RequestBattleKey(result.msg, true);
        }
    }

    /// <summary>
    /// 取消报名
    /// </summary>
    public void RequestCancelJoinTianxia()
    {
        mSocketManager.PushMessage(15, 11, null);
    }
    private void CancelJoinTianxiaCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        // On success the popup is closed after observers are told. On failure the member list is
        // re-fetched so that the view matches the server.
        if (ActionResult.Check(result))
        {
            NotifyAnObserver("cancelTianxiaJoin", null);
            FamilyTianxiaRedyPopup.Hide();
        }
        else
        {
            RequestTianxiaRedy();
        }
    }
    #endregion
    #region 攻城掠地
    /// <summary>
    /// 打开报名界面
    /// </summary>
    public void RequestOpenCityWar(int id)
    {
        // The collection initializer adds the single "cityid" key, giving the same payload as
        // setting data["cityid"].
        ASObject data = new ASObject() { { "cityid", id } };
        mSocketManager.PushMessage(21, 1, data);
    }
    private void OpenCityWarCallBack(ASObject response, ASObject request)
    {
        FamilyBattleCityInfoBaseValue result = response["data"] as FamilyBattleCityInfoBaseValue;

        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openCityWar", result.List_vo);
        }
    }

    /// <summary>
    /// 获取联盟列表
    /// </summary>
    public void RequestOpenCityWarAllFamily(int id)
    {
        ASObject data = new ASObject() { { "cityid", id } };
        mSocketManager.PushMessage(21, 2, data);
    }
    private void OpenCityWarAllFamilyCallBack(ASObject response, ASObject request)
    {
        FamilyBattleCityWarInfoValue result = response["data"] as FamilyBattleCityWarInfoValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openCityWarAll", result.List_vo);
        }
    }

    /// <summary>
    /// 投币攻城
    /// </summary>
    public void RequestGiveToken(int id, int num)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        data["num"] = num;
        mSocketManager.PushMessage(21, 3, data);
    }
    private void GiveTokenCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The refresh uses nowCityID, not the city in the original request.
            RequestOpenCityWar(nowCityID);
        }
    }

    /// <summary>
    /// 请求自己战局排序
    /// </summary>
    public void RequestOpenSelfCityWar(int id)
    {
        ASObject data = new ASObject() { { "cityid", id } };
        mSocketManager.PushMessage(21, 4, data);
    }
    private void OpenSelfCityWarCallBack(ASObject response, ASObject request)
    {
        FamilyBattleCityWarOrderValue result = response["data"] as FamilyBattleCityWarOrderValue;

        if (ActionResult.Check(result.actionResult))
        {
            // Uses the same "openCityWarAll" event as the 21_2 reply, so both feed the same
            // observers with their own List_vo types.
            NotifyAnObserver("openCityWarAll", result.List_vo);
        }
    }

    /// <summary>
    /// 获取报名情况
    /// </summary>
    public void RequestOpenCityApply(int id)
    {
        ASObject data = new ASObject() { { "cityid", id } };
        mSocketManager.PushMessage(21, 5, data);
    }
    private void OpenCityApplyCallBack(ASObject response, ASObject request)
    {
        FamilyBattleCityApplyInfoValue result = response["data"] as FamilyBattleCityApplyInfoValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openCityRedy", result.List_vo);
        }
    }

    /// <summary>
    /// 报名
    /// </summary>
    public void RequestJoinCityWar(int id, int mainload)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        data["mainload"] = mainload;
        mSocketManager.PushMessage(21, 6, data);
    }
    private void JoinCityWarCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // After joining, the red points and the apply list for nowCityID are both
            // re-requested.
            RequestGetCityRedPoint();
            RequestOpenCityApply(nowCityID);
        }
    }

    /// <summary>
    /// 取消报名
    /// </summary>
    public void RequestCancelJoinCityWar(int id)
    {
        ASObject data = new ASObject() { { "cityid", id } };
        mSocketManager.PushMessage(21, 7, data);
    }
    private void CancelJoinCityWarCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // Only the apply list for nowCityID is reloaded after cancelling.
            RequestOpenCityApply(nowCityID);
        }
    }

    /// <summary>
    /// 请求战报界面
    /// </summary>
    public void RequestOpenCityWarReport(int id)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        mSocketManager.PushMessage(21, 8, data);
    }
    private void OpenCityWarReportCallBack(ASObject response, ASObject request)
    {
        FamilyBattleCityReportInfoValue result = response["data"] as FamilyBattleCityReportInfoValue;

        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openCityReport", result.List_vo);
        }
    }

    /// <summary>
    /// 获取歼灭排行
    /// </summary>
    public void RequestOpenCityWarKill(int id)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        mSocketManager.PushMessage(21, 9, data);
    }
    private void OpenCityWarKillCallBack(ASObject response, ASObject request)
    {
        FamilyBattleCityRankingInfoValue result = response["data"] as FamilyBattleCityRankingInfoValue;

        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openCityKillBang", result);
        }
    }

    /// <summary>
    /// 获取建筑排行
    /// </summary>
    public void RequestOpenCityWarBuild(int id)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        mSocketManager.PushMessage(21, 10, data);
    }
    private void OpenCityWarBuildCallBack(ASObject response, ASObject request)
    {
        FamilyBattleCityRankingInfoValue result = response["data"] as FamilyBattleCityRankingInfoValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openCityBuildBang", result);
        }
    }

    /// <summary>
    /// 获取收益信息
    /// </summary>
    public void RequestOpenCityWarEarning(int id)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        mSocketManager.PushMessage(21, 11, data);
    }
    private void OpenCityWarEarningCallBack(ASObject response, ASObject request)
    {
        FamilyBattleCityIncomeInfoValue result = response["data"] as FamilyBattleCityIncomeInfoValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Unlike 21_1, which sends List_vo, this passes the whole income result under the same
            // "openCityWar" name.
            NotifyAnObserver("openCityWar", result);
        }
    }

    /// <summary>
    /// 领取收益
    /// </summary>
    public void RequestGetEarning(int id)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        mSocketManager.PushMessage(21, 12, data);
    }
    private void GetEarningCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_cityEarningGetSucceed"), null, 1.5f);
            // Clears the income red point for nowCityID in the cached array. Red_income must
            // already be filled by a 21_18 reply, or the loop throws on null.
            for (int i = 0; i < Red_income.Length; i++)
            {
                if (Red_income[i].City_id == nowCityID)
                {
                    Red_income[i].Red = 0;
                }
            }
        }
    }

    /// <summary>
    /// 请求奖励面板
    /// </summary>
    public void RequestOpenCityWarAward(int id)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        mSocketManager.PushMessage(21, 13, data);
    }
    private void OpenCityWarAwardCallBack(ASObject response, ASObject request)
    {
        FamilyBattleTeamAwardValue result = response["data"] as FamilyBattleTeamAwardValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openCityAward", result);
        }
    }

    /// <summary>
    /// 发奖励
    /// </summary>
    public void RequestGiveCityWarAward(int userid)
    {
        ASObject data = new ASObject();
        data["userid"] = userid;
        // The city comes from nowCityID, not from an argument, so the caller must have set it
        // beforehand.
        data["cityid"] = nowCityID;
        mSocketManager.PushMessage(21, 14, data);
    }
    private void GiveCityWarAwardCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The award panel for nowCityID is reloaded after a grant.
            RequestOpenCityWarAward(nowCityID);
        }
    }

    /// <summary>
    /// 建设城市
    /// </summary>
    public void RequestBuildCity(int id)
    {
        ASObject data = new ASObject();
        data["cityid"] = id;
        mSocketManager.PushMessage(21, 16, data);
    }
    private void BuildCityCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The city-war panel for nowCityID is reloaded after building.
            RequestOpenCityWar(nowCityID);
        }
    }

    /// <summary>
    /// 激励
    /// </summary>
    public void RequestInspireCity(int playerId, int cityid, int stype)
    {
        ASObject data = new ASObject();
        data["playerId"] = playerId;
        data["cityid"] = cityid;
        data["stype"] = stype;
        mSocketManager.PushMessage(21, 17, data);
    }
    private void InspireCityCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The reply's cold_time field acts as the outcome flag. A value of 1 shows the success
            // toast and forwards the result; any other value shows the failure toast only.
            if (result.cold_time == 1)
            {
                // The localized text contains a backslash followed by n; the replacement turns it
                // into a real line break before display.
                LabelAlert.Show(XmlModel.GetLanguage("family_cityWarAtkMessageSuc").Replace("\\n", "\n"), null, 1.5f);
                NotifyAnObserver("changeCityAtk", result);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("family_cityWarAtkMessageFai"), null, 1.5f);
            }
        }
    }

    public void RequestGetCityRedPoint()
    {
        mSocketManager.PushMessage(21, 18, null);
    }
    private void GetCityRedPointCallBack(ASObject response, ASObject request)
    {
        BattleCityRedPointValue result = response["data"] as BattleCityRedPointValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Both red-point arrays are replaced from the reply before observers are told.
            Red_joinBattle = result.List_vo.Red_joinBattle;
            Red_income = result.List_vo.Red_income;
            NotifyAnObserver("getCityRedPoint", result);
        }
    }
    #endregion

    #region 家族神殿
    /// <summary>
    /// Sends no payload; the reply fills mTempleValue.
    /// </summary>
    public void RequestOpenTemple()
    {
        mSocketManager.PushMessage(16, 1, null);
    }
    private void OpenTempleCallBack(ASObject response, ASObject request)
    {
        FamilyTempleValue result = response["data"] as FamilyTempleValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Cached because TempleGiveCallBack edits this object in place instead of reloading
            // the temple.
            mTempleValue = result;
            NotifyAnObserver("openTemple", result);
        }
    }

    public void RequestTempleGive(int type)
    {
        // Sends the donation type; the reply's numeric fields then update the cached temple.
        ASObject data = new ASObject() { { "type", type } };
        mSocketManager.PushMessage(16, 2, data);
    }
    private void TempleGiveCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_templeAward"), null, 1.5f);
            // Copies the reply's fields into the cached temple: exp, level, gold into BoxNum,
            // silver into FamilyBoxNum, and orders. Donated is set to 1, and the patched object is
            // republished as "openTemple".
            mTempleValue.Temple.Info.Exp = result.exp;
            mTempleValue.Temple.Info.Lv = result.level;
            mTempleValue.Temple.BoxNum = result.gold;
            mTempleValue.Temple.FamilyBoxNum = result.silver;
            mTempleValue.Temple.Donated = 1;
            mTempleValue.actionResult.orders = result.orders;
            NotifyAnObserver("openTemple", mTempleValue);
        }
    }

    public void RequestOpenTempleRank(int type)
    {
        // Sends the ranking type; the reply goes straight to observers.
        ASObject data = new ASObject() { { "type", type } };
        mSocketManager.PushMessage(16, 3, data);
    }
    private void OpenTempleRankCallBack(ASObject response, ASObject request)
    {
        FamilyRankingValue result = response["data"] as FamilyRankingValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openTempleRank", result);
        }
    }

    public void RequestOpenTempleWar()
    {
        mSocketManager.PushMessage(16, 4, null);
    }
    private void OpenTempleWarCallBack(ASObject response, ASObject request)
    {
        FamilyTempleCanWarFamilyListValue result = response["data"] as FamilyTempleCanWarFamilyListValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openTempleWar", result);
        }
    }

    public void RequestMakeWarToFamily(int family_id)
    {
        ASObject data = new ASObject() { { "family_id", family_id } };
        mSocketManager.PushMessage(16, 5, data);
    }
    private void MakeWarToFamilyCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // After declaring war, both the temple and the list of alliances that can be attacked
            // are reloaded.
            RequestOpenTemple();
            RequestOpenTempleWar();
        }
    }

    public void RequestOpenCircle()
    {
        mSocketManager.PushMessage(16, 6, null);
    }
    private void OpenCircleCallBack(ASObject response, ASObject request)
    {
        FamilyCircleValue result = response["data"] as FamilyCircleValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("openCircle", result);
        }
    }

    public void RequestMakeCircle()
    {
        mSocketManager.PushMessage(16, 7, null);
    }
    private void MakeCircleCallBack(ASObject response, ASObject request)
    {
        FamilyCircleValue result = response["data"] as FamilyCircleValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("circleCall", result);
        }
    }

    public void RequestOpenBanquet()
    {
        mSocketManager.PushMessage(16, 9, null);
    }
    private void OpenBanquetCallBack(ASObject response, ASObject request)
    {
        FamilyBanquetValue result = response["data"] as FamilyBanquetValue;
        if (ActionResult.Check(result.actionResult))
        {
            // All three banquet replies (open, give and get) store the result and use the same
            // "openBanquet" event.
            mFamilyBanquetValue = result;
            NotifyAnObserver("openBanquet", result);
        }
    }

    public void RequestGiveBanquet()
    {
        mSocketManager.PushMessage(16, 10, null);
    }
    private void GiveBanquetCallBack(ASObject response, ASObject request)
    {
        FamilyBanquetValue result = response["data"] as FamilyBanquetValue;
        if (ActionResult.Check(result.actionResult))
        {
            mFamilyBanquetValue = result;
            NotifyAnObserver("openBanquet", result);
        }
    }

    public void RequestGetBanquet()
    {
        mSocketManager.PushMessage(16, 11, null);
    }
    private void GetBanquetCallBack(ASObject response, ASObject request)
    {
        FamilyBanquetValue result = response["data"] as FamilyBanquetValue;
        if (ActionResult.Check(result.actionResult))
        {
            mFamilyBanquetValue = result;
            NotifyAnObserver("openBanquet", result);
        }
    }
    /// <summary>
    /// 请求联盟任务列表
    /// </summary>
    public void RequestOpenTask()
    {
        mSocketManager.PushMessage(16, 12, null);
    }
    private void OpenTaskCallBack(ASObject response, ASObject request)
    {
        FamilyTaskValue result = response["data"] as FamilyTaskValue;
        if (ActionResult.Check(result.actionResult))
        {
            taskValue = result;
            NotifyAnObserver("openTask", result);
        }
    }

    public void RequestRefreshTask()
    {
        ASObject data = new ASObject();
        // Joins the first three cached Task_array entries with underscores. For example, [5, 8, 2]
        // gives "5_8_2". It relies on a prior open or refresh reply with at least three entries.
        data["task_array_str"] = taskValue.Info.Task_array[0] + "_" + taskValue.Info.Task_array[1] + "_" + taskValue.Info.Task_array[2];
        mSocketManager.PushMessage(16, 13, data);
    }
    private void RefreshTaskCallBack(ASObject response, ASObject request)
    {
        FamilyTaskValue result = response["data"] as FamilyTaskValue;
        if (ActionResult.Check(result.actionResult))
        {
            taskValue = result;
            NotifyAnObserver("refreshTaskList", result);
        }
        else if (result.actionResult.result == 2)
        {
            // A failed check with result 2 is still taken as a refreshed list. It is stored, an
            // alert is shown and observers are notified as on success.
            taskValue = result;
            Alert.Show(XmlModel.GetLanguage("family_taskHasRefresh"), string.Empty, 1, null);
            NotifyAnObserver("refreshTaskList", result);
        }
    }

    public void RequestActivateTask(int id)
    {
        ASObject data = new ASObject();
        data["task_id"] = id;
        mSocketManager.PushMessage(16, 14, data);
    }
    private void ActivateTaskCallBack(ASObject response, ASObject request)
    {
        FamilyTaskValue result = response["data"] as FamilyTaskValue;
        if (ActionResult.Check(result.actionResult))
        {
            // taskValue is not replaced here; observers receive the reply directly.
            NotifyAnObserver("getTaskSucceed", result);
        }
    }

    public void RequestFinishTask()
    {
        mSocketManager.PushMessage(16, 15, null);
    }
    private void FinishTaskCallBack(ASObject response, ASObject request)
    {
        FamilyTaskValue result = response["data"] as FamilyTaskValue;
        if (ActionResult.Check(result.actionResult))
        {
            // The reply is announced as "openTask" but not stored, so RequestRefreshTask keeps
            // using the array from the last open or refresh reply.
            NotifyAnObserver("openTask", result);
        }
    }

    public void RequestOpenTempleBox()
    {
        mSocketManager.PushMessage(16, 16, null);
    }
    private void OpenTempleBoxCallBack(ASObject response, ASObject request)
    {
        TempleDailvRewardValue result = response["data"] as TempleDailvRewardValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("refreshTempleBox", result);
        }
    }

    public void RequestGetTempleBox()
    {
        mSocketManager.PushMessage(16, 17, null);
    }
    private void GetTempleBoxCallBack(ASObject response, ASObject request)
    {
        TempleDailvRewardValue result = response["data"] as TempleDailvRewardValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Observers get the updated box state before the award display event.
            NotifyAnObserver("refreshTempleBox", result);
            NotifyAnObserver("showTempleBoxAward");
        }
    }

    public void RequestGetTempleFamilyRank()
    {
        mSocketManager.PushMessage(16, 18, null);
    }
    private void GetTempleFamilyRankCallBack(ASObject response, ASObject request)
    {
        ResultTempleRankingValue result = response["data"] as ResultTempleRankingValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("showTempleFamilyRank", result);
        }
    }
    #endregion

    #region 协助战斗
    public void DoGetAssistOther()
    {
        // Uses the PushMessage overload without a payload.
        mSocketManager.PushMessage(12, 33);
    }

    public void GetFamilyAssistOtherCallBack(ASObject response, ASObject request)
    {
        FamilyAssistOtherValue mValue = response["data"] as FamilyAssistOtherValue;

        if (ActionResult.Check(mValue.actionResult))
        {
            // The counter is rebuilt from zero on each success. For example, isu values [0, 1, 0]
            // give 2.
            mFamilyHelpNum = 0;

            if (mValue != null && mValue.listvo != null)
            {
                for (int i = 0; i < mValue.listvo.Length; i++)
                {
                    if (mValue.listvo[i].isu == 0)
                    {
                        mFamilyHelpNum++;
                    }
                }
            }

            NotifyAnObserver("GET_FAMILY_ASSIST_OTHER_SUCCEED", mValue);
        }


    }

    public void DoSendFamilyAssist(int btype, int stype, int tid)
    {
        ASObject data = new ASObject();
        data["btype"] = btype;
        data["stype"] = stype;
        data["tid"] = tid;

        mSocketManager.PushMessage(12, 34, data);
    }

    private void GetSendFamilyAssistCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;

        if (ActionResult.Check(result))
        {
            // The tid is read back from the request so observers know which target the help
            // request was for.
            int tid = (int)request["tid"];

            NotifyAnObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", tid);

            TextAlert.Show(XmlModel.GetLanguage("family_qingqiubangzhuchenggong"), UnityEngine.Color.green, 45);

        }
    }

    public void DoFamilyHelpAssist(int id, int batch)
    {
        ASObject data = new ASObject();
        data["id"] = id;
        data["batch"] = batch;

        mSocketManager.PushMessage(12, 35, data);
    }

    private void GetFamilyHelpAssistCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;

        if (ActionResult.Check(result))
        {
            int tid = (int)request["id"];
            int batch = (int)request["batch"];

            // A batch help (batch 1) sets the counter to 0. A single help lowers it by one, for
            // example 2 becomes 1.
            if (batch == 1)
            {
                LabelAlert.Show(XmlModel.GetLanguage("family_quanmianbangzhuchenggong"), null, 1.5f);
                mFamilyHelpNum = 0;
            }
            else
            {
                mFamilyHelpNum--;
                LabelAlert.Show(XmlModel.GetLanguage("family_bangzhuchenggong"), null, 1.5f);
            }

            NotifyAnObserver("GET_FAMILY_HELP_ASSIST_SUCCEED", tid);
        }

    }
    #endregion

    #region 家族公告

    public void DoGetFamilyOpenMessage(int fid)
    {
        ASObject data = new ASObject();
        data["fid"] = fid;

        mSocketManager.PushMessage(12, 36, data);
    }

    private void GetFamilyOpenMessageCallBack(ASObject response, ASObject request)
    {
        PresultOpenFamilyMessageValue result = response["data"] as PresultOpenFamilyMessageValue;
        // Failures are handled here rather than inside Check. Message "12_1" gets its own label
        // text; other messages go through ShowMsg.
        if (ActionResult.Check(result.actionResult, false, false))
        {
            NotifyAnObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", result.listvo);
        }
        else
        {
            if (result.actionResult.msg == "12_1")
            {
                LabelAlert.Show(XmlModel.GetLanguage("family_lianmengyijiesan"), null, 1.5f);
            }
            else
            {
                ActionResult.ShowMsg(result.actionResult.msg);
            }
        }

    }

    public void DoUpdateFamilyOpenMessage(string out_desc)
    {
        ASObject data = new ASObject();
        data["out_desc"] = out_desc;

        mSocketManager.PushMessage(12, 37, data);
    }

    private void GetUpdateFamilyOpenMessageCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The accepted text is taken from the request, since the reply carries only an
            // ActionResult.
            string out_desc = (string)request["out_desc"];
            NotifyAnObserver("GET_UPDATE_FAMILY_OPEN_MESSAGE_SUCCEED", out_desc);
        }
    }

    #endregion

    #region 家族留言

    /// <summary>
    /// 获取家族留言
    /// </summary>
    /// <param name="fid">Fid.家族id</param>
    /// <param name="page_id">Page identifier.页码</param>
    public void DoGetFamilyBoard(int fid, int page_id = 1, int own = 0, int check = 1)
    {
        // own and check default to 0 and 1. All four values go out unchanged.
        ASObject data = new ASObject();
        data["fid"] = fid;
        data["page_id"] = page_id;
        data["own"] = own;
        data["check"] = check;
        mSocketManager.PushMessage(12, 38, data);
    }

    private void GetOpenFamilyBoardCallBack(ASObject response, ASObject request)
    {
        PresultOpenFamilyBoardValue result = response["data"] as PresultOpenFamilyBoardValue;
        if (ActionResult.Check(result.actionResult))
        {
            // A reply for the current page raises the first-page event; any other page raises the
            // next-page event. The cursor then moves only if listvo is non-null. Example: cursor
            // 1, page 2 with entries gives next-page and cursor 2; page 3 with null listvo gives
            // next-page and the cursor stays at 2.
            int mPageNumber = (int)request["page_id"];
            if (mNowMessagePage == mPageNumber)
            {
                NotifyAnObserver("GET_OPEN_FAMILY_BOARD_SUCCEED", result);
            }
            else
            {
                NotifyAnObserver("GET_OPEN_NEXT_PAGE_FAMILY_BOARD_SUCCEED", result);
            }
            if (result.listvo != null)
            {
                mNowMessagePage = mPageNumber;
            }
        }

    }

    /// <summary>
    /// 填写家族留言
    /// </summary>
    /// <param name="fid">Fid.家族ID</param>
    /// <param name="msg">Message.留言内容</param>
    /// <param name="lang_type">Lang type.语言标识 1.中文繁体 2.中文简体 3.英语 4.日语 5.韩语 6.俄语 7.德语 8.法语</param>
    public void DoWriteFamilyBoard(int fid, string msg, int lang_type = 1)
    {
        // lang_type defaults to 1. The message text is read back from the request on success.
        ASObject data = new ASObject();
        data["fid"] = fid;
        data["msg"] = msg;
        data["lang_type"] = lang_type;

        mSocketManager.PushMessage(12, 39, data);
    }

    private void GetWriteFamilyBoardCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The posted text comes from the request, letting observers show it without reloading
            // the board.
            string word = (string)request["msg"];
            NotifyAnObserver("GET_WARIT_FAMILY_BOARD_SUCCEED", word);
        }
    }

    #endregion

    #region 家族宝箱
    /// <summary>
    /// 请求自己获取的宝箱数据
    /// </summary>
    public void DoGetFamilyBoxList()
    {
        // An empty ASObject is sent rather than null.
        ASObject data = new ASObject();
        mSocketManager.PushMessage(12, 42, data);
    }

    private void GetFamilyBoxListCallBack(ASObject response, ASObject request)
    {
        PresultFamilyBoxListValue result = response["data"] as PresultFamilyBoxListValue;

        if (ActionResult.Check(result.actionResult))
        {
            mFamilyBoxListValue = result;
            NotifyAnObserver("GET_FAMILY_BOX_LIST_SUCCEED", result);
        }
    }

    /// <summary>
    /// 获取宝箱奖励
    /// </summary>
    /// <param name="tid">Tid.家族宝箱ID</param>
    public void DoGetFamilyBoxReward(int tid)
    {
        ASObject data = new ASObject();
        data["id"] = tid;
        mSocketManager.PushMessage(12, 43, data);
    }

    private void GetFamilyBoxRewardCallBack(ASObject response, ASObject request)
    {
        PresultFamilyBoxListValue result = response["data"] as PresultFamilyBoxListValue;
        // The id is read from the request before the check, so it is available for the success
        // event.
        int mTid = (int)request["id"];
        if (ActionResult.Check(result.actionResult))
        {
            mFamilyBoxListValue = result;
            NotifyAnObserver("GET_FAMILY_BOX_REWARD_SUCCEED", mTid);
        }
        else
        {
            // Only a failure clears the in-progress flag here. On success the flag stays as the
            // caller left it.
            IsGettingReward = false;
        }
    }

    /// <summary>
    /// 删除家族宝箱
    /// </summary>
    /// <param name="tid">Tid.家族宝箱tid</param>
    /// <param name="batch">Batch.是否全部删除(0：否，1：全部)</param>
    public void DoDeleteFamilyBox(int tid, int batch = 0)
    {
        ASObject data = new ASObject();
        data["id"] = tid;
        // batch defaults to 0. The id is read back from the request for the success event.
        data["batch"] = batch;
        mSocketManager.PushMessage(12, 44, data);
    }

    private void GetDeleteFamilyBoxCallBack(ASObject response, ASObject request)
    {
        PresultFamilyBoxListValue result = response["data"] as PresultFamilyBoxListValue;
        int mTid = (int)request["id"];
        if (ActionResult.Check(result.actionResult))
        {
            mFamilyBoxListValue = result;
            NotifyAnObserver("GET_DELETE_FAMILY_BOX_SUCCEED", mTid);
        }
    }
    #endregion

    #region 家族简称
    /// <summary>
    /// 修改家族简称名
    /// </summary>
    /// <param name="name">Name.家族简称</param>
    /// <param name="lang_type">Lang type.语言标识 1.中文繁体 2.中文简体 3.英语 4.日语 5.韩语 6.俄语 7.德语 8.法语</param>
    public void DoChangeFamilyShortName(string name, int lang_type)
    {
        ASObject data = new ASObject();
        data["name"] = name;
        data["lang_type"] = lang_type;
        mSocketManager.PushMessage(12, 40, data);
    }

    public void GetChangeFamilyShortNameCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The name and language are taken from the request and written into the cache.
            // "getSelfFamily" is then raised directly, without RefreshSelfFamily, so the user
            // record is not re-copied.
            string mShortName = request["name"].ToString();
            int mLangType = (int)request["lang_type"];
            selfFamilyValue.familyVO.pname = mShortName;
            selfFamilyValue.familyVO.lang_type = mLangType;
            NotifyAnObserver("getSelfFamily", selfFamilyValue);
        }
    }
    #endregion

    #region 家族称号

    /// <summary>
    /// 获取家族成员战斗力排序.
    /// </summary>
    /// <param name="fid">Fid.家族id</param>
    /// <param name="own">Own.是否查看自己(0:不查看(默认) ;1:查看自己)</param>
    public void DoGetFamilyPowerOrder(int fid, int own = 0)
    {
        // own defaults to 0; the ranking reply goes straight to observers.
        ASObject data = new ASObject();
        data["fid"] = fid;
        data["own"] = own;
        mSocketManager.PushMessage(12, 41, data);
    }

    private void GetFamilyPowerOrderCallBack(ASObject response, ASObject request)
    {
        PresultFamilyPowerListValue result = response["data"] as PresultFamilyPowerListValue;

        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("GET_FAMILY_POWER_ORDER_SUCCEED", result);
        }
    }
    #endregion

    #region 家族Boss

    /// <summary>
    /// 请求家族BOSS界面信息
    /// </summary>
    public void DoGetFamilyBossInfo()
    {
        // Sends no payload; the reply is forwarded to observers without being cached.
        mSocketManager.PushMessage(12, 45, null);
    }

    private void GetFamilyBossInfoCallBack(ASObject response, ASObject request)
    {
        PresultFamilyBossValue result = response["data"] as PresultFamilyBossValue;

        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("GET_FAMILY_BOSS_INFO_SUCCEED", result);
        }
    }

    #endregion
}
