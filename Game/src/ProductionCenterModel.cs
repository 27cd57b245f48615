/*
 * Wraps the production messages of protocol group 33. Each Do method pushes a request, and each
 * registered callback decodes the reply, checks its action result and notifies observers. The
 * list, upgrade and speed-up replies share one cached PresultProductListValue. isLevelUp and
 * levelUpTid record whether the last list came from an upgrade, so observers can show level-up
 * effects.
 */
using UnityEngine;

using ProtoBuf;

public class ProductionCenterModel : Model
{
    private SocketManager mSocketManager;

    public ProductionCenterModel()
    {
        mSocketManager = SocketManager.GetInstance();

        // Each message number is tied to the reply type it decodes into and to the callback that
        // handles it. The controller sends numbers 1 to 4; number 5 backs DoProductBuyItemUsed.
        mSocketManager.RegisterProtocol(33, 1, typeof(PresultProductListValue));
        mSocketManager.RegisterCallback(33, 1, GetProductListInfoResult, true);
        mSocketManager.RegisterProtocol(33, 2, typeof(PresultProductListValue));
        mSocketManager.RegisterCallback(33, 2, GetProductUpgradeoResult, true);
        mSocketManager.RegisterProtocol(33, 3, typeof(ActionResult));
        mSocketManager.RegisterCallback(33, 3, GetProductDayRewardResult, true);
        mSocketManager.RegisterProtocol(33, 4, typeof(PresultProductListValue));
        mSocketManager.RegisterCallback(33, 4, GetProductSpeedTimeResult, true);
        mSocketManager.RegisterProtocol(33, 5, typeof(PresultProductBuyItemUsedValue));
        mSocketManager.RegisterCallback(33, 5, GetProductItemUsedResult, true);
    }

    #region 生产中心控制器的服务器协议接口
    private PresultProductListValue mPresultProductListValue;

    private void GetProductListInfoResult(ASObject response, ASObject request)
    {
        PresultProductListValue presultProductListValue = response["data"] as PresultProductListValue;

        if (ActionResult.Check(presultProductListValue.actionResult, false))
        {
            mPresultProductListValue = presultProductListValue;
            // A plain list reply clears the upgrade mark. After an upgrade, the next plain refresh
            // no longer replays the level-up effects.
            isLevelUp = false;
            NotifyAnObserver("GET_PRODUCTION_INFO_SUCCEED", mPresultProductListValue);
        }
    }

    public void DoGetProductListInfo()
    {
        mSocketManager.PushMessage(33, 1, null);
    }

    private void GetProductUpgradeoResult(ASObject response, ASObject request)
    {
        PresultProductListValue presultProductListValue = response["data"] as PresultProductListValue;

        if (ActionResult.Check(presultProductListValue.actionResult, false))
        {
            mPresultProductListValue = presultProductListValue;
            // Upgrade replies are passed on under the same event as list replies, with the
            // upgraded tid taken from the request that produced them.
            isLevelUp = true;
            levelUpTid = (int)request["tid"];
            NotifyAnObserver("GET_PRODUCTION_INFO_SUCCEED", mPresultProductListValue);
        }
    }

    public bool isLevelUp;
    public int levelUpTid;

    public void DoProductUpgrade(int tid)
    {
        ASObject data = new ASObject();
        data["tid"] = tid;
        mSocketManager.PushMessage(33, 2, data);
    }

    private void GetProductDayRewardResult(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, false))
        {
            // The reply only carries a result, so the tid is read back from the request.
            int tid = (int)request["tid"];
            NotifyAnObserver("GET_TECHNOLOGY_REWARD_SUCCEED", tid);
        }
    }

    public void DoGetProductDayReward(int tid)
    {
        ASObject data = new ASObject();
        data["tid"] = tid;
        mSocketManager.PushMessage(33, 3, data);
    }

    /// <summary>
    /// The controller uses item_id and num for item speed-ups, buy for purchase-on-use, and free =
    /// 1 for the free speed-up. For example, DoProductSpeedTime(0, 0, 0, 1) sends a free request.
    /// </summary>
    public void DoProductSpeedTime(int item_id = 0, int num = 0, int buy = 0, int free = 0)
    {
        ASObject data = new ASObject();
        data["item_id"] = item_id;
        data["num"] = num;
        data["buy"] = buy;
        data["free"] = free;
        mSocketManager.PushMessage(33, 4, data);
    }

    private void GetProductSpeedTimeResult(ASObject response, ASObject request)
    {
        PresultProductListValue presultProductListValue = response["data"] as PresultProductListValue;

        // Checked without the usual failure handling. The 3_10 reply is then passed on as a
        // success with ctime set to 0, and other failures are checked again with the default
        // handling.
        if (ActionResult.Check(presultProductListValue.actionResult, false, false))
        {
            int itemID = (int)request["item_id"];
            int free = (int)request["free"];
            // A success message is shown only for free speed-ups.
            if (free == 1)
            {
                TextAlert.Show(XmlModel.GetLanguage("produtionCenter_jiasuchenggong"), Color.green, 45, null);
            }
            mPresultProductListValue = presultProductListValue;
            NotifyAnObserver("GET_SPEED_UP_SUCCEED", mPresultProductListValue);
        }
        //cd时间等于0时发送该秒数目，客户端真正限制到0其他情况无法补偿
        else if (presultProductListValue.actionResult.msg == "3_10")
        {
            // Sets the cached list from an earlier reply, so observers read a zero ctime from it.
            mPresultProductListValue.listvo.listvo.ctime = 0;
            NotifyAnObserver("GET_SPEED_UP_SUCCEED", mPresultProductListValue);
        }
        else
        {
            ActionResult.Check(presultProductListValue.actionResult);
        }
    }

	public void DoProductBuyItemUsed(int item_id, int num, int buy, int type=5)
    {
        ASObject data = new ASObject();
        data["item_id"] = item_id;
        data["num"] = num;
        data["buy"] = buy;
        data["type"] = type;

        mSocketManager.PushMessage(33, 5, data);
    }

    private void GetProductItemUsedResult(ASObject response, ASObject request)
    {
        PresultProductBuyItemUsedValue presultProductBuyItemUsedValue = response["data"] as PresultProductBuyItemUsedValue;

        if (ActionResult.Check(presultProductBuyItemUsedValue.actionResult))
        {
            // Passes on only the reward array, under BUY_ITEM_USED.
            NotifyAnObserver("BUY_ITEM_USED", presultProductBuyItemUsedValue.listvo);
        }
    }
    #endregion

    #region Getter&Setter
    public PresultProductListValue PresultProductListValue
    {
        get { return mPresultProductListValue; }
        set { mPresultProductListValue = value; }
    }
    #endregion
}

#region 数据模型

/// <summary>
/// The ProtoMember numbers are the field tags used by protobuf decoding, so changing one breaks
/// reading replies that use the old tags.
/// </summary>
[ProtoContract]
public class PresultProductBuyItemUsedValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public CommonRewardValue[] listvo;
}

[ProtoContract]
public class PresultProductListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public ProductInfoValue listvo;
}

[ProtoContract]
public class ProductColdTeamValue
{
    [ProtoMember(1)]
    public int tid;
    [ProtoMember(2)]
    public int ctime;

    [ProtoMember(3)]
    public int btype;

    [ProtoMember(4)]
    public int lv;
    [ProtoMember(5)]
    public int quick;
}
#endregion
