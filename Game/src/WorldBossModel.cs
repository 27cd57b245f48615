/*
 * Client model for the world boss activity. The constructor pairs each module 14 request and each
 * module 100 server push with a reply type and a callback. Public Request methods send messages
 * through PushMessage, and the callbacks turn replies into observer notifications. The shared
 * cache is mBossValue, filled by the panel reply (14, 1); the hurt and attack-count pushes are
 * ignored until it exists. RefreshBoss derives an open/closed state from it and sends
 * changeWorldBossState only when that state changes. Both end callbacks store the reward data,
 * announce the closed state and then request the panel and top list again.
 */
using UnityEngine;

//泰坦冲刺模块
public class WorldBossModel : Model
{
    /// <summary>
    /// This constant caps buy_proc in RefreshBoss. The inspire callback also adds it to Ht_add.
    /// </summary>
    private const int MAX_BUY_ATTACK = 10;

    private SocketManager mSocketManager = null;

    private WorldBossValue mBossValue = null;

    public bool isClickRank = false;
    public BossEndRewardValue BossEndRewardData = null;//结束时的信息
    public BossEndRewardValue ActivityEndData = null;

    /// <summary>
    /// RegisterProtocol binds a (module, command) pair to the type its data is decoded into.
    /// RegisterCallback binds the handler. Pushes (100, 110) and (100, 133) both decode a
    /// BossEndRewardValue.
    /// </summary>
    public WorldBossModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterProtocol(14, 1, typeof(ResultWorldBossValue));//打开泰坦冲刺
        mSocketManager.RegisterCallback(14, 1, OpenWorldBossCallback);

        mSocketManager.RegisterProtocol(14, 2, typeof(FamilyBossInspireValue));//BOSS鼓舞
        mSocketManager.RegisterCallback(14, 2, InspireWorldBossCallback);

        mSocketManager.RegisterProtocol(14, 5, typeof(ActionResult));//使用圣水
        mSocketManager.RegisterCallback(14, 5, DecreLiveCallBack);

        mSocketManager.RegisterProtocol(14, 8, typeof(FamilyBossTopListValue));//获取boss伤害排行榜
        mSocketManager.RegisterCallback(14, 8, GetTopListCallBack);

        mSocketManager.RegisterProtocol(14, 9, typeof(ActionResult));//购买boss挑战次数
        mSocketManager.RegisterCallback(14, 9, BuyAttackTimeCallBack);

        mSocketManager.RegisterProtocol(100, 108, typeof(BossBloodValue));//boss本人受到伤害回调
        mSocketManager.RegisterCallback(100, 108, BossHurtCallBack);

        mSocketManager.RegisterProtocol(100, 109, typeof(int));//boss部分购买成功刷新次数
        mSocketManager.RegisterCallback(100, 109, BossAttackTimeCallBack);

        mSocketManager.RegisterProtocol(100, 110, typeof(BossEndRewardValue));//boss死亡活动结束
        mSocketManager.RegisterCallback(100, 110, BossEndCallBack);

