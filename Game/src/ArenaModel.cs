/// <summary>
/// Client side of the arena protocol. The constructor registers, for each arena sub-ID and one
/// INFORMATION sub-ID, the reply type and a callback with the socket manager. Public methods push
/// requests with the user id or other parameters. Each private callback casts the reply's "data"
/// and runs ActionResult.Check, and on success it updates cached fields and posts a named
/// notification that views such as ArenaController observe. The cached challenge count mCount is
/// kept in step locally between server replies: it drops on a fight and rises on a purchase.
/// </summary>
public class ArenaModel : Model
{
    //================== messageID.Type.ID ==================
    public const string OPEN_ARENA_VIEW = "Open_arena_view";   //打开竞技场界面
    public const string BUY_DEKARON_SUCCESS = "Buy_dekaron_success";
    public const string UPDATE_DEKARON_TIME = "Update_dekaron_time";
    public const string FIGHT_COUNT = "fight_count";
    public const string OPEN_RANKING_VIEW = "Open_ranking_view";
    public const string OPEN_WEEK_REWARD_VIEW = "Open_week_reward_view";
    public const string UPDATE_WEEK_REWARD_ITEM = "Update_week_reward_item";
    public const string OPEN_ARENA_POINT_VIEW = "open_arean_point_view";   //打开竞技场积分界面
    public const string RECEIVE_ARENA_POINT = "receive_arena_point";   //领取竞技场积分
    public const string OPEN_ARENA_SHOP_VIEW = "open_arean_shop_view";   //打开竞技场積分商店界面
    public const string ARENA_BUY_EQUIP_SUCCESS = "buy_arean_shop_equip_success";
    public const string GET_PLAYER_INFO_SUCCEED = "GET_PLAYER_INFO_SUCCEED";
    public const string PlAYER_DETAIL_SUCCEED = "GET_PLAYER_DETAIL_SUCCEED";

    //================== 变量数据 ==================
    public SocketManager mSocketManager;

    /// <summary>
    /// Rank and win count cached from the last successful view reply.
    /// </summary>
    public int mMyRanking = 0;
    public int mSuccessCount = 0;
    /// <summary>
    /// Starts at -1 until the first view or opponent-refresh reply sets it from refeash_count. It
    /// drops by one per fight, never below 0, and rises by one per purchase.
    /// </summary>
    private int mCount = -1;
    /// <summary>
    /// Point balance from the last shop reply. ArenaController reads it when OPEN_ARENA_SHOP_VIEW
    /// fires.
    /// </summary>
    public int mAreanShopPointNum;
    /// <summary>
    /// Cost of the most recent shop purchase request. It is sent back as the payload of
    /// ARENA_BUY_EQUIP_SUCCESS, since the reply itself carries only an ActionResult.
    /// </summary>
    private int PiontCost;
    private XmlFighterShop itemValue;

    public int count
    {
        get { return mCount; }
    }

    /// <summary>
    /// When a caller sets this, the next successful view reply also posts FIGHT_COUNT once and then
    /// clears the flag.
    /// </summary>
    public bool isOpenFrist = false;

