/*
 * Holds the state of the current battle and exchanges it with the server over socket protocol 77.
 * The constructor maps sub-ids 1, 2 and 5 to BattleFightValue and BattleFightCallback, 3 and 4 to
 * the team types, and 6 to the room types. Request methods first set the battle type and the show,
 * skip and city flags, then push a message. The callbacks read those flags, store the parsed data,
 * notify observers with "Result" or "Error", and open the Battle, TeamBattle or RoomBattle module
 * behind a CloudAlert transition. Playback then pulls rounds through GetNextCourse, and
 * CloseBattle ends the cycle with a "Close" notification.
 */
using System.Collections.Generic;

public class BattleModel : Model
{
    private ArmyInfoValue[] mOwnerArmy;
    private ArmyInfoValue[] mEnemyArmy;
    private BattleUserInfoValue mOwnerUser;
    private BattleUserInfoValue mEnemyUser;
    private BattleMapResultValue mBattleResult;
    private TeamBattleFightValue mTeamFight;
    private RoomBattleFightValue mRoomFight;
    private FightingCourseValue[] mCourses;
    private string mBattleType = BattleType.BATTLE_NONE;
    /// <summary>
    /// Extra per-battle value taken from the request parameters: the optional fifth place
    /// parameter, or the fourth farm parameter that BattleWinPopup prints as text.
    /// </summary>
    private object mTempData;

    public int TimeStep = 1;        // 步骤系数
    public int LastTimeStep = 3;    // 上次系数
    private bool mClosedShowCity = true;
    public bool isInBattle;         // 是否战斗中
    public int ActionIndex;         // 当前行动轮次 
    public int RoundCount;          // 战斗轮数
    public string ReportKey;        // 战报key
    public BattleResult Result;     // 战斗结果
    public int lastLevel;           // 战前玩家的等级
    public int lastExp;             // 战前玩家的经验
    public int lastMaxExp;          // 战前玩家的最大经验（升级经验）
    public int lastNpc;             // 战前出阵的NPC
    public string lastAddition;     // 战前加成附属
    public List<HeroValue> lastHeros;       // 战前玩家的英雄数据

    /// <summary>
    /// When false, a successful fight callback updates data and observers but does not open the
    /// Battle module.
    /// </summary>
    private bool mIsShow = true;

