/*
 * Wraps the friend and invitation exchanges with the server under protocol group 17. The
 * constructor pairs each command number from 1 to 9 with a result type and a callback. Each
 * Request method pushes one command, and the matching callback checks the reply and notifies
 * observers under an event name. Successful list replies rebuild allFriends or applyFriends, and
 * the apply reply and invitation data are cached so later opens can notify straight from memory.
 * The page count from the last friend list reply limits which pages RequestOpenView will ask for.
 */
using System.Collections.Generic;

public class FriendModel : Model
{
    private SocketManager mSocketManager;
    /// <summary>
    /// Page number of the last RequestOpenView call that passed the page check; it is set before
    /// the reply arrives, so it holds the requested page even when that reply fails.
    /// </summary>
    public int curPage; 
    public List<FriendValue> allFriends; 
    public List<FriendValue> applyFriends; 
    /// <summary>
    /// Whole last successful command 1 reply, including total_page, kept alongside the flattened
    /// allFriends list.
    /// </summary>
    public ResultFriendListValue mFriendCache; 
    /// <summary>
    /// Stays null until the first successful command 3 reply; RequestOpenFriendView treats null as
    /// "not loaded" and only then asks the server.
    /// </summary>
    public ResultFriendListValue mApplyFriendCache;
    /// <summary>
    /// Starts at 1, so before any reply, or while the server reports a single page, the check in
    /// RequestOpenView never blocks a request.
    /// </summary>
    private int totallPage = 1;
    /// <summary>
    /// isAllAdd and isAllRefuse record whether the last accept or refuse request was a batch; they
    /// are set in this class but not read here.
    /// </summary>
    public bool isAllAdd;
    public bool isAllRefuse;
    /// <summary>
    /// Invitation data from the last successful command 7 or 8 reply; null means none has been
    /// loaded yet.
    /// </summary>
    private InvivationValue mInvivationValue;
    public FriendModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // Each command's registered type is the type its callback casts response["data"] to with
        // "as", so changing one without the other makes that cast yield null.
        mSocketManager.RegisterProtocol(17, 1, typeof(ResultFriendListValue));
        mSocketManager.RegisterCallback(17, 1, GetViewInfoCallBack);
        mSocketManager.RegisterProtocol(17, 2, typeof(ActionResult));
        mSocketManager.RegisterCallback(17, 2, ApplyFriendCallBack);
        mSocketManager.RegisterProtocol(17, 3, typeof(ResultFriendListValue));
        mSocketManager.RegisterCallback(17, 3, OpenFriendCallBack);
        mSocketManager.RegisterProtocol(17, 4, typeof(ActionResult));
        mSocketManager.RegisterCallback(17, 4, AddFriendCallBack);
        mSocketManager.RegisterProtocol(17, 5, typeof(ActionResult));
        mSocketManager.RegisterCallback(17, 5, RefuseFriendCallBack);
        mSocketManager.RegisterProtocol(17, 6, typeof(ActionResult));
        mSocketManager.RegisterCallback(17, 6, DeleteFriendCallBack);
        mSocketManager.RegisterProtocol(17, 7, typeof(ResultInvivationListValue));
        mSocketManager.RegisterCallback(17, 7, OpenInvideViewCallBack);
        mSocketManager.RegisterProtocol(17, 8, typeof(ResultInvivationListValue));
        mSocketManager.RegisterCallback(17, 8, OpenEnterViewCallBack);
        mSocketManager.RegisterProtocol(17, 9, typeof(ActionResult));
        mSocketManager.RegisterCallback(17, 9, GetInvideRewardCallBack);
        allFriends = new List<FriendValue>();
        applyFriends = new List<FriendValue>();
    }

	/// <summary>
	/// 请求界面数据
	/// </summary>
	/// <param name="page">页码:1开始</param>
    public void RequestOpenView(int page)
    {
        // The limit applies only once the server has reported more than one page: with totallPage
        // 3, page 4 shows the friend_more alert and sends nothing, while with totallPage 1 any
        // page number is sent.
        if (page > totallPage && totallPage > 1)
        {
            Alert.Show(XmlModel.GetLanguage("friend_more"));
            return;
        }
        ASObject aso = new ASObject();
        aso["page_id"] = page;
        curPage = page;
        mSocketManager.PushMessage(17, 1, aso);
    }
    private void GetViewInfoCallBack(ASObject response, ASObject request)
    {
        ResultFriendListValue resultValue = response["data"] as ResultFriendListValue;
        // Only a reply passing ActionResult.Check replaces the list; a failed reply leaves
        // allFriends, mFriendCache and totallPage as they were.
        if (ActionResult.Check(resultValue.actionResult))
        {
            // The same list instance is cleared and refilled in place and then passed to
            // observers; a null listValue leaves it empty.
            allFriends.Clear();
            if (resultValue.listValue != null)
            {
                for (int i = 0; i < resultValue.listValue.Length; i++)
                {
                    allFriends.Add(resultValue.listValue[i]);
                }
            }
            mFriendCache = resultValue;
            totallPage = resultValue.total_page;
            NotifyAnObserver("Check_online_user_succ", allFriends);
        }
    }

    /// <summary>
    /// 请求添加好友
    /// </summary>
	/// <param name="name">玩家昵称</param>
    public void RequestApplyFriend(string name)
    {
        ASObject aso = new ASObject();
        aso["name"] = name;
        mSocketManager.PushMessage(17, 2, aso);
    }
    private void ApplyFriendCallBack(ASObject response, ASObject request)
    {
        ActionResult actionResult = response["data"] as ActionResult;
        // The event carries no data, and neither friend list is changed here.
        if (ActionResult.Check(actionResult, true))
        {
            NotifyAnObserver("Apply_friends", null);
        }
    }

    /// <summary>
    /// 打开好友请求界面
    /// </summary>
    public void RequestOpenFriendView()
    {
        if (mApplyFriendCache == null)//还没请求过，需要重新请求
        {
            // Sent with no body; the reply is handled by OpenFriendCallBack.
            mSocketManager.PushMessage(17, 3, null);
        }
        else
        {
            // The accept and refuse callbacks do not touch applyFriends or mApplyFriendCache, so
            // this path sends the list from the last command 3 reply.
            NotifyAnObserver("Open_friend_view", applyFriends);
        }
    }
    private void OpenFriendCallBack(ASObject response, ASObject request)
    {
        ResultFriendListValue resultValue = response["data"] as ResultFriendListValue;
        if (ActionResult.Check(resultValue.actionResult))
        {
            applyFriends.Clear();
            // The cache is set only on success, so a failed first reply keeps
            // RequestOpenFriendView asking the server.
            mApplyFriendCache = resultValue;
            if (resultValue.listValue != null)
            {
                for (int i = 0; i < resultValue.listValue.Length; i++)
                {
                    applyFriends.Add(resultValue.listValue[i]);
                }
            }
            NotifyAnObserver("Open_friend_view", applyFriends);
        }
    }

    /// <summary>
    /// 请求通过好友
    /// </summary>
    /// <param name="isBatch">单个或者全部</param>
	/// <param name="id">好友ID</param>
    public void RequestAddFriend(int isBatch, int id)
    {
        ASObject aso = new ASObject();
        aso["is_batch"] = isBatch;
        aso["apply_id"] = id;
        // Any positive isBatch counts as a batch; 0 or a negative value means the single
        // application given by id. The flag is set before the reply arrives.
        isAllAdd = isBatch > 0;
        mSocketManager.PushMessage(17, 4, aso);
    }
    private void AddFriendCallBack(ASObject response, ASObject request)
    {
        ActionResult actionResult = response["data"] as ActionResult;
        if (ActionResult.Check(actionResult, true))
        {
            NotifyAnObserver("Add_friends", null);
        }
    }
    /// <summary>
    /// 请求拒绝好友
    /// </summary>
    /// <param name="isBatch">单个或者全部</param>
    /// <param name="id">好友ID</param>
    public void RequestRefuseFriend(int isBatch, int id)
    {
        ASObject aso = new ASObject();
        aso["is_batch"] = isBatch;
        aso["apply_id"] = id;
        // Set at request time, as with isAllAdd, whether or not the server accepts.
        isAllRefuse = isBatch > 0;
        mSocketManager.PushMessage(17, 5, aso);
    }
    private void RefuseFriendCallBack(ASObject response, ASObject request)
    {
        ActionResult actionResult = response["data"] as ActionResult;
        if (ActionResult.Check(actionResult, true))
        {
            NotifyAnObserver("Refuse_friends", null);
        }
    }
    //请求删除好友
    public void RequestDeleteFriend(int id)
    {
        ASObject aso = new ASObject();
        aso["del_uid"] = id;
        mSocketManager.PushMessage(17, 6, aso);
    }
    private void DeleteFriendCallBack(ASObject response, ASObject request)
    {
        ActionResult actionResult = response["data"] as ActionResult;
        if (ActionResult.Check(actionResult, true))
        {
            NotifyAnObserver("Delete_friends", null);
        }
    }
    /// <summary>
    /// 请求战友邀请
    /// </summary>
    public void RequestOpenInvideView(bool isRefresh = false)
    {
        // isRefresh forces a server round trip even when invitation data is already cached.
        if (mInvivationValue == null || isRefresh)
        {
            mSocketManager.PushMessage(17, 7, null);
        }
        else
        {
            NotifyAnObserver("Open_invide_view", mInvivationValue);
        }
    }
    private void OpenInvideViewCallBack(ASObject response, ASObject request)
    {
        ResultInvivationListValue actionResult = response["data"] as ResultInvivationListValue;
        if (ActionResult.Check(actionResult.actionResult))
        {
            // Only listvo is kept, not the whole reply.
            mInvivationValue = actionResult.listvo;
            NotifyAnObserver("Open_invide_view", mInvivationValue);
        }
    }
    /// <summary>
    /// 请求战友邀请码
    /// </summary>
    public void RequestOpenEnterView(string code)
    {
        ASObject aso = new ASObject();
        aso["code"] = code;
        mSocketManager.PushMessage(17, 8, aso);
    }
    private void OpenEnterViewCallBack(ASObject response, ASObject request)
    {
        ResultInvivationListValue actionResult = response["data"] as ResultInvivationListValue;
        if (ActionResult.Check(actionResult.actionResult))
        {
            // The code-entry reply overwrites the same cache as command 7, so a later
            // RequestOpenInvideView without refresh sends this data under Open_invide_view.
            mInvivationValue = actionResult.listvo;
            NotifyAnObserver("Enter_code_success", mInvivationValue);
        }
    }
    //领取奖励
    public void RequestGetInvideReward(int num)
    {
        ASObject aso = new ASObject();
        aso["num"] = num;
        mSocketManager.PushMessage(17, 9, aso);
    }
    private void GetInvideRewardCallBack(ASObject response, ASObject request)
    {
        ActionResult actionResult = response["data"] as ActionResult;
        // mInvivationValue is not updated here; it keeps its previous contents until the next
        // command 7 or 8 reply.
        if (ActionResult.Check(actionResult))
        {
            NotifyAnObserver("Get_invide_reward", null);
        }
    }
}
