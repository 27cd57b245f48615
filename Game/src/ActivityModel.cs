/*
 * Client-side gateway for in-game activity features. The constructor binds each Activity action
 * code, plus two Payment month-card codes, on the shared SocketManager to two things: a reply type
 * that the decoded data is built as, and a private handler. Public request methods build an
 * ASObject of parameters, or pass null, and push it. When the reply arrives, the matching handler
 * gets both the decoded response and the original request ASObject. The handler checks the
 * ActionResult and, on success, raises an observer event named by a string. A few replies are
 * cached in fields, and the red-point dictionary is kept apart from the network flow.
 */
using System.Collections.Generic;
using System.Linq;

public class ActivityModel : Model
{
    #region 基本参数

    //红点标识
    private const int RED_FLAG = 1;

    /// <summary>
    /// Paired counters compared by CheckStatus. Each call there increments the response count and
    /// raises "Complete" when the two match. For example, with mRequestCount at 3 and
    /// mResponseCount starting at 0, the third call fires the event.
    /// </summary>
    private int mRequestCount;
    private int mResponseCount;

    //随天数变化活动和存储红点数据
    private Dictionary<string, bool> mRedPointData;
    //开启活动时天数 默认第一天
    private int mOpenDay = 1;
    //1、节日福利活动；0、后台活动列表活动
    private int mOpenType;
    //是否需要跳转
    private bool mNeedJumpDay;
    /// <summary>
    /// Singleton fetched once in the constructor. Every registration and every push in this class
    /// goes through it.
    /// </summary>
    private SocketManager mSocketManager;
    /// <summary>
    /// Latest online-reward list accepted by either online-reward handler. The
    /// ActivityGetOnlineAwardListValue property reads and writes the same field, so a successful
    /// reply overwrites whatever a caller set there.
    /// </summary>
    private ActivityGetOnlineAwardListValue mActivityGetOnlineAwardListValue;
    /// <summary>
    /// Most recent login-list reply, stored by GetActivityOpenLoginListCallBack only after its
    /// ActionResult passes.
    /// </summary>
    private PresultMonthLoginValue mMonthLoginValue;
    /// <summary>
    /// Backing field for mResultAllActivityListValue. Assign through the property so hidden
    /// activities are removed before storing.
    /// </summary>
    private ResultAllActivityListValue resultAllActivityListValue;
    /// <summary>
    /// Id used to build the event names of the triad open and reward handlers. The two triad
    /// request methods set it just before each push. A handler names its event after whichever of
    /// those calls ran last, not after the active_id carried in its own request.
    /// </summary>
    private int ThreeActivityID = 0;
    #endregion


    /// <summary>
    /// Registration has to happen before any of these actions is pushed. Each (plugin, action) pair
    /// first gets the reply type that response["data"] is decoded into, and then its handler. The
    /// type named here must match what the handler casts to with as; otherwise the cast yields
    /// null.
    /// </summary>
    public ActivityModel()
    {
        mRedPointData = new Dictionary<string, bool>();

        mSocketManager = SocketManager.GetInstance();

        // The sign-in view shares ResultDaySevenListValue with the seven-day login actions
        // registered further down.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_DAY_VIEW, typeof(ResultDaySevenListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_DAY_AWARD, typeof(ActionResult));

        //活动领取表
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_ALL_VIEW, typeof(ResultPayAccListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_ALL_AWARD, typeof(ActionResult));
        // Cumulative spending reuses the cumulative-recharge reply type, so both view handlers
        // read listValue from a ResultPayAccListValue.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_OPENCOSTGOLD_VIEW, typeof(ResultPayAccListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_OPENCOSTGOLD_AWARD, typeof(ActionResult));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_WISHING_WELL_VIEW, typeof(ResultWishingWellListValue));
        // The wishing-well claim replies with the full list type rather than a bare ActionResult.
        // Its handler therefore has the refreshed data to pass on.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_WISHING_WELL_AWARD, typeof(ResultWishingWellListValue));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_TIGER_MACHINE_VIEW, typeof(ResultTigerMachineListValue));

        // A slot draw replies with ResultTigerMachineChooseValue, a different type from the slot
        // view reply.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.START_TIGER_MACHINE, typeof(ResultTigerMachineChooseValue));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_DAY_PAY_VIEW, typeof(ResultDayPayAccListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_DAY_PAY_AWARD, typeof(ActionResult));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_CONTINUE_PAY_VIEW, typeof(ResultContinuePayListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_CONTINUE_PAY_AWARD, typeof(ActionResult));

        // Daily first recharge also decodes into ResultPayAccListValue, as do cumulative recharge,
        // cumulative spending and the per-day recharge activity.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_DAY_FIRST_PAY_VIEW, typeof(ResultPayAccListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_DAY_FIRST_PAY_AWARD, typeof(ActionResult));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_GAME_FIRST_PAY_VIEW, typeof(ResultGameFirstPayValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_GAME_FIRST_PAY_AWARD, typeof(ActionResult));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_BUNDLED_ITEM_VIEW, typeof(ResultBundledItemListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_BUNDLED_ITEM_AWARD, typeof(ActionResult));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_LEVEL_INFO_VIEW, typeof(ResultLevelAwardListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_LEVEL_INFO_AWARD, typeof(ActionResult));



        //特殊兑换
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_SPECIAL_CHANGE, typeof(ResultSpecialChangeListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_SPECIAL_CHANGE, typeof(ActionResult));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_SPECIAL_CHANGE, typeof(ActionResult));
        // The all-activities list type is what the mResultAllActivityListValue setter filters.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_ALL, typeof(ResultAllActivityListValue));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_SEVEN, typeof(ResultDaySevenListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_SEVEN, typeof(ResultDaySevenListValue));