    //================== 操作 ==================
    public ArenaModel()
    {
    	// Each request ID needs both its reply type, so the socket layer knows what to decode, and
    	// its callback. A PushMessage on an ID whose callback is not registered here gets no
    	// handler in this model.
    	mSocketManager = SocketManager.GetInstance();
        //===== 请求竞技场 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_VIEW,
                                                                            typeof(EnterAthleticsValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_VIEW,
                                                    new SocketCallback(GetArenaViewInfo), true);
        //===== 刷新对手 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.ARENA_UPDATE_OPPONENT,
                                                                            typeof(EnterAthleticsValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.ARENA_UPDATE_OPPONENT,
                                                    new SocketCallback(GetUpdateOpponent), true);
        //===== 打开排行榜界面 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.OPEN_RANKINGLIST_VIEW,
                                                                            typeof(EnterAthleticsValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.OPEN_RANKINGLIST_VIEW,
                                                    new SocketCallback(GetPlayerRanking), true);
        //===== 竞技战斗 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.ARENA_FIGHT,
                                                                            typeof(ResultAthleticsFightValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.ARENA_FIGHT,
                                                    new SocketCallback(GetRankingFight), true);
        //===== 打开每周奖励界面 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.OPEN_WEEKREWARDLIST_VIEW,
                                                                            typeof(AthleticsRewardListValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.OPEN_WEEKREWARDLIST_VIEW,
                                                    new SocketCallback(GetRewardList), true);
        //===== 领取每周奖励 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.RECEIVE_WEEK_REWARD,
                                                                            typeof(ActionResult));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.RECEIVE_WEEK_REWARD,
                                                    new SocketCallback(GetReceiveReward), true);
        //===== 购买多嘉龙次数 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.BUY_DEKARON,
                                                                            typeof(ActionResult));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.BUY_DEKARON,
                                                    new SocketCallback(GetBuyDekaron), true);
        //===== 打开竞技場积分界面 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_INTERGAL,
                                                                typeof(AthleticsDailyRewardValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_INTERGAL,
                                                    new SocketCallback(GetArenaPoint), true);
        //===== 领取奖励 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.ARENA_POINT_TAKEN,
                                                                typeof(AthleticsDailyRewardValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.ARENA_POINT_TAKEN,
                                                    new SocketCallback(GetReceiveArenaPoint), true);
        //===== 打开竞技場積分商店界面 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_SHOP,
                                                    typeof(AthleticsShopValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_SHOP,
                                                    new SocketCallback(GetArenaShop), true);
        //===== 购买竞技場积分商店物品 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.ARENA_SHOP_BUY_EQUIP,
                                                    typeof(ActionResult));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.ARENA_SHOP_BUY_EQUIP,
                                                    new SocketCallback(GetBuyArenaShopEquip), true);
        //===== 獲取玩家阵形 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.ARENA, (int)ArenaType.OPEN_PLAYER_INFO,
                                                    typeof(PlayerShowAthleticsValue));
        mSocketManager.RegisterCallback((int)ProtocolType.ARENA, (int)ArenaType.OPEN_PLAYER_INFO,
                                                    new SocketCallback(GetPlayerInfoCallback), true);

        //===== 玩家信息查看 =====
        mSocketManager.RegisterProtocol((int)ProtocolType.INFORMATION, 0x0A, typeof(ResultUserDetailValue));
        mSocketManager.RegisterCallback((int)ProtocolType.INFORMATION, 0x0A, new SocketCallback(GetPlayerDetailCallback), true);
    }

    //===== 请求竞技场 =====
    public void OpenArenaView()
    {
        ASObject data = new ASObject();
        data["user_id"] = GlobalModel.GetUser().id;

        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_VIEW, data);
    }

    private void GetArenaViewInfo(ASObject response, ASObject request)
    {
        EnterAthleticsValue mValue = response["data"] as EnterAthleticsValue;
        // Every callback dereferences the cast result directly, so the reply's "data" must be of
        // the registered type.
        if (ActionResult.Check(mValue.actionResult, false, true))
        {
            mMyRanking = mValue.athleticsData.order_num;
            mSuccessCount = mValue.athleticsData.success_count;
            mCount = mValue.athleticsData.refeash_count;
            NotifyAnObserver(OPEN_ARENA_VIEW, mValue);
            // Separately sends the player's fight cooldown, for observers that only care about the
            // timer.
            NotifyAnObserver(ArenaModel.UPDATE_DEKARON_TIME, mValue.athleticsData.fight_cd);
            if (isOpenFrist)
            {
                isOpenFrist = false;
                NotifyAnObserver(ArenaModel.FIGHT_COUNT, mValue.athleticsData.refeash_count);                
            }
        }
    }

    //===== 刷新对手 =====
    public void UpdateOpponent()
    {
        ASObject data = new ASObject();
        data["user_id"] = GlobalModel.GetUser().id;

        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.ARENA_UPDATE_OPPONENT, data);
    }

    private void GetUpdateOpponent(ASObject response, ASObject request)
    {
        EnterAthleticsValue mValue = response["data"] as EnterAthleticsValue;
        if (ActionResult.Check(mValue.actionResult, false, true))
        {
            // Refreshing opponents reuses OPEN_ARENA_VIEW, so the arena window redraws through the
            // same UpdateData path. Rank and win count are not updated here.
            mCount = mValue.athleticsData.refeash_count;
            NotifyAnObserver(OPEN_ARENA_VIEW, mValue);
        }
    }

    //===== 打开排行榜界面 =====
    public void OpenPlayerRanking()
    {
        ASObject data = new ASObject();
        data["user_id"] = GlobalModel.GetUser().id;

        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.OPEN_RANKINGLIST_VIEW, data);
    }

    private void GetPlayerRanking(ASObject response, ASObject request)
    {
        EnterAthleticsValue mValue = response["data"] as EnterAthleticsValue;
        if (ActionResult.Check(mValue.actionResult, false, true))
        {
            NotifyAnObserver(ArenaModel.OPEN_RANKING_VIEW, mValue);
        }
    }

    //===== 竞技战斗 =====
    public void RankingFight(int OpponentRanking, int OpponentId)
    {
        ASObject data = new ASObject();
        data["user_id"] = GlobalModel.GetUser().id;
        data["order_num"] = OpponentRanking;
        data["opponentid"] = OpponentId;

        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.ARENA_FIGHT, data);
    }

    private void GetRankingFight(ASObject response, ASObject request)
    {
        ResultAthleticsFightValue mValue = response["data"] as ResultAthleticsFightValue;
        // On success the battle report opens and the battle type is tagged "battlearena". The
        // local count is then reduced and clamped at 0.
        if (ActionResult.Check(mValue.actionResult, false, true))
        {
            BattleController.ShowReport(mValue.athleticsFight.battle_key, true);
            ModelManager.GetModel<BattleModel>().battleType = "battlearena";
            mCount--;
            if (mCount < 0)
            {
                mCount = 0;
            }
        }
        else if (mValue.actionResult.msg.Equals("24_8"))
        {
            // The "24_8" failure code triggers an automatic opponent refresh, so the list is
            // replaced before another challenge.
            UpdateOpponent();
        }
    }

    //===== 打开每周奖励界面 =====
    public void RewardList()
    {
        ASObject data = new ASObject();
        data["user_id"] = GlobalModel.GetUser().id;

        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.OPEN_WEEKREWARDLIST_VIEW, data);
    }

    private void GetRewardList(ASObject response, ASObject request)
    {
        AthleticsRewardListValue mValue = response["data"] as AthleticsRewardListValue;
        if (ActionResult.Check(mValue.actionResult, false, true))
        {
            NotifyAnObserver(OPEN_WEEK_REWARD_VIEW, mValue);
        }
    }

    //===== 领取每周奖励 =====
    public void ReceiveReward(int RewardId)
    {
        ASObject data = new ASObject();
        data["user_id"] = GlobalModel.GetUser().id;
        data["id"] = RewardId;

        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.RECEIVE_WEEK_REWARD, data);
    }

    private void GetReceiveReward(ASObject response, ASObject request)
    {
        ActionResult mValue = response["data"] as ActionResult;
        if (ActionResult.Check(mValue, false, true))
        {
            NotifyAnObserver(ArenaModel.UPDATE_WEEK_REWARD_ITEM, null);
        }
    }

    //===== 购买多嘉龙次数 =====
    public void BuyDekaron()
    {
        ASObject data = new ASObject();
        data["user_id"] = GlobalModel.GetUser().id;

        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.BUY_DEKARON, data);
    }

    private void GetBuyDekaron(ASObject response, ASObject request)
    {
        ActionResult mValue = response["data"] as ActionResult;
        if (ActionResult.Check(mValue, false, true))
        {
            NotifyAnObserver(BUY_DEKARON_SUCCESS, null);
            LabelAlert.Show(XmlModel.GetLanguage("arena_buy_dekaron"), null, 1.5f, 888);
            // The count is raised only after the server confirms, and only then is the success
            // notice posted.
            mCount += 1;
        }
    }

    //===== 打开竞技场积分界面 =====
    public void OpenArenaPoint()
    {
        // The points and shop requests carry no payload, unlike the user-id requests above.
        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_INTERGAL, null);
    }

    private void GetArenaPoint(ASObject response, ASObject request)
    {
        AthleticsDailyRewardValue mValue = response["data"] as AthleticsDailyRewardValue;
        if (ActionResult.Check(mValue.actionResult, false, true))
        {
            NotifyAnObserver(OPEN_ARENA_POINT_VIEW, mValue);
        }
    }

    //===== 领取奖励 =====
    public void ReceiveArenaPoint()
    {
        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.ARENA_POINT_TAKEN, null);
    }

    private void GetReceiveArenaPoint(ASObject response, ASObject request)
    {
        AthleticsDailyRewardValue mValue = response["data"] as AthleticsDailyRewardValue;
        if (ActionResult.Check(mValue.actionResult, false, true))
        {
            NotifyAnObserver(RECEIVE_ARENA_POINT, mValue);
        }
    }

    //===== 打开竞技場积分商店界面 =====
    public void OpenArenaShop()
    {
        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.OPEN_ARENA_SHOP, null);
    }

    private void GetArenaShop(ASObject response, ASObject request)
    {
        AthleticsShopValue mValue = response["data"] as AthleticsShopValue;
        if (ActionResult.Check(mValue.actionResult, false, true))
        {
            // The balance is cached before notifying, so observers can read mAreanShopPointNum
            // instead of the payload.
            mAreanShopPointNum = mValue.points;
            NotifyAnObserver(OPEN_ARENA_SHOP_VIEW, mValue);
        }
    }

    //===== 购买竞技場积分商店物品 =====
    public void BuyArenaShopEquip(XmlFighterShop item, int num, int cost)
    {
        // Only item_id and num go to the server. The cost is kept locally for the success
        // notification.
        PiontCost = cost;
        ASObject data = new ASObject();
        data["itemid"] = item.item_id;
        data["num"] = num;
        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.ARENA_SHOP_BUY_EQUIP, data);
    }

    private void GetBuyArenaShopEquip(ASObject response, ASObject request)
    {
        ActionResult mValue = response["data"] as ActionResult;

        if (ActionResult.Check(mValue, false, true))
        {
            NotifyAnObserver(ARENA_BUY_EQUIP_SUCCESS, PiontCost);
        }
    }

    //---------------------------------------------------
    //-------------------打开阵形--------------------
    //---------------------------------------------------
    public void DoGetPlayerInfo(int userid)
    {
        // Requests another player's formation on the arena channel. The key is "suser_id", not
        // "user_id".
        ASObject _request = new ASObject();
        _request["suser_id"] = userid;
        mSocketManager.PushMessage((int)ProtocolType.ARENA, (int)ArenaType.OPEN_PLAYER_INFO, _request);
    }

    private void GetPlayerInfoCallback(ASObject response, ASObject request)
    {
        PlayerShowAthleticsValue _value = response["data"] as PlayerShowAthleticsValue;

        if (ActionResult.Check(_value.actionResult, false, true))
        {
            NotifyAnObserver(GET_PLAYER_INFO_SUCCEED, _value.defianter);
        }
    }

    public void DoGetPlayerDetail(int userid)
    {
        ASObject request = new ASObject();
        request["suser_id"] = userid;
        // Same request shape but on the INFORMATION protocol. The reply comes to
        // GetPlayerDetailCallback, registered on the same sub-ID in the constructor.
        mSocketManager.PushMessage((int)ProtocolType.INFORMATION, 0x0A, request);
    }

    private void GetPlayerDetailCallback(ASObject response, ASObject request)
    {
        ResultUserDetailValue resultValue = response["data"] as ResultUserDetailValue;
        if (ActionResult.Check(resultValue.actionResult, false, true))
        {
            NotifyAnObserver(ArenaModel.PlAYER_DETAIL_SUCCEED, resultValue.listvo);
        }
    }
}