        mSocketManager.RegisterProtocol(100, 133, typeof(BossEndRewardValue));
        mSocketManager.RegisterCallback(100, 133, ActivityEndCallBack);
    }

    /// <summary>
    /// Null until the first panel reply passes ActionResult.Check.
    /// </summary>
    public WorldBossValue bossValue
    {
        get { return mBossValue; }
    }

    /// <summary>
    /// The first RefreshBoss sends changeWorldBossState. Later refreshes send it only when the
    /// state differs from the last one sent. The end callbacks send false themselves.
    /// </summary>
    private bool mIsState = true;
    /// <summary>
    /// Holds the last state value sent with changeWorldBossState.
    /// </summary>
    private bool mLastState = false;

    // 请求异次元幻境面板
    public void RequestOpenWorldBoss() { mSocketManager.PushMessage(14, 1, null); }
    // 返回异次元幻境面板
    private void OpenWorldBossCallback(ASObject response, ASObject request) 
    {
		ResultWorldBossValue valueData = response["data"] as ResultWorldBossValue;
		// If the check fails, the previous mBossValue is kept and no notification is sent.
		if (ActionResult.Check(valueData.actionResult))
		{
            mBossValue = valueData.bossVO;

            RefreshBoss();
		}
    }

    /// <summary>
    /// 刷新BOSS信息
    /// </summary>
    private void RefreshBoss()
    {
        // The state is true only while Open_flag is 1 and buy_proc is below 10. For example,
        // Open_flag 1 with buy_proc 10 gives false.
        bool state = mBossValue.Open_flag == 1 && mBossValue.buy_proc < MAX_BUY_ATTACK;
        // openWorldBoss is sent on every refresh, even when the state notification is skipped.
        if (mIsState || state != mLastState)
        {
            mIsState = false;
            mLastState = state;
            NotifyAnObserver("changeWorldBossState", state);
        }
        NotifyAnObserver("openWorldBoss", mBossValue);
    }
    
    // BOSS鼓舞
    public void RequestInspireWorldBoss(int type)        
	{
        ASObject dataPush = new ASObject();
        // The inspire type is the only field of the request.
        dataPush["type"] = type;

		mSocketManager.PushMessage(14, 2, dataPush);
	}

    private void InspireWorldBossCallback(ASObject response, ASObject request)
    {
        FamilyBossInspireValue valueData = response["data"] as FamilyBossInspireValue;
        if (ActionResult.Check(valueData.actionResult))
        {

            if (valueData.Suc_flag == 1)//成功
            {
                LabelAlert.Show(XmlModel.GetLanguage("worldboss_bossInspireSuccess"), null, 1.5f, 888);
                // On success the cache is updated locally: Ht_add grows by 10 and Inspir_proc by
                // 1. RefreshBoss then re-sends the panel data without a new server request.
                mBossValue.Ht_add += MAX_BUY_ATTACK;
                mBossValue.Inspir_proc += 1;
                RefreshBoss();
            }
            else//失败
            {
                LabelAlert.Show(XmlModel.GetLanguage("worldboss_bossInspireFail"), null, 1.5f, 888);
            }
        }
    }
    
    //复活
    public void RequestDecreLive()
    {
        mSocketManager.PushMessage(14, 5, null);
    }
    private void DecreLiveCallBack(ASObject response, ASObject request)
    {
        ActionResult valueData = response["data"] as ActionResult;
        // A reply with result 0 and msg "14_13" still notifies buyWorldBossLive, and it returns
        // before ActionResult.Check sees that reply.
        if(valueData.result == 0 && valueData.msg == "14_13")
        {
                NotifyAnObserver("buyWorldBossLive", null);
                return;
        }
        if (ActionResult.Check(valueData, false, true))
        {
            NotifyAnObserver("buyWorldBossLive", null);
        }
    }
    //购买boss挑战次数
    public void RequestBuyAttackTime()
    {
        mSocketManager.PushMessage(14, 9, null);
    }
    private void BuyAttackTimeCallBack(ASObject response, ASObject request)
    {
        ActionResult valueData = response["data"] as ActionResult;
        if (ActionResult.Check(valueData,false,true))
        {
            NotifyAnObserver("BuyAttackBoss", null);
        }
    }

    // 获取boss伤害排行榜
    public void RequestGetTopList()
    {
        mSocketManager.PushMessage(14, 8, null);
    }
    private void GetTopListCallBack(ASObject response, ASObject request)
    {
        FamilyBossTopListValue valueData = response["data"] as FamilyBossTopListValue;
        if (ActionResult.Check(valueData.actionResult))
        {
            NotifyAnObserver("openWorldBossRank", valueData);
        }
    }

    //本人收到受到伤害回调
    private void BossHurtCallBack(ASObject response, ASObject request)
    {
        BossBloodValue valueData = response["data"] as BossBloodValue;
        // Pushes that arrive before any panel data are dropped, including the showWorldBossHurt
        // notification.
        if (mBossValue == null) return;
        // A hit by the current user, matched by nickname, triggers a full panel and top-list
        // refresh from the server. Other players' hits only update Boss_hp in the cache.
        if (valueData.NickName == GlobalModel.GetUser().nickname)
        {
            RequestOpenWorldBoss();
            RequestGetTopList();
        }
        else
        {
            mBossValue.Boss_hp = valueData.Hp;
            RefreshBoss();
        }
        NotifyAnObserver("showWorldBossHurt", valueData);
    }

    //boss部分购买成功刷新次数
    private void BossAttackTimeCallBack(ASObject response, ASObject request)
    {
        // The value is parsed from its text before the mBossValue check, so non-integer data
        // throws even when no panel is loaded.
        int num = int.Parse(response["data"].ToString());
        if (mBossValue == null) return;
        NotifyAnObserver("resetWorldBossTime", num);
    }

    //boss死亡活动结束
    private void BossEndCallBack(ASObject response, ASObject request)
    {
        BossEndRewardValue valueData = response["data"] as BossEndRewardValue;
        // The reward data is kept so it can be read later, after the notification.
        BossEndRewardData = valueData;
        NotifyAnObserver("showWorldBossEnd", valueData);
        // false is sent directly, and mLastState is reset so that the next RefreshBoss announces
        // only a change back to true.
        NotifyAnObserver("changeWorldBossState", false);
        mLastState = false;
        // The replies come back through OpenWorldBossCallback and GetTopListCallBack, which
        // refresh the cache and the rank view.
        RequestOpenWorldBoss();
        RequestGetTopList();
    }

    private void ActivityEndCallBack(ASObject response, ASObject request)
    {
        BossEndRewardValue valueData = response["data"] as BossEndRewardValue;
        // Unlike the boss-death path, this path clears BossEndRewardData and keeps the data in
        // ActivityEndData instead.
        BossEndRewardData = null;
        ActivityEndData = valueData;
        NotifyAnObserver("showWorldBossEnd", valueData);
        NotifyAnObserver("changeWorldBossState", false);
        mLastState = false;
        RequestOpenWorldBoss();
        RequestGetTopList();
    }
}