        // The order pair and the ranking request each decode into their own Presult type, and each
        // is handled separately below.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_EAT_CHICKEN, typeof(PresultGetOrderValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_EAT_CHICKEN, typeof(PresultActiveOrderValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.UP_RANKING, typeof(PresultActiveDescValue));
        // Both the open and the claim of the general-advancement activity decode into
        // ResultUpGeneralListValue. They are later bound to the same handler.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_UPGENERAL, typeof(ResultUpGeneralListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_UPGENERAL, typeof(ResultUpGeneralListValue));

        //活动领取表
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_ACCPERDAYPAY, typeof(ResultPayAccListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.GET_ACCPERDAYPAY, typeof(ActionResult));
        //满级专属将领【特殊】计数
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DOSEPCIALLIST, typeof(RresultSpecialListValue));

        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.INIT_ALL_VIEW, typeof(ResultPayAccListValue));

        // The month-card pair is registered under PluginType.Payment with PaymentType codes. Its
        // pushes must use that plugin too, or the replies would not reach these entries.
        mSocketManager.RegisterProtocol((int)PluginType.Payment, (int)PaymentType.DOMONTH_CARD, typeof(MonthCardListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Payment, (int)PaymentType.DOMONTH_CARD_AWARD, typeof(ActionResult));
        
        // Both online-reward actions decode into the same type, and their handlers write into the
        // same cached field.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DO_GET_ACTIVITY_ONLINE_REWARD, typeof(ActivityGetOnlineAwardListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DO_GET_OPEN_ACTIVITY_ONLINE_REWARD, typeof(ActivityGetOnlineAwardListValue));

        // The login-list view decodes into PresultMonthLoginValue, while the login claim replies
        // with a plain ActionResult.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_OPEN_LOGIN_LIST, typeof(PresultMonthLoginValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_GET_LOGIN_AWARD, typeof(ActionResult));


        // Four activity views with their own reply types. Only the triad claim replies with a bare
        // ActionResult.
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DO_NORMAL_ACTIVITY, typeof(PresultEliteListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_FILTER, typeof(PresultFiftyListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DO_TRIAD_ACTIVITY, typeof(PresultSpecialCollectionListValue));
        mSocketManager.RegisterProtocol((int)PluginType.Activity, (int)ActivityType.DO_TRIAD_GET_ACTIVITY, typeof(ActionResult));

        #region 回调
        // Handler bindings mirror the registrations above. Each handler gets the decoded reply
        // plus the ASObject that was pushed, which is how several handlers recover request
        // parameters such as day or type.
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_DAY_VIEW, new SocketCallback(GetViewInfoCallBack), true);

        //领取签到
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_DAY_AWARD, new SocketCallback(GetSignCallBack), true);
        //初始化累计充值活动视图回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_ALL_VIEW, new SocketCallback(GetAccActivityCallBack), true);
        //领取累计充值奖励回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_ALL_AWARD, new SocketCallback(GetAccRewardCallBack), true);
        //初始化累计消费
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_OPENCOSTGOLD_VIEW, new SocketCallback(GetAccconSumeListCallBack), true);
        //领取累计消费奖励回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_OPENCOSTGOLD_AWARD, new SocketCallback(GetHasAccconSumeListCallBack), true);
        //领取许愿池信息的回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_WISHING_WELL_VIEW, new SocketCallback(GetWishingWellInfoCallBack), true);
        //领取许愿池奖励回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_WISHING_WELL_AWARD, new SocketCallback(GetWishingWellRewardCallBack), true);
        //打开老虎机获取回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_TIGER_MACHINE_VIEW, new SocketCallback(GetTigerMachineCallBack), true);
        //请求抽取奖励的回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.START_TIGER_MACHINE, new SocketCallback(GetTigerMachineChooseCallBack), true);
        //每日充值
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_DAY_PAY_VIEW, new SocketCallback(GetDayPayCallBack), true);
        //领取每日充值奖励回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_DAY_PAY_AWARD, new SocketCallback(GetDayPayRewardCallBack), true);
        //连续充值
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_CONTINUE_PAY_VIEW, new SocketCallback(GetContinuePayCallBack), true);
        //领取连续充值奖励回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_CONTINUE_PAY_AWARD, new SocketCallback(GetContinuePayRewardCallBack), true);

        //打开每日首充
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_DAY_FIRST_PAY_VIEW, new SocketCallback(GetDayFirstInfoCallBack), true);
        //领取每日首充奖励
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_DAY_FIRST_PAY_AWARD, new SocketCallback(GetDayFirstRewardCallBack), true);

        //打开首充
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_GAME_FIRST_PAY_VIEW, new SocketCallback(GetGameFirstCallBack), true);
        //领取首充
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_GAME_FIRST_PAY_AWARD, new SocketCallback(GetGameFirstRewardCallBack), true);

        //打开组合商品
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_BUNDLED_ITEM_VIEW, new SocketCallback(GetBundledItemCallBack), true);
        //购买组合商品
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_BUNDLED_ITEM_AWARD, new SocketCallback(GetBundledItemRewardCallBack), true);

        //打开等级礼包
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_LEVEL_INFO_VIEW, new SocketCallback(GetLevelInfoCallBack), true);
        //领取等级礼包
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_LEVEL_INFO_AWARD, new SocketCallback(GetLevelAwardCallBack), true);

        //打开特殊兑换
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_SPECIAL_CHANGE, new SocketCallback(GetSpecialChangeInfoCallBack), true);
        //兑换
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_SPECIAL_CHANGE, new SocketCallback(GetSpecialChangeCallBack), true);

        //全部活动
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_ALL, new SocketCallback(GetAllActivityCallBack), true);

        // Open and claim of the seven-day login go to separate handlers, but both read the type
        // parameter back from the request to choose between two event families.
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_SEVEN, new SocketCallback(GetSevenActivityCallBack), true);
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_SEVEN, new SocketCallback(GetSevenActivityAwardCallBack), true);
        //请求获取活动
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_EAT_CHICKEN, new SocketCallback(GetEatChicken), true);
        //吃鸡活动信息
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_EAT_CHICKEN, new SocketCallback(GetEatChickenInfo), true);
        //排行榜信息
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.UP_RANKING, new SocketCallback(GetRanking), true);
        //将领进阶活动信息
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_UPGENERAL, new SocketCallback(GetUpGeneralInfo), true);
        // GET_UPGENERAL shares GetUpGeneralInfo with the open action, so a successful claim raises
        // the same "GetUpGeneral" event with the reply list.
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_UPGENERAL, new SocketCallback(GetUpGeneralInfo), true);

        //领取每日充值活动视图回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.INIT_ACCPERDAYPAY, new SocketCallback(OpenAccPerDayPayViewCallBack), true);
        //领取每日充值奖励回调
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.GET_ACCPERDAYPAY, new SocketCallback(GetAccPerDayPayRewardCallBack), true);
        //满级专属将领
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DOSEPCIALLIST, new SocketCallback(OpenSpecialActivityViewCallBack), true);

        // Month-card handlers are bound under the Payment plugin to match their registrations.
        mSocketManager.RegisterCallback((int)PluginType.Payment, (int)PaymentType.DOMONTH_CARD, new SocketCallback(GetMonthCardCallBack), true);
        mSocketManager.RegisterCallback((int)PluginType.Payment, (int)PaymentType.DOMONTH_CARD_AWARD, new SocketCallback(GetMonthCardAwardCallBack), true);
        
        // The two online-reward handlers differ only in their ActionResult check arguments and in
        // the event name they raise.
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DO_GET_ACTIVITY_ONLINE_REWARD, new SocketCallback(GetActivityOnlineAwardCallBack), true);
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DO_GET_OPEN_ACTIVITY_ONLINE_REWARD, new SocketCallback(GetOpenActivityOnlineAwardCallBack), true);

        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_OPEN_LOGIN_LIST, new SocketCallback(GetActivityOpenLoginListCallBack), true);
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_GET_LOGIN_AWARD, new SocketCallback(GetActivityGetLoginAwardCallBack), true);

        // The triad handlers read ThreeActivityID when they run, so both depend on the triad
        // request methods having set it first.
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DO_NORMAL_ACTIVITY, new SocketCallback(OpenNormalActivityViewCallBack), true);
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_FILTER, new SocketCallback(OpenSpecialFirstViewCallBack), true);
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DO_TRIAD_ACTIVITY, new SocketCallback(OpenThreeFuckingViewCallBack), true);
        mSocketManager.RegisterCallback((int)PluginType.Activity, (int)ActivityType.DO_TRIAD_GET_ACTIVITY, new SocketCallback(GetThreeFuckingRewardCallBack), true);
        #endregion
    }

    /// <summary>
    /// 设置随天数变化读取的红点
    /// </summary>
    /// <param name="key"></param>
    /// <param name="flag"></param>
    public void SetRedPointData(string key, bool flag)
    {
        // Upsert, so the last call for a key wins. This is the only way to change a value once
        // GetRedPointData has seeded it.
        if (!mRedPointData.ContainsKey(key))
        {
            mRedPointData.Add(key, flag);
        }
        else
        {
            mRedPointData[key] = flag;
        }
    }

    /// <summary>
    /// 获取随天数变化读取的红点
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool GetRedPointData(string key, int flag)
    {
        // A missing key is seeded from flag and stored, so only the first lookup's flag matters.
        // For example, GetRedPointData("k", 1) stores true, and a later GetRedPointData("k", 0)
        // still returns true until SetRedPointData changes it.
        if (!mRedPointData.ContainsKey(key))
        {
            mRedPointData.Add(key, RED_FLAG == flag);
        }
        return mRedPointData[key];
    }

    #region 签到
    /// <summary>
    /// No parameters are sent; the reply comes back through GetViewInfoCallBack.
    /// </summary>
    public void ResquetOpenSignView()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_DAY_VIEW, null);
    }

    /// <summary>
    /// Unwraps the ResultDaySevenListValue from response["data"]. If its ActionResult passes, the
    /// whole object goes to "DaySignCallback" observers; a failed check raises nothing.
    /// </summary>
    private void GetViewInfoCallBack(ASObject response, ASObject request)
    {
        ResultDaySevenListValue result = response["data"] as ResultDaySevenListValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("DaySignCallback", result);
        }

    }

    /// <summary>
    /// The day is sent under "day". GetSignCallBack never reads it back, so "GetDaySignAward"
    /// observers get no payload and must track the day themselves.
    /// </summary>
    public void ResquetGetSignInfo(int day)
    {
        ASObject obj = new ASObject();
        obj["day"] = day;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_DAY_AWARD, obj);

    }

    /// <summary>
    /// Claim replies are registered as ActionResult, so this check runs on the response object
    /// itself rather than on a data field.
    /// </summary>
    private void GetSignCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("GetDaySignAward", null);
        }
    }
    #endregion

    #region 活动   --  累计充值
    ///<summary>
    /// 请求打开累计充值活动
    ///  </summary> 
    public void OpenAccPayRewardView()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_ALL_VIEW, null);
    }

    /// <summary>
    /// Observers get only listValue, not the wrapper with its ActionResult.
    /// </summary>
    private void GetAccActivityCallBack(ASObject response, ASObject request)
    {
        ResultPayAccListValue result = response["data"] as ResultPayAccListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("CumulativePayCallBack", result.listValue);
        }
    }

    ///<summary>
    ///领取当前累计充值奖励
    ///  </summary> 
    public void RequestAccPayReward(int gold)
    {
        // The tier to claim is identified by its gold amount, sent under "gold".
        ASObject da = new ASObject();
        da["gold"] = gold;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_ALL_AWARD, da);
    }

    /// <summary>
    /// No payload is passed; observers have to request the view again to see updated tiers.
    /// </summary>
    private void GetAccRewardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("GetCumulativePayAwardCallBack", null);
        }
    }
    #endregion

    #region 活动   --  累计消费

    ///<summary>
    /// 请求初始化累计消费数据
    ///  </summary> 
    public void RequestOpenPayAccView()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_OPENCOSTGOLD_VIEW, null);
    }

    /// <summary>
    /// Raises "GetCumulativeCostAwardCallBack" with the list. This is a different event from the
    /// "GetCumulativeCostAward" raised after a claim, so listeners must subscribe to the right one.
    /// </summary>
    private void GetAccconSumeListCallBack(ASObject response, ASObject request)
    {
        ResultPayAccListValue result = response["data"] as ResultPayAccListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("GetCumulativeCostAwardCallBack", result.listValue);
        }
    }

    ///<summary>
    /// 领取当前累计消费奖励
    ///  </summary> 
    public void RequstGetHasAcc(int gold)
    {
        // Like the recharge claim, the spending tier is picked by its gold amount under "gold".
        ASObject obj = new ASObject();
        obj["gold"] = gold;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_OPENCOSTGOLD_AWARD, obj);
    }

    private void GetHasAccconSumeListCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("GetCumulativeCostAward", null);
        }
    }
    #endregion

    #region 活动   --  许愿池

    ///<summary>
    /// 打开许愿池
    ///  </summary> 
    public void RequestOpenWIshingWell()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_WISHING_WELL_VIEW, null);
    }

    /// <summary>
    /// Observers of "OpenWishingWell" get only listValue.
    /// </summary>
    private void GetWishingWellInfoCallBack(ASObject response, ASObject request)
    {
        ResultWishingWellListValue result = response["data"] as ResultWishingWellListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("OpenWishingWell", result.listValue);
        }
    }

    ///<summary>
    /// 钱箱取奖励            
    ///  </summary> 
    public void RequstGetWishingAward()
    {
        // The claim carries no parameters.
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_WISHING_WELL_AWARD, null);
    }

    /// <summary>
    /// Unlike most claim handlers, this one decodes a full list reply and passes the whole result
    /// object to "GetWishingWellAward" observers.
    /// </summary>
    private void GetWishingWellRewardCallBack(ASObject response, ASObject request)
    {
        ResultWishingWellListValue result = response["data"] as ResultWishingWellListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("GetWishingWellAward", result);
        }
    }
    #endregion

    #region 活动   --  老虎机

    ///<summary>
    /// 打开老虎机
    ///  </summary> 
    public void RequestOpenTigerMachine()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_TIGER_MACHINE_VIEW, null);
    }

    /// <summary>
    /// Observers of "OpenSlot" get the view list.
    /// </summary>
    private void GetTigerMachineCallBack(ASObject response, ASObject request)
    {
        ResultTigerMachineListValue result = response["data"] as ResultTigerMachineListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("OpenSlot", result.listValue);
        }
    }

    ///<summary>
    /// 抽取奖励
    ///  </summary> 
    public void RequestTigerAward(int num)
    {
        // The draw sends num under the key "id".
        ASObject obj = new ASObject();
        obj["id"] = num;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.START_TIGER_MACHINE, obj);
    }

    /// <summary>
    /// Observers of "StartSlot" get listValue from the draw reply.
    /// </summary>
    private void GetTigerMachineChooseCallBack(ASObject response, ASObject request)
    {
        ResultTigerMachineChooseValue result = response["data"] as ResultTigerMachineChooseValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("StartSlot", result.listValue);
        }
    }
    #endregion

    #region 活动   --  每日充值
    public void RequestOpenDayPay()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_DAY_PAY_VIEW, null);
    }

    /// <summary>
    /// Decodes ResultDayPayAccListValue and passes its listValue to "OpenEveryDayView".
    /// </summary>
    private void GetDayPayCallBack(ASObject response, ASObject request)
    {
        ResultDayPayAccListValue result = response["data"] as ResultDayPayAccListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("OpenEveryDayView", result.listValue);
        }
    }

    /// <summary>
    /// A negative day leaves "nday" out of the request. For example, GetDayPayAward(-1, 2) sends
    /// only type=2, while GetDayPayAward(0, 2) sends nday=0 and type=2. How a missing nday is
    /// treated is left to the receiver.
    /// </summary>
    public void GetDayPayAward(int day, int type)
    {
        ASObject obj = new ASObject();
        if (day > -1)
            obj["nday"] = day;
        obj["type"] = type;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_DAY_PAY_AWARD, obj);
    }

    /// <summary>
    /// Raises "DayPayBack" with no payload; the claimed day and type are not read back from the
    /// request.
    /// </summary>
    private void GetDayPayRewardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("DayPayBack", null);
        }
    }
    #endregion

    #region 活动   --  连续充值
    public void RequstOpenContinuePay()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_CONTINUE_PAY_VIEW, null);
    }

    /// <summary>
    /// Observers of "ContinuePay" get only listValue.
    /// </summary>
    private void GetContinuePayCallBack(ASObject response, ASObject request)
    {
        ResultContinuePayListValue result = response["data"] as ResultContinuePayListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("ContinuePay", result.listValue);
        }
    }

    /// <summary>
    /// The streak day goes under "nday", the same key the login claim uses.
    /// </summary>
    public void GetContinuePayAward(int day)
    {
        ASObject obj = new ASObject();
        obj["nday"] = day;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_CONTINUE_PAY_AWARD, obj);
    }

    private void GetContinuePayRewardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("GetContinuePayReward", null);
        }
    }
    #endregion

    #region 每日首充
    /// <summary>
    /// No parameters are sent; the reply reaches GetDayFirstInfoCallBack as a
    /// ResultPayAccListValue.
    /// </summary>
    public void RequstOpenDayFirst()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_DAY_FIRST_PAY_VIEW, null);
    }

    private void GetDayFirstInfoCallBack(ASObject response, ASObject request)
    {
        ResultPayAccListValue result = response["data"] as ResultPayAccListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("OpenDayFirst", result.listValue);
        }
    }

    /// <summary>
    /// The first-recharge tier is chosen by gold amount, as in the cumulative activities.
    /// </summary>
    public void GetDayFirstAward(int gold)
    {
        ASObject obj = new ASObject();
        obj["gold"] = gold;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_DAY_FIRST_PAY_AWARD, obj);
    }

    private void GetDayFirstRewardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("GetDayFirst", null);
        }
    }
    #endregion

    #region 首充
    public void OpenGameFirst()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_GAME_FIRST_PAY_VIEW, null);
    }

    /// <summary>
    /// Passes the whole ResultGameFirstPayValue rather than a list.
    /// </summary>
    private void GetGameFirstCallBack(ASObject response, ASObject request)
    {
        ResultGameFirstPayValue result = response["data"] as ResultGameFirstPayValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("OpenFirst", result);
        }
    }


    /// <summary>
    /// No parameters are sent, so the claim is not tied to a tier or amount.
    /// </summary>
    public void GetGameFirstAward()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_GAME_FIRST_PAY_AWARD, null);
    }

    private void GetGameFirstRewardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("GetFirst", null);
            // After a successful claim it pushes the open request again. Observers get "GetFirst"
            // right away, then a separate "OpenFirst" event once the refreshed view arrives.
            OpenGameFirst();
        }
    }
    #endregion

    #region 组合商品
    public void OpenBundledItemView()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_BUNDLED_ITEM_VIEW, null);
    }

    /// <summary>
    /// Observers of "Get_bound_sale_view" get only listValue.
    /// </summary>
    private void GetBundledItemCallBack(ASObject response, ASObject request)
    {
        ResultBundledItemListValue result = response["data"] as ResultBundledItemListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("Get_bound_sale_view", result.listValue);
        }
    }

    /// <summary>
    /// The bundle to buy is sent under "id".
    /// </summary>
    public void BuyBundledItem(int id)
    {
        ASObject obj = new ASObject();
        obj["id"] = id;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_BUNDLED_ITEM_AWARD, obj);
    }

    private void GetBundledItemRewardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("Buy_bound_sale_equip_success", null);
            // Besides the event, shows a LabelAlert with the localized text stored under key
            // "26_16". It appears only when the check passes.
            LabelAlert.Show(XmlModel.GetLanguage("26_16"), null, 1.5f);
        }
    }
    #endregion

    #region 等级礼包
    public void OpenLevelInfoView()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_LEVEL_INFO_VIEW, null);
    }

    /// <summary>
    /// Observers of "Get_lv_package_view" get only listValue.
    /// </summary>
    private void GetLevelInfoCallBack(ASObject response, ASObject request)
    {
        ResultLevelAwardListValue result = response["data"] as ResultLevelAwardListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("Get_lv_package_view", result.listValue);
        }
    }


    /// <summary>
    /// The package is identified by the level value, sent under "level".
    /// </summary>
    public void GetLevelAward(int level)
    {
        ASObject obj = new ASObject();
        obj["level"] = level;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_LEVEL_INFO_AWARD, obj);
    }

    /// <summary>
    /// No payload is passed, so the view must track which level it claimed.
    /// </summary>
    private void GetLevelAwardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("Received_award_success", null);
        }
    }

    #endregion

    #region 特殊兑换
    public void OpenSpecialChangeView()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_SPECIAL_CHANGE, null);
    }

    /// <summary>
    /// Observers of "Get_special_exchange_view" get only listValue.
    /// </summary>
    private void GetSpecialChangeInfoCallBack(ASObject response, ASObject request)
    {
        ResultSpecialChangeListValue result = response["data"] as ResultSpecialChangeListValue;
        if (ActionResult.Check(result.actionResult))
        {
            //回调事件唯一标示
            NotifyAnObserver("Get_special_exchange_view", result.listValue);
        }
    }

    /// <summary>
    /// The exchange entry is sent under "id".
    /// </summary>
    public void ChangeSpecial(int id)
    {
        ASObject obj = new ASObject();
        obj["id"] = id;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_SPECIAL_CHANGE, obj);
    }

    private void GetSpecialChangeCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            //回调事件唯一标示
            NotifyAnObserver("Special_exchange_success", null);
            // Shows a LabelAlert with the localized success text after raising the event, only on
            // a passing check.
            LabelAlert.Show(XmlModel.GetLanguage("activity_special_exchange_exchange_success"), null, 1.5f);
        }
    }
    #endregion

    /// <summary>
    /// The setter drops entries whose isDisplay is false, then stores the result; the getter
    /// returns what was stored. The filtered array is written back into the passed object's
    /// listValue, so the caller's instance changes too.
    /// </summary>
    public ResultAllActivityListValue mResultAllActivityListValue
    {
        get
        {
            return resultAllActivityListValue;
        }
        set
        {
            // A null value skips filtering and clears the cache.
            if (value != null)
            {
                //此处过滤掉所有不显示的活动
                List<AllActivityListValue> List = new List<AllActivityListValue>(value.listValue);
                // Removing at i and then decrementing keeps the index on the element that slid
                // into the gap. For [shown, hidden, hidden, shown]: at i=1 the first hidden is
                // removed and i returns to 1, which now holds the second hidden. That one is
                // removed too, and the loop ends with [shown, shown].
                for (int i = 0; i < List.Count; i++)
                {
                    if (!List[i].isDisplay)
                    {
                        List.RemoveAt(i--);
                    }
                }
                // The list is converted back to an array because listValue is stored as one.
                value.listValue = List.ToArray();
            }
            resultAllActivityListValue = value;
        }
    }

    #region 获取全部活动

    public void RequestAllActivity()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_ALL, null);
    }

    /// <summary>
    /// Caches the reply only after its check passes, so a failed reply leaves the previous list in
    /// place.
    /// </summary>
    private void GetAllActivityCallBack(ASObject response, ASObject request)
    {
        ResultAllActivityListValue result = response["data"] as ResultAllActivityListValue;
        if (ActionResult.Check(result.actionResult))
        {
            // The property setter rewrites result.listValue in place. The list then handed to
            // "GetAll" observers is therefore the filtered one, not the raw reply.
            mResultAllActivityListValue = result;
            NotifyAnObserver("GetAll", result.listValue);
        }
    }
    #endregion

    #region 七天登陆
    /// <summary>
    /// Type defaults to 32. GetSevenActivityCallBack reads the same value back from the request: 32
    /// gives "OpenSeven", and any other value gives "OPEN_CIRCULAR_LOGIN_SUCCEED".
    /// </summary>
    public void RequestOpenSeven(int type = 32)
    {
        ASObject obj = new ASObject();
        obj["type"] = type;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_SEVEN, obj);
    }

    private void GetSevenActivityCallBack(ASObject response, ASObject request)
    {
        ResultDaySevenListValue result = response["data"] as ResultDaySevenListValue;
        if (ActionResult.Check(result.actionResult))
        {
            // The (int) unboxing depends on request["type"] holding an int, which is what
            // RequestOpenSeven stores there.
            int type = (int)request["type"];
            if (32 == type)
            {
                NotifyAnObserver("OpenSeven", result);
            }
            else
            {
                NotifyAnObserver("OPEN_CIRCULAR_LOGIN_SUCCEED", result);
            }
        }
    }

    /// <summary>
    /// Day and type both go into the request, and the handler reads both back to build its event.
    /// </summary>
    public void RequestGetSevenAward(int day, int type = 32)
    {
        ASObject obj = new ASObject();
        obj["day"] = day;
        obj["type"] = type;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_SEVEN, obj);
    }

    private void GetSevenActivityAwardCallBack(ASObject response, ASObject request)
    {
        ResultDaySevenListValue result = response["data"] as ResultDaySevenListValue;
        if (ActionResult.Check(result.actionResult))
        {
            // The day comes from the request rather than the reply, so observers get the day that
            // was asked for. For example, RequestGetSevenAward(3) raises "GetSeven" with 3, and
            // RequestGetSevenAward(3, 5) raises "GET_CIRCULAR_LOGIN_SUCCEED" with 3.
            int day = (int)request["day"];
            int type = (int)request["type"];
            if (32 == type)
            {
                NotifyAnObserver("GetSeven", day);
            }
            else
            {
                NotifyAnObserver("GET_CIRCULAR_LOGIN_SUCCEED", day);
            }
        }
    }
    #endregion

    #region 吃鸡活动

    /// <summary>
    /// 领取吃鸡奖励
    /// </summary>
    public void RequestGetEatChicken()
    {
        // Pushes INIT_EAT_CHICKEN with no parameters. The PresultGetOrderValue reply reaches
        // GetEatChicken and is raised as "GetEatChicken".
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_EAT_CHICKEN, null);
    }

    private void GetEatChicken(ASObject response, ASObject request)
    {
        PresultGetOrderValue result = response["data"] as PresultGetOrderValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("GetEatChicken", result);
        }
    }

    /// <summary>
    /// 吃鸡
    /// </summary>
    public void EatChicken()
    {
        // Pushes GET_EAT_CHICKEN with no parameters; the reply is a PresultActiveOrderValue.
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_EAT_CHICKEN, null);
    }

    private void GetEatChickenInfo(ASObject response, ASObject request)
    {
        PresultActiveOrderValue result = response["data"] as PresultActiveOrderValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Observers get only addorder, not the whole reply.
            NotifyAnObserver("GetEatChickenSuccess", result.addorder);
        }
    }

    /// <summary>
    /// 获取排行榜信息
    /// </summary>
    /// <param name="activeId"></param>
    public void RequestGetRanking(int activeId)
    {
        // The activity whose ranking is wanted goes under "active_id". The handler does not read
        // it back, so "GetRanking" observers have to match the reply to their request themselves.
        ASObject obj = new ASObject();
        obj["active_id"] = activeId;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.UP_RANKING, obj);
    }

    private void GetRanking(ASObject response, ASObject request)
    {
        PresultActiveDescValue result = response["data"] as PresultActiveDescValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("GetRanking", result);
        }
    }

    #endregion

    #region 将领进阶活动

    public void RequestOpenUpGeneral()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_UPGENERAL, null);
    }

    /// <summary>
    /// Serves both the open and the claim replies, since both are bound here. Either success raises
    /// "GetUpGeneral" with the full reply.
    /// </summary>
    private void GetUpGeneralInfo(ASObject response, ASObject request)
    {
        ResultUpGeneralListValue result = response["data"] as ResultUpGeneralListValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("GetUpGeneral", result);
        }
    }

    /// <summary>
    /// Count and quality are sent. There is no separate claim handler, so a caller learns of
    /// success through another "GetUpGeneral" event.
    /// </summary>
    public void RequestGetUpGeneralReward(int quality, int count)
    {
        ASObject obj = new ASObject();
        obj["count"] = count;
        obj["quality"] = quality;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_UPGENERAL, obj);
    }


    #endregion
    #region 每日充值天天领奖活动
    public void OpenAccPerDayPayView()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.INIT_ACCPERDAYPAY, null);
    }

    /// <summary>
    /// Observers of "OpenPerDayPay" get only listValue.
    /// </summary>
    private void OpenAccPerDayPayViewCallBack(ASObject response, ASObject request)
    {
        ResultPayAccListValue result = response["data"] as ResultPayAccListValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("OpenPerDayPay", result.listValue);
        }
    }

    /// <summary>
    /// As with the other recharge tiers, the reward is chosen by gold amount.
    /// </summary>
    public void GetAccPerDayPayReward(int gold)
    {
        ASObject obj = new ASObject();
        obj["gold"] = gold;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.GET_ACCPERDAYPAY, obj);
    }

    private void GetAccPerDayPayRewardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("GetPerDayPayReward", null);
        }
    }
    #endregion

    #region 满级专属将领活动
    /// <summary>
    /// The activity id goes under "active_id", but the handler builds its event name from the
    /// reply, not from this id.
    /// </summary>
    public void OpenSpecialActivityView(int active_id)
    {
        ASObject obj = new ASObject();
        obj["active_id"] = active_id;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DOSEPCIALLIST, obj);
    }

    private void OpenSpecialActivityViewCallBack(ASObject response, ASObject request)
    {
        RresultSpecialListValue result = response["data"] as RresultSpecialListValue;
        // The guard needs value, its award array and award[0] to be non-null before the event name
        // is built from them.
        if (ActionResult.Check(result.actionResult) && result.value!=null&&result.value.award!=null && result.value.award[0]!=null)
        {
            // The event name is "OpenSpecialActivity" followed by the first award's aid. For
            // example, aid 12 gives "OpenSpecialActivity12", so each view listens under its own
            // activity's key.
            NotifyAnObserver(@"OpenSpecialActivity"+ result.value.award[0].aid, result.value);
        }
    }
    #endregion

    #region 口袋月卡活动
    /// <summary>
    /// Uses the Payment plugin and PaymentType code, matching the constructor's month-card
    /// registration.
    /// </summary>
    public void RequestOpenMonthCard()
    {
        mSocketManager.PushMessage((int)PluginType.Payment, (int)PaymentType.DOMONTH_CARD, null);
    }

    private void GetMonthCardCallBack(ASObject response, ASObject request)
    {
        MonthCardListValue result = response["data"] as MonthCardListValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Observers of "OpenMonthCard" get result.value.
            NotifyAnObserver("OpenMonthCard", result.value);
        }
    }

    public void RequestGetMonthCardAward()
    {
        mSocketManager.PushMessage((int)PluginType.Payment, (int)PaymentType.DOMONTH_CARD_AWARD, null);
    }

    /// <summary>
    /// The month-card claim is checked on the whole response, like the other ActionResult-only
    /// replies.
    /// </summary>
    private void GetMonthCardAwardCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("GetMonthCardAward", null);
        }
    }
    #endregion
    
    /// <summary>
    /// Fetches the online-reward list. Its handler caches the result before notifying observers.
    /// </summary>
    public void DoGetActivityOnlineReward()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DO_GET_ACTIVITY_ONLINE_REWARD, null);
    }
    
    private void GetActivityOnlineAwardCallBack(ASObject response, ASObject request)
    {
        ActivityGetOnlineAwardListValue result = response["data"] as ActivityGetOnlineAwardListValue;

        // This check passes two extra false arguments, unlike the other handlers' single-argument
        // calls. Otherwise it follows GetOpenActivityOnlineAwardCallBack: cache first, then
        // notify.
        if (ActionResult.Check(result.actionResult, false,false))
        {
            mActivityGetOnlineAwardListValue = result;
            NotifyAnObserver("GET_ACTIVITY_ONLINE_REWARD_LIST_SUCCEED", result);
        }
    }
    
    public void DoOpenActivityOnlineReward()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DO_GET_OPEN_ACTIVITY_ONLINE_REWARD, null);
    }
    
    /// <summary>
    /// Shares the cached field with the list handler, so whichever reply arrives last is what the
    /// property returns.
    /// </summary>
    private void GetOpenActivityOnlineAwardCallBack(ASObject response, ASObject request)
    {
        ActivityGetOnlineAwardListValue result = response["data"] as ActivityGetOnlineAwardListValue;

        if (ActionResult.Check(result.actionResult))
        {
            mActivityGetOnlineAwardListValue = result;
            NotifyAnObserver("GET_OPEN_ACTIVITY_ONLINE_REWARD_SUCCEED", result);
        }
    }

    public void DoActivityOpenLoginList()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_OPEN_LOGIN_LIST, null);
    }
    
    private void GetActivityOpenLoginListCallBack(ASObject response, ASObject request)
    {
        // Caches the login list only on success, then raises
        // "GET_ACTIVITY_OPEN_LOGIN_LIST_SUCCEED" with the same object.
        PresultMonthLoginValue result = response["data"] as PresultMonthLoginValue;

        if (ActionResult.Check(result.actionResult))
        {
            mMonthLoginValue = result;
            NotifyAnObserver("GET_ACTIVITY_OPEN_LOGIN_LIST_SUCCEED", result);
        }
    }
    
    /// <summary>
    /// The day is sent under "nday", and the handler reads it back from the request under that key.
    /// </summary>
    public void DoActivityGetLoginAward(int day)
    {
        ASObject obj = new ASObject();
        obj["nday"] = day;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_GET_LOGIN_AWARD, obj);
    }
    
    private void GetActivityGetLoginAwardCallBack(ASObject response, ASObject request)
    {
        // Here the ActionResult is unwrapped from data before checking, unlike the ActionResult
        // handlers that pass the whole response.
        ActionResult result = response["data"] as ActionResult;

        if (ActionResult.Check(result))
        {
            // Observers get the day that DoActivityGetLoginAward was called with, taken from the
            // request rather than the reply.
            int day = (int)request["nday"];
            NotifyAnObserver("GET_ACTIVITY_GET_LOGIN_AWARD_SUCCEED", day);
        }
    }


    public void OpenNormalActivityView()
    {
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DO_NORMAL_ACTIVITY, null);
    }

    private void OpenNormalActivityViewCallBack(ASObject response, ASObject request)
    {
        PresultEliteListValue result = response["data"] as PresultEliteListValue;
        if (ActionResult.Check(result.actionResult))
        {
            // CheckDataCountTimeValid runs on the reply before listData is passed on, so observers
            // see the list as it stands after that call.
            result.CheckDataCountTimeValid();
            NotifyAnObserver("OpenNormalActivityView", result.listData);
        }
    }

    /// <summary>
    /// The id goes under "active_id". The handler raises a fixed event name, so only one such view
    /// should wait on it at a time.
    /// </summary>
    public void OpenSpecialFirstView(int id)
    {
        ASObject obj = new ASObject();
        obj["active_id"] = id;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DO_ACTIVITY_FILTER, obj);
    }

    private void OpenSpecialFirstViewCallBack(ASObject response, ASObject request)
    {
        PresultFiftyListValue result = response["data"] as PresultFiftyListValue;
        if (ActionResult.Check(result.actionResult))
        {
            // Observers of "OpenOtherSpecialActivity" get only listValue.
            NotifyAnObserver("OpenOtherSpecialActivity", result.listValue);
        }
    }


    /// <summary>
    /// Stores id in ThreeActivityID before pushing, because the handler builds its event name from
    /// that field rather than from the request.
    /// </summary>
    public void OpenThreeFuckingView(int id)
    {
        ASObject obj = new ASObject();
        ThreeActivityID = id;
        obj["active_id"] = ThreeActivityID;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DO_TRIAD_ACTIVITY, obj);
    }

    private void OpenThreeFuckingViewCallBack(ASObject response, ASObject request)
    {
        PresultSpecialCollectionListValue result = response["data"] as PresultSpecialCollectionListValue;
        if (ActionResult.Check(result.actionResult))
        {
            // The event name comes from ActivityEventType.OpenThreeActivityView given the stored
            // id, so each triad view listens on a key for its own activity.
            NotifyAnObserver(ActivityEventType.OpenThreeActivityView(ThreeActivityID), result.listValue);
        }
    }

    /// <summary>
    /// Also overwrites ThreeActivityID. A triad open reply that arrives after this call is named
    /// after act_id.
    /// </summary>
    public void GetThreeFuckingReward(int act_id, int mission_id)
    {
        ASObject obj = new ASObject();
        ThreeActivityID = act_id;
        obj["active_id"] = ThreeActivityID;
        obj["id"] = mission_id;
        mSocketManager.PushMessage((int)PluginType.Activity, (int)ActivityType.DO_TRIAD_GET_ACTIVITY, obj);
    }

    private void GetThreeFuckingRewardCallBack(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The event name comes from ActivityEventType.GetThreeActivityView with the stored id,
            // and no payload is passed.
            NotifyAnObserver(ActivityEventType.GetThreeActivityView(ThreeActivityID), null);
        }
    }

    /// <summary>
    /// Exposes the cached online-reward list. A value set here is replaced by the next successful
    /// online-reward reply.
    /// </summary>
    public ActivityGetOnlineAwardListValue ActivityGetOnlineAwardListValue
    {
        get
        {
            return mActivityGetOnlineAwardListValue;
        }
        set
        {
            mActivityGetOnlineAwardListValue = value;
        }
    }
    #region 轮训结束
    /// <summary>
    /// Counts one response per call and raises "Complete" only on the call that makes the counts
    /// equal. Later calls push the response count past the request count, so the event does not
    /// repeat.
    /// </summary>
    private void CheckStatus()
    {
        mResponseCount++;

        if (mResponseCount == mRequestCount)
        {
            //全部处理完毕
            NotifyAnObserver("Complete", null);
        }
    }
    #endregion

    #region 外部调用参数
    /// <summary>
    /// 标识打开活动类型 1、节日福利活动；0、后台活动列表活动
    /// </summary>
    public int OpenType
    {
        // Plain field access with no range check; any int is stored as given.
        get { return mOpenType; }
        set { mOpenType = value; }
    }

    /// <summary>
    /// 是否需要跳转，只有后台活动需要
    /// </summary>
    public bool IsNeedJumpDay
    {
        // Stored and returned as is; nothing in this class reads it.
        get { return mNeedJumpDay; }
        set { mNeedJumpDay = value; }
    }

    /// <summary>
    /// 开启活动时，天数
    /// </summary>
    public int OpenDay
    {
        // Starts at 1 from the field initializer, and a setter call replaces it with no bounds
        // check.
        get { return mOpenDay; }
        set { mOpenDay = value; }
    }

    #endregion
}