    public BattleModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterProtocol(77, 1, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(77, 2, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(77, 3, typeof(TeamBattleFightValue));
        mSocketManager.RegisterProtocol(77, 4, typeof(TeamBattleFightValue));
        mSocketManager.RegisterProtocol(77, 5, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(77, 6, typeof(RoomBattleFightValue));
        mSocketManager.RegisterCallback(77, 1, BattleFightCallback, true);
        mSocketManager.RegisterCallback(77, 2, BattleFightCallback, true);
        mSocketManager.RegisterCallback(77, 3, TeamBattleFightCallback, true);
        mSocketManager.RegisterCallback(77, 4, TeamBattleFightCallback, true);
        mSocketManager.RegisterCallback(77, 5, BattleFightCallback, true);
        mSocketManager.RegisterCallback(77, 6, RoomBattleFightCallback, true);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
    }

    public string battleType
    {
        get { return mBattleType; }
        set { mBattleType = value; }
    }

    public ArmyInfoValue[] ownerArmy
    {
        get { return mOwnerArmy; }
    }

    public ArmyInfoValue[] enemyArmy
    {
        get { return mEnemyArmy; }
    }

    public BattleUserInfoValue ownerUser
    {
        get { return mOwnerUser; }
    }

    public BattleUserInfoValue enemyUser
    {
        get { return mEnemyUser; }
    }

    public BattleMapResultValue battleResult
    {
        get { return mBattleResult; }
        set { mBattleResult = value; }
    }

    public TeamInfoValue TeamInfo
    {
        // mTeamFight stays null until a successful team callback, so this and TeamReportKey must
        // only be read after one.
        get { return mTeamFight.teamInfo; }
    }

    public string TeamReportKey
    {
        get { return mTeamFight.battle_key; }
    }

    public RoomInfoValue RoomInfo
    {
        // Same rule as the team getters: mRoomFight is set only by a successful room callback.
        get { return mRoomFight.roomInfo; }
    }

    public string RoomReportKey
    {
        get { return mRoomFight.battle_key; }
    }

    public object tempData
    {
        get { return mTempData; }
    }

    private bool mCanSkip;
    public bool canSkip
    {
        get { return mCanSkip; }
    }
    public bool closeShowCity
    {
        get { return mClosedShowCity; }
    }

    private GlobalModel mGlobalModel;
    private SocketManager mSocketManager;
    public bool isPause;

    /// <summary>
    /// 创建战斗。
    /// </summary>
    public void RequestBattleFight(string type, object[] param = null, bool canSkip = true, bool isShowBattle = true, bool closedShowCity = true)
    {
        ASObject param2 = new ASObject();
        mBattleType = type;
        param2["battle_type"] = mBattleType;
        // These are reset before the type check, so only map battles leave a non-zero NPC and an
        // addition string for the win popup.
        lastNpc = 0;
        lastAddition = string.Empty;
        // Only map, place and underground palace battles turn on the global delay. The error path
        // and CloseBattle turn it off again.
        mGlobalModel.needDelay = mBattleType == BattleType.BATTLE_MAP || mBattleType == BattleType.BATTLE_PLACE || mBattleType == BattleType.BATTLE_UNDERPALACE;
        // Expected param layouts: map uses [map, npc, army type, addition string]; place uses
        // [defence, area, force, revenge, optional extra]; farm uses [place, area, pos, extra];
        // underground palace uses [mausoleum, layer, npc]; newbie uses [player]. Other types send
        // only battle_type, so param may be null for them.
        if (mBattleType == BattleType.BATTLE_MAP)
        {
            param2["map_id"] = param[0];
            param2["npc_id"] = param[1];
            param2["type_army"] = param[2];

            // The player's level and exp are copied before the fight so BattleWinPopup can animate
            // from the old values to the new ones. param[1] must be a boxed int and param[3] a
            // string, or the casts throw.
            UserValue user = GlobalModel.GetUser();
            lastLevel = user.level;
            lastExp = user.exp;
            lastMaxExp = user.max_exp;
            lastNpc = (int)param[1];
            lastAddition = (string)param[3];
        }
        else if (mBattleType == BattleType.BATTLE_PLACE)
        {
            param2["defence_id"] = param[0];
            param2["area_id"] = param[1];
            param2["force"] = param[2];
            param2["revenge"] = param[3];
            if (param.Length > 4)
            {
                mTempData = param[4];
            }
        }
        else if (mBattleType == BattleType.BATTLE_FARM)
        {
            param2["place_id"] = param[0];
            param2["area_id"] = param[1];
            param2["pos"] = param[2];
            mTempData = param[3];
        }
        else if (mBattleType == BattleType.BATTLE_UNDERPALACE)
        {
            param2["mausoleum_id"] = param[0];
            param2["lay_id"] = param[1];
            param2["npc_id"] = param[2];
        }
        else if (mBattleType == BattleType.BATTLE_NEWER)
        {
            param2["playerId"] = param[0];
        }
        isInBattle = true;
        mCanSkip = canSkip;
        mIsShow = isShowBattle;
        mClosedShowCity = closedShowCity;
        // Every battle type goes out on sub-id 1, whatever the type.
        mSocketManager.PushMessage(77, 1, param2);
    }

    public void RequestBattleKey(string key, bool closedShowCity=true)
    {
        ASObject params2 = new ASObject();
        // The REPORT type hides the tips in BattleLosePopup. Report replays are always shown and
        // skippable.
        mBattleType = BattleType.BATTLE_REPORT;
        params2["battle_key"] = key;
        mIsShow = true;
        mCanSkip = true;
        mClosedShowCity = closedShowCity;
        mSocketManager.PushMessage(77, 2, params2);
    }

    public void RequestExpeBattleKey(string key, bool closedShowCity = true)
    {
        ASObject params2 = new ASObject();
        mBattleType = BattleType.BATTLE_EXPE_REPORT;
        params2["battle_key"] = key;
        mIsShow = true;
        mCanSkip = true;
        mClosedShowCity = closedShowCity;
        mSocketManager.PushMessage(77, 5, params2);
    }

    private void BattleFightCallback(ASObject response, ASObject request)
    {
        if (response != null)
        {
            BattleFightValue result = response["data"] as BattleFightValue;
            // Success needs both a passing action result and battle info. A null response shows an
            // alert. A failed check skips the alert but still takes the error path below.
            if (ActionResult.Check(result.actionResult) && result.battleInfo != null)
            {
                ParseBattleData(result);
                if (result.fight_result != null)
                {
                    // Heroes are updated only after parsing, so lastHeros holds pre-battle copies
                    // by the time observers receive "Result".
                    UpdateHeroData(result.fight_result.herolist);
                }
                NotifyAnObserver("Result");
                if (mIsShow)
                {
                    CloudAlert.Show(delegate()
                    {
                        ModuleManager.Show("Battle");
                    }, false, null, 0.4f);
                }
                return;
            }
        }
        else
        {
            Alert.Show("Data is empty!", XmlModel.GetLanguage("com_tips"));
        }
        // The error path undoes the in-battle state set by RequestBattleFight and forces the city
        // to show on close.
        mGlobalModel.needDelay = false;
        NotifyAnObserver("Error", BattleResult.Error);
        mClosedShowCity = true;
        isInBattle = false;
        lastNpc = 0;
    }

    public void RequestTeamBattleFight()
    {
    }

    public void RequestTeamBattleKey(string key)
    {
        ASObject params2 = new ASObject();
        params2["battle_key"] = key;
        mSocketManager.PushMessage(77, 4, params2);
    }

    private void TeamBattleFightCallback(ASObject response, ASObject request)
    {
        if (response != null)
        {
            TeamBattleFightValue result = response["data"] as TeamBattleFightValue;
            // On success the team data is stored for TeamInfo and TeamReportKey. Unlike the
            // single-fight callback, the error path always shows the alert, even when the response
            // exists.
            if (ActionResult.Check(result.actionResult))
            {
                mTeamFight = result;
                CloudAlert.Show(delegate()
                {
                    ModuleManager.Show("TeamBattle");
                }, false, null, 0.7f);
                return;
            }
        }
        NotifyAnObserver("Error", BattleResult.Error);
        Alert.Show("Data is empty!", XmlModel.GetLanguage("com_tips"));
    }

    public void RequestRoomBattleKey(string key)
    {
        ASObject params2 = new ASObject();
        params2["battle_key"] = key;
        mSocketManager.PushMessage(77, 6, params2);
    }

    private void RoomBattleFightCallback(ASObject response, ASObject request)
    {
        if (response != null)
        {
            RoomBattleFightValue result = response["data"] as RoomBattleFightValue;
            if (ActionResult.Check(result.actionResult))
            {
                mRoomFight = result;
                // A room win flag of 1 means Victory, and any other value means Lost.
                Result = mRoomFight.roomInfo.win == 1 ? BattleResult.Victory : BattleResult.Lost;
                CloudAlert.Show(delegate()
                {
                    ModuleManager.Show("RoomBattle");
                }, false, null, 0.7f);
                return;
            }
        }
        // The error path clears the previous result so popups do not read stale data.
        mBattleResult = null;
        NotifyAnObserver("Error", BattleResult.Error);
        Alert.Show("Data is empty!", XmlModel.GetLanguage("com_tips"));
    }

    private void ParseBattleData(BattleFightValue data)
    {
        // The attacker side is always treated as the player and the defender side as the enemy. A
        // btResult of 1 is Victory, and anything else is Lost.
        mOwnerUser = data.battleInfo.akObj;
        mEnemyUser = data.battleInfo.dfObj;
        mOwnerArmy = data.battleInfo.akArmy;
        mEnemyArmy = data.battleInfo.dfArmy;
        Result = data.battleInfo.btResult == 1 ? BattleResult.Victory : BattleResult.Lost;
        mCourses = data.battleInfo.result;
        RoundCount = data.battleInfo.rounds;
        ReportKey = data.battleInfo.battleKey;
        // Resetting ActionIndex makes GetNextCourse start from the first course of the new battle.
        ActionIndex = 0;
        mBattleResult = data.fight_result;
    }

    public FightingCourseValue GetNextCourse()
    {
        FightingCourseValue result = null;
        // Courses are returned in order, one per call, and null comes back once ActionIndex passes
        // the end. Null kill arrays are replaced in the stored course with empty ones, so callers
        // can loop over them without null checks.
        if (mCourses != null && mCourses.Length > ActionIndex)
        {
            result = mCourses[ActionIndex++];
            if (result != null && result.operKillerUpdate == null)
            {
                result.operKillerUpdate = new FightKillValue[0];
            }
            if (result != null && result.targetKillerUpdate == null)
            {
                result.targetKillerUpdate = new FightKillValue[0];
            }
        }
        return result;
    }

    public HeroValue GetOldHeroData(int heroId)
    {
        // Linear search of the pre-battle snapshot. It returns null when no snapshot exists or no
        // hero has that id.
        if (lastHeros == null)
        {
            return null;
        }
        foreach (HeroValue v in lastHeros)
        {
            if (v.hero_id == heroId)
            {
                return v;
            }
        }
        return null;
    }

    public void UpdateHeroData(MapHeroValue[] heros)
    {
        // A null list leaves the previous snapshot untouched.
        if (heros == null)
        {
            return;
        }
        if (lastHeros == null)
        {
            lastHeros = new List<HeroValue>();
        }
        else
        {
            lastHeros.Clear();
        }
        // For each hero the live model knows about, a clone is saved before the new level, exp and
        // skill values overwrite it, so the snapshot keeps the pre-battle state. Heroes missing
        // from the global model are skipped.
        foreach (MapHeroValue item in heros)
        {
            HeroValue hero = mGlobalModel.GetHeroByHeroid(item.hero_id);
            if (hero != null)
            {
                lastHeros.Add(hero.Clone());
                hero.level = item.cur_level;
                hero.exp = item.cur_exp;
                hero.skill_lv = item.skill_lv;
                hero.skill_exp = item.skill_exp;
                mGlobalModel.CheckHeroAdvanced();
            }
        }
    }

    /// <summary>
    /// 关闭战斗界面。
    /// </summary>
    public void CloseBattle()
    {
        mTempData = null;
        mGlobalModel.needDelay = false;
        // Observers get true only when the last parsed or room result was Victory.
        NotifyAnObserver("Close", Result == BattleResult.Victory);
    }
}
