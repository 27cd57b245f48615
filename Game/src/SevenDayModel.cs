/*
 * Handles the client side of the seven-day protocol: three commands under one destination are
 * registered with the socket manager, and their replies become observer notifications. It
 * remembers the day and page of the last view request and the id of the last claim. A successful
 * claim can then update the cached task list and the red-point map without another request. The
 * map is keyed by day, then page, with a bool flag per page.
 */
using System.Collections.Generic;

public class SevenDayModel : Model
{
    const int DEST = 29;

    /// <summary>
    /// Values match the tasks' finish codes: 1 is checked as claimable when red points are
    /// recomputed, and 2 is written to a task once it is claimed.
    /// </summary>
    enum ButtonType
    {
        Jump = 0,
        Get = 1,
        Got = 2
    }

    const int CMD_OPEN_VIEW = 1;
    const int CMD_GET_REWARD = 2;
    const int CMD_GET_REDPOINT = 3;

    const string DAY = "day";
    const string TASK_PAGE = "task_page";
    const string ID = "id";

    SocketManager mSocketManager;
    /// <summary>
    /// Null until the first red-point reply; after that it is cleared and refilled on each reply
    /// and patched locally after each claim.
    /// </summary>
    Dictionary<int, Dictionary<int, bool>> mRedValueCache;

    int mCurrentDay;
    int mCurrentPage;
    string mCurrentID;
    ListSevenTaskValue[] mRewardListCache;

    public SevenDayModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_VIEW, typeof(PresultSevenDayListValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_VIEW, OpenSevenDayViewCallback, true);
        mSocketManager.RegisterProtocol(DEST, CMD_GET_REWARD, typeof(ActionResult));
        mSocketManager.RegisterCallback(DEST, CMD_GET_REWARD, GetRewardCallback, true);
        mSocketManager.RegisterProtocol(DEST, CMD_GET_REDPOINT, typeof(PresultSevenDayRedValue));
        mSocketManager.RegisterCallback(DEST, CMD_GET_REDPOINT, GetRedPointCallback, true);
    }

    public void OpenSevenDayView(int day = SevenDayController.DEFAULT, int page = SevenDayController.DEFAULT)
    {
        ASObject param = new ASObject();
        param[DAY] = day;
        param[TASK_PAGE] = page;
        // Stored before sending so a later GetReward and the local red-point update use the same
        // day and page.
        mCurrentDay = day;
        mCurrentPage = page;
        mSocketManager.PushMessage(DEST, CMD_OPEN_VIEW, param);
    }

    void OpenSevenDayViewCallback(ASObject response, ASObject request)
    {
        PresultSevenDayListValue result = response["data"] as PresultSevenDayListValue;
        // On a failed result or an empty list, nothing is notified and the window keeps its
        // current content.
        if (!ActionResult.Check(result.actionResult, false, true) || result.listvo == null)
        {
            return;
        }
        // Kept so a claim reply can mark the claimed task locally.
        mRewardListCache = result.listvo.info;
        NotifyAnObserver("OPEN_SEVENDAY_VIEW", result.listvo);
    }

    public void GetReward(string id)
    {
        ASObject param = new ASObject();
        param[DAY] = mCurrentDay;
        param[TASK_PAGE] = mCurrentPage;
        param[ID] = id;
        mCurrentID = id;
        mSocketManager.PushMessage(DEST, CMD_GET_REWARD, param);
    }

    void GetRewardCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = response["data"] as ActionResult;
        if (ActionResult.Check(actionResult, false, true))
        {
            SetRedDataCache();
            NotifyAnObserver("GET_REWARD", null);
        }
    }

    /// <summary>
    /// Serves the cached map at once unless it is empty or a refresh is forced; otherwise the
    /// server reply notifies later through GetRedPointCallback.
    /// </summary>
    public void GetRedPoint(bool isRefresh = false)
    {
        if (mRedValueCache == null || isRefresh)
        {
            mSocketManager.PushMessage(DEST, CMD_GET_REDPOINT, null);
        }
        else
        {
            NotifyAnObserver("GET_REDPOINT", mRedValueCache);
        }
    }

    void GetRedPointCallback(ASObject response, ASObject request)
    {
        PresultSevenDayRedValue result = response["data"] as PresultSevenDayRedValue;
        if (ActionResult.Check(result.actionResult, false, true))
        {
            SetRedDataCache(result.listvo);
            NotifyAnObserver("GET_REDPOINT", mRedValueCache);
        }
    }

    /// <summary>
    /// Each page listed under a day becomes a true entry. Repeated days are merged, a null red
    /// array counts as empty, and a null data array leaves the map empty.
    /// </summary>
    void SetRedDataCache(SevenDayRedValue[] data)
    {
        if (mRedValueCache == null)
        {
            mRedValueCache = new Dictionary<int, Dictionary<int, bool>>();
        }
        mRedValueCache.Clear();
        if (data == null)
        {
            return;
        }
        foreach (SevenDayRedValue dayValue in data)
        {
            if (mRedValueCache.ContainsKey(dayValue.day))
            {
                foreach (int page in dayValue.red ?? new int[0])
                {
                    if (!mRedValueCache[dayValue.day].ContainsKey(page))
                    {
                        mRedValueCache[dayValue.day].Add(page, true);
                    }
                }
            }
            else
            {
                Dictionary<int, bool> pageDic = new Dictionary<int, bool>();
                foreach (int page in dayValue.red ?? new int[0])
                {
                    pageDic.Add(page, true);
                }
                mRedValueCache.Add(dayValue.day, pageDic);
            }
        }
    }

    /// <summary>
    /// Marks the claimed task as Got in the cached list, then sets the current day and page flag to
    /// true only if another task there is still at Get. Example: claiming one of two claimable
    /// tasks leaves the other at 1, so the flag stays true; claiming the last one sets it to false.
    /// The current day must already be a key in the map for the indexer to find it.
    /// </summary>
    void SetRedDataCache()
    {
        if (mRedValueCache == null)
        {
            return;
        }
        bool hasRedPoint = true;
        foreach (ListSevenTaskValue task in mRewardListCache)
        {
            if (task.id == mCurrentID)
            {
                task.finish = (int)ButtonType.Got;
            }
            else if (task.finish == (int)ButtonType.Get)
            {
                hasRedPoint = false;
            }
        }
        mRedValueCache[mCurrentDay][mCurrentPage] = !hasRedPoint;
    }
}
