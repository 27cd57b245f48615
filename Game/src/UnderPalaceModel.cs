/*
 * Keeps a local list of floor entries keyed by mausoleum_id and exchanges requests and replies
 * with the server over message group 19. Each public Request/Set/Stop method pushes a message, and
 * its registered callback checks the ActionResult, updates the cached entries in place and
 * notifies observers by event name. The reset, revive, auto-start and auto-stop callbacks do not
 * read an id from the reply; they use the id the matching request method stored in a field just
 * before sending. The list request must have been answered first, because until then the cache is
 * empty and those callbacks update nothing but still notify.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnderPalaceModel:Model
{

    private SocketManager mSocketManager;
    /// <summary>
    /// All requests and callbacks use message group 19; sub-ids 1, 2, 3, 5, 6, 7 and 8 map to list,
    /// enter, reset, revive, finish, auto start and auto stop.
    /// </summary>
    private int mDescType;
    /// <summary>
    /// Each sub-id is registered twice: the protocol tells the socket layer which type to decode
    /// into response["data"], and each callback casts to that same type. AllPalaceMap is created
    /// here empty, so every lookup finds nothing until the first list reply arrives.
    /// </summary>
    public UnderPalaceModel()
    {
        //获取地宫界面信息
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterProtocol(19, 1, typeof(ResultPalaceListValue));
        mSocketManager.RegisterCallback(19, 1, GetViewInfoCallBack, true);

        //每部战斗进入地宫前必须调用的接口
        mSocketManager.RegisterProtocol(19, 2, typeof(ResultPalaceDataValue));
        mSocketManager.RegisterCallback(19, 2, GetEnterPalaceCallBack, true);

        mSocketManager.RegisterProtocol(19, 3, typeof(ActionResult));
        mSocketManager.RegisterCallback(19, 3, ResetPalaceCallBack, true);

        mSocketManager.RegisterProtocol(19, 5, typeof(ActionResult));
        mSocketManager.RegisterCallback(19, 5, ReLivePalaceCallBack, true);

        //战斗胜利设置地图通关
        mSocketManager.RegisterProtocol(19, 6, typeof(ActionResult));
        mSocketManager.RegisterCallback(19, 6, FinishPalaceCallBack, true);

        mSocketManager.RegisterProtocol(19, 7, typeof(ActionResult));
        mSocketManager.RegisterCallback(19, 7, StarAutoBreakCallBack, true);

        mSocketManager.RegisterProtocol(19, 8, typeof(ActionResult));
        mSocketManager.RegisterCallback(19, 8, StopAutoBreakCallBack, true);

        AllPalaceMap = new List<PalaceMapValue>();
    }
    #region 获取界面信息
    /// <summary>
    /// This is filled only by the list callback and changed in place by the reset, revive and auto
    /// callbacks. PalaceMapValue is modified through list indexing, so it is a reference type, and
    /// any view holding these entries sees the changed counters without another fetch.
    /// </summary>
    public List<PalaceMapValue> AllPalaceMap;
    private void GetViewInfoCallBack(ASObject response, ASObject request)
    {
        ResultPalaceListValue data = response["data"] as ResultPalaceListValue;
        if (ActionResult.Check(data.actionResult))
        {
            // On success the cache is replaced wholesale; when listValue is null it stays empty
            // and no observer is notified.
            AllPalaceMap.Clear();
            if (data.listValue != null)
            {
                for (int i = 0; i < data.listValue.Length; i++)
                {
                    AllPalaceMap.Add(data.listValue[i]);
                }
                // Both events carry this same list instance rather than a copy.
                NotifyAnObserver("Get_palace_list_succee", AllPalaceMap);
                NotifyAnObserver("FirstFlag", AllPalaceMap);
            }
        }

    }

    public void RequestOpenPalaceView()
    {
        // The request has no body; the reply replaces the whole cache in GetViewInfoCallBack.
        mSocketManager.PushMessage(19, 1, null);
    }
    #endregion

    #region  战斗每次进入界面调用
    /// <summary>
    /// 请求进入地宫关卡
    /// </summary>
    private void GetEnterPalaceCallBack(ASObject response,ASObject request)
    {
        ResultPalaceDataValue data = response["data"] as ResultPalaceDataValue;
        if(ActionResult.Check(data.actionResult))
        {
            // The entered floor's data goes straight to observers and is not stored in
            // AllPalaceMap.
            NotifyAnObserver("Enter_palace", data.listValue);
        }
    }

    public void RequestEnterPalace(int id)
    {
        ASObject request = new ASObject();
        request["mausoleum_id"] = id;
        mSocketManager.PushMessage(19, 2, request);
    }
    #endregion

    #region 重置奖励
    /// <summary>
    /// The server reply does not carry the id, so the last requested id is stored here; overlapping
    /// reset requests would update the wrong floor.
    /// </summary>
    int resetMapId;
    private void ResetPalaceCallBack(ASObject response, ASObject request)
    {
        ActionResult data = response["data"] as ActionResult;
        if (ActionResult.Check(data))
        {
            for (int i = 0; i < AllPalaceMap.Count; i++)
            {
                if (AllPalaceMap[i].mausoleum_id == resetMapId)
                {
                    // Free resets are used up first; after that each reset raises buy_proc, capped
                    // at 3.
                    if (AllPalaceMap[i].free_time <= 0)
                    {
                        // Example: free_time 0 and buy_proc 2 gives buy_proc 3, and a further
                        // reset leaves it at 3; free_time 2 drops to 1 and buy_proc is unchanged.
                        if (AllPalaceMap[i].buy_proc < 3)
                        {
                            AllPalaceMap[i].buy_proc += 1;
                        }
                        else
                        {
                            AllPalaceMap[i].buy_proc = 3;
                        }
                    }
                    else
                    {
                        AllPalaceMap[i].free_time -= 1;
                    }
                    break;
                }
            }
            // This is sent after every successful reset, even when resetMapId matched no cached
            // entry.
            NotifyAnObserver("Reset_back", null);
        }
    }
    public void RequstReset(int id)
    {
        ASObject request = new ASObject();
        // The id is stored before the push so that it is already set when the reply is handled.
        resetMapId = id;
        request["mausoleum_id"] = id;
        mSocketManager.PushMessage(19, 3, request);
    }
    #endregion
    #region 重置复活
    int relifeMapId;
    private void ReLivePalaceCallBack(ASObject response, ASObject request)
    {
        ActionResult data = response["data"] as ActionResult;
        if (ActionResult.Check(data))
        {
            for (int i = 0; i < AllPalaceMap.Count; i++)
            {
                // Matching uses relifeMapId, which RequstReLive sets, so the revive counter goes
                // to the most recently requested floor.
                if (AllPalaceMap[i].mausoleum_id == relifeMapId)
                {
                    // buy_life counts revives locally and has no upper limit here.
                    AllPalaceMap[i].buy_life += 1;
                    break;
                }
            }
            // As with reset, observers are told even when no cached entry matched.
            NotifyAnObserver("Relive_back", null);
        }
    }
    public void RequstReLive(int id)
    {
        ASObject request = new ASObject();
        request["mausoleum_id"] = id;
        relifeMapId = id;
        mSocketManager.PushMessage(19, 5, request);
    }
    #endregion
    #region 这段地图挑战完成
    private void FinishPalaceCallBack(ASObject response, ASObject request)
    {
        ActionResult data = response["data"] as ActionResult;
        if (ActionResult.Check(data))
        {
            // Nothing in the cache changes on finish; observers are only told that the battle was
            // recorded.
            NotifyAnObserver("FinishThisBattle", null);
        }
    }
    public void FinishThisBattle(int id)
    {
        ASObject request = new ASObject();
        request["mausoleum_id"] = id;
        // The finished floor's id is sent but not kept, because the callback updates no local
        // entry.
        mSocketManager.PushMessage(19, 6, request);
    }
    #endregion
    #region 设置自动挑战关卡
    /// <summary>
    /// 设置自动挑战
    /// </summary>
    /// <param name="id">Identifier."levelId"</param>
    public void SetAutoBreak(int id)
    {
        ASObject request = new ASObject();
        request["mausoleum_id"] = id;
        // starId is set here and read back in StarAutoBreakCallBack to choose which entry is
        // flagged.
        starId = id;
        mSocketManager.PushMessage(19, 7, request);
    }

    /// <summary>
    /// Holds the id of the last auto-start request, so the callback can flag that floor.
    /// </summary>
    int starId;
    /// <summary>
    /// 设置自动挑战返回
    /// </summary>
    /// <param name="response">Response.</param>
    /// <param name="request">Request.</param>
    private void StarAutoBreakCallBack(ASObject response, ASObject request)
    {
        ActionResult data = response["data"] as ActionResult;
        if (ActionResult.Check(data))
        {
            if (AllPalaceMap != null)
            {
                for (int i = 0; i < AllPalaceMap.Count; i++)
                {
                    if (AllPalaceMap[i].mausoleum_id == starId)
                    {
                        // Setting is_auto to 1 is what isHasAutoMap and isAuto later read. Only
                        // the first entry with this id is changed.
                        AllPalaceMap[i].is_auto = 1;
                        break;
                    }
                }
            }
            NotifyAnObserver("StarAutoBattle", null);
        }
    }

    /// <summary>
    /// 暂停自动挑战
    /// </summary>
    /// <param name="id">Identifier."levelId"</param>
    public void StopAutoBreak(int id)
    {
        ASObject request = new ASObject();
        request["mausoleum_id"] = id;
        // stopId is set before sending and used by StopAutoBreakCallBack to find the entry.
        stopId = id;
        mSocketManager.PushMessage(19, 8, request);
    }
    int stopId;
    private void StopAutoBreakCallBack(ASObject response, ASObject request)
    {
        ActionResult data = response["data"] as ActionResult;
        if (ActionResult.Check(data))
        {
            if (AllPalaceMap != null)
            {
                for (int i = 0; i < AllPalaceMap.Count; i++)
                {
                    if (AllPalaceMap[i].mausoleum_id == stopId)
                    {
                        // Clearing the flag lets other floors pass the isHasAutoMap test again.
                        AllPalaceMap[i].is_auto = 0;
                        break;
                    }
                }
            }
            NotifyAnObserver("StopAutoBattle", null);
        }
    }

    /// <summary>
    /// True only when a different floor is in auto mode; the floor with the given id is ignored.
    /// </summary>
    public bool isHasAutoMap(int id)
    {
        bool back = false;
        if (AllPalaceMap != null)
        {
            for(int i =0;i< AllPalaceMap.Count;i++)
            {
                // Example: floor A has is_auto 1 and floor B has 0. isHasAutoMap(A) is false, so A
                // may be entered again, while isHasAutoMap(B) is true.
                if(AllPalaceMap[i].mausoleum_id != id && AllPalaceMap[i].is_auto == 1)
                {
                    back = true;
                    break;
                }
            }
            
        }
        return back;
    }

    /// <summary>
    /// AllPalaceMap is not null-checked here, unlike in the other lookups.
    /// </summary>
    public bool isAuto
    {
        get
        {
            // The loop returns true at the first entry whose is_auto is 1, so it answers whether
            // any floor, this one included, is in auto mode.
            foreach(PalaceMapValue data in AllPalaceMap)
            {
                if(data.is_auto == 1)
                    return true;
            }
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Only stores and returns mDescType; nothing in this class reads it.
    /// </summary>
    public int DescType
    {
        get { return mDescType; }
        set { mDescType = value; }
    }


}
