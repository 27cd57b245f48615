/*
 * Client model for the task feature, built on request/reply messages sent through SocketManager
 * under module DEST. Each public request method pushes a command. Each registered callback checks
 * the action result, stores the reply, and notifies observers by event name. Mission definitions
 * are loaded on the first OpenMainTaskView into not-completed dictionaries; the TaskData setter
 * then moves mission ids reported by the server into the completed one. Interior and family lists
 * are cached per ETaskType, each with a countdown. A shared one-second handler ticks these
 * countdowns and re-requests a type's list when its countdown reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TaskModel : Model
{
    #region é™æ?å???
    /// <summary>
    /// Every message carries DEST; the CMD value selects the server command. Open, refresh and
    /// start-mission replies all go to one callback.
    /// </summary>
    private const int DEST = 11;
    private const int CMD_OPEN = 1;
    private const int CMD_GET = 2;
    private const int CMD_OPEN_INTERIOR_FAMILY = 5;
    private const int CMD_REFRESH = 6;
    private const int CMD_START_MISSION = 7;
    private const int CMD_GET_INTERIOR_FAMILY = 8;
    private const int CMD_OPEN_CHEST = 9;
    private const int CMD_GET_CHEST_REWARD = 10;

    private const string TASK_ID = "task_id";
    private const string TYPE = "type";
    private const string BUY = "buy";
    private const string ID = "id";
    #endregion

    #region ç§?æ¨¡å?
    private SocketManager mSocketManager;
    private PresultCastleListValue mChestDataCache;
    /// <summary>
    /// One entry per ETaskType, null until a reply for that type has arrived.
    /// </summary>
    private Dictionary<ETaskType, NeiZhengListValue> mDicTaskDataCahe;
    /// <summary>
    /// Remaining countdown per type; null means no countdown is kept for that type.
    /// </summary>
    private Dictionary<ETaskType, TimeValue> mDicCountTime;
    private ETaskType mCurTaskType;
    /// <summary>
    /// Set by SetXmlData so the mission dictionaries are built only once.
    /// </summary>
    private bool isSecondInit;
    private RresultTaskListValue mTaskData;
    /// <summary>
    /// Missions whose ids have not yet appeared in getList or gotList; entries move out of it
    /// through the TaskData setter.
    /// </summary>
    private Dictionary<int, XmlMission> mDicXmlNoCom;
    /// <summary>
    /// æ­£åœ¨å¯¹åº”åŸŽå¸‚çš„æ‰€æœ‰ä»»åŠ¡
    /// </summary>
    private Dictionary<int, XmlMission> mDicXmlNoComCity;
    /// <summary>
    /// Missions listed in the latest getList: ids from both lists are moved in, then gotList ids
    /// are removed again.
    /// </summary>
    private Dictionary<int, XmlMission> mDicXmlCom;
    /// <summary>
    /// Largest mission_belong found by SetXmlData, starting from 0.
    /// </summary>
    private int MAX_TYPE_NUM;
    #endregion

    #region åˆ?å§‹å?
    public TaskModel()
    {
        mTaskData = new RresultTaskListValue();
        mDicTaskDataCahe = new Dictionary<ETaskType, NeiZhengListValue>();
        mDicCountTime = new Dictionary<ETaskType, TimeValue>();
        // Every enum value gets a null entry up front, so indexer reads in GetTaskCache and the
        // callbacks never meet a missing key.
        foreach (ETaskType type in Enum.GetValues(typeof(ETaskType)))
        {
            mDicTaskDataCahe.Add(type, null);
            mDicCountTime.Add(type, null);
        }
        mSocketManager = SocketManager.GetInstance();
        // Each command registers the reply type to decode and the callback that handles it.
        mSocketManager.RegisterProtocol(DEST, CMD_OPEN, typeof(RresultTaskListValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN, OpenMainTaskViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_GET, typeof(RresultTaskListValue));
        mSocketManager.RegisterCallback(DEST, CMD_GET, GetRewardCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_INTERIOR_FAMILY, typeof(ResultNeiZhengListValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_INTERIOR_FAMILY, OpenInteriorTaskViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_REFRESH, typeof(ResultNeiZhengListValue));
        mSocketManager.RegisterCallback(DEST, CMD_REFRESH, OpenInteriorTaskViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_START_MISSION, typeof(ResultNeiZhengListValue));
        mSocketManager.RegisterCallback(DEST, CMD_START_MISSION, OpenInteriorTaskViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_GET_INTERIOR_FAMILY, typeof(ResultNeiZhengListValue));
        mSocketManager.RegisterCallback(DEST, CMD_GET_INTERIOR_FAMILY, GetInteriorTaskCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_CHEST, typeof(PresultCastleListValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_CHEST, OpenChestTaskViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_GET_CHEST_REWARD, typeof(PresultCastleListValue));
        mSocketManager.RegisterCallback(DEST, CMD_GET_CHEST_REWARD, GetChestRewardCallBack, true);
    }

    public PresultCastleListValue ChestDataCache
    {
        get
        {
            return mChestDataCache;
        }
    }
    private void SetTaskCountTime(ETaskType type, int countTime)
    {
        if (mDicCountTime.ContainsKey(type))
        {
            // With no family, the family countdown is cleared and the timer handler is left as it
            // is.
            if (type == ETaskType.Family && GlobalModel.GetUser().family_id == 0)
            {
                mDicCountTime[type] = null;
                return;
            }
            if (mDicCountTime[type] == null)
            {
                mDicCountTime[type] = new TimeValue(countTime);
            }
            else
            {
                mDicCountTime[type].SetTime(countTime);
            }
            // One CounterRefresh handler serves every type. It is removed, then re-added with
            // arguments 1 and -1 only for a nonzero countdown. A zero countdown re-requests the
            // list at once, and that reply comes back through this method.
            UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
            if (countTime != 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(CounterRefresh, 1,-1);
            }
            else
            {
                OpenInteriorTaskView(type);
            }
        }
    }

    public NeiZhengListValue GetTaskCache(ETaskType type)
    {
        // Returns null for a type whose reply has not arrived, because the constructor stored null
        // for each type.
        if (mDicTaskDataCahe != null)
        {
            return mDicTaskDataCahe[type];
        }
        else {
            return null;
        }
    }

    public RresultTaskListValue TaskData
    {
        get { return mTaskData; }
        // Needs SetXmlData to have run. Example: getList {3} and gotList {5} move 3 and 5 into
        // completed, then 5 is removed, leaving completed {3} and neither id in the not-completed
        // dictionaries.
        private set
        {
            mTaskData = value;
            UpdataXmlNoComData(value.getList);
            UpdataXmlNoComData(value.gotList);
            UpdataXmlCompleted(value.gotList);
        }
    }

    public Dictionary<int, XmlMission> DicXmlNoCompleted
    {
        get
        {
            return mDicXmlNoCom;
        }
    }

    public Dictionary<int, XmlMission> DicXmlNoCompletedCity
    {
        get
        {
            return mDicXmlNoComCity;
        }
    }

    public Dictionary<int, XmlMission> DicXmlCompleted
    {
        get
        {
            return mDicXmlCom;
        }
    }

    public int MaxTypeNum
    {
        get
        {
            return MAX_TYPE_NUM;
        }
    }

    private void SetXmlData()
    {
        isSecondInit = true;
        List<XmlMission> list = XmlModel.GetAll<XmlMission>();
        // Sorted by mission_belong, then mission_order. For example, belong 1 order 5 comes before
        // belong 2 order 1.
        list.Sort(SortMission);
        mDicXmlNoCom = new Dictionary<int, XmlMission>();
        mDicXmlNoComCity = new Dictionary<int, XmlMission>();
        foreach (XmlMission xml in list)
        {
            // Add throws if two definitions share a mission_number.
            mDicXmlNoCom.Add(xml.mission_number, xml);
            if (xml.mission_belong > MAX_TYPE_NUM)
            {
                MAX_TYPE_NUM = xml.mission_belong;
            }
        }
        // The same missions are re-sorted by mission_order alone to fill the city dictionary.
        list.Sort(SortMissionCity);
        foreach (XmlMission xml in list)
        {
            mDicXmlNoComCity.Add(xml.mission_number, xml);
        }
        // Starts empty and is filled only through the TaskData setter.
        mDicXmlCom = new Dictionary<int, XmlMission>();
    }

    private void UpdataXmlCompleted(int[] data)
    {
        if (data == null)
        {
            return;
        }
        for (int i = 0; i < data.Length; i++)
        {
            // Ids not present are ignored.
            if (mDicXmlCom.ContainsKey(data[i]))
            {
                mDicXmlCom.Remove(data[i]);
            }
        }
    }

    private void UpdataXmlNoComData(int[] data)
    {
        if (data == null)
        {
            return;
        }
        for (int i = 0; i < data.Length; i++)
        {
            // An id leaves mDicXmlNoCom in the same step it enters mDicXmlCom, so a repeated id is
            // not added twice.
            if (mDicXmlNoCom.ContainsKey(data[i]))
            {
                mDicXmlCom.Add(data[i], mDicXmlNoCom[data[i]]);
                mDicXmlNoCom.Remove(data[i]);
            }
            // The city dictionary only drops the id; nothing is added elsewhere for it.
            if (mDicXmlNoComCity.ContainsKey(data[i]))
            {
                mDicXmlNoComCity.Remove(data[i]);
            }
        }
    }

    /// <summary>
    /// èŽ·å–å·²å®Œæˆä»»åŠ¡é›†åˆ
    /// </summary>
    public List<XmlMission> GetCompletedData()
    {
        List<XmlMission> missions = new List<XmlMission>();
        foreach (KeyValuePair<int, XmlMission> keyValue in mDicXmlCom)
        {
            missions.Add(keyValue.Value);
        }
        // Sorting by mission_order alone mixes missions of different groups.
        missions.Sort(SortMissionCity);
        return missions;
    }

    /// <summary>
    /// æŽ’åº?
    /// </summary>
    private int SortMission(XmlMission left, XmlMission right)
    {
        if (left.mission_belong == right.mission_belong)
        {
            return left.mission_order.CompareTo(right.mission_order);
        }
        return left.mission_belong.CompareTo(right.mission_belong);
    }

    private int SortMissionCity(XmlMission left, XmlMission right)
    {
        return left.mission_order.CompareTo(right.mission_order);
    }
    #endregion

    #region æ‰“å¼€ä¸»ç•Œé?¢ ä»»åŠ¡æŽ¥å??ï¼Œä»»åŠ¡è¿›åº¦
    public void OpenMainTaskView()
    {
        // The TaskData setter needs these dictionaries, so they are built before the first
        // request.
        if (!isSecondInit)
        {
            SetXmlData();
        }
        mSocketManager.PushMessage(DEST, CMD_OPEN, null);
    }

    private void OpenMainTaskViewCallBack(ASObject response, ASObject request)
    {
        RresultTaskListValue data = response["data"] as RresultTaskListValue;
        if (ActionResult.Check(data.actionResult, false, true))
        {
            // The setter runs before notifying, so observers see the updated dictionaries.
            TaskData = data;
            NotifyAnObserver("GetViewInfo", data);
        }
    }
    #endregion

    #region é¢?å?–ä»»åŠ¡å¥–åŠ?
    public void GetReward(int task_id)
    {
        ASObject request = new ASObject();
        request[TASK_ID] = task_id;
        mSocketManager.PushMessage(DEST, CMD_GET, request);
    }

    private void GetRewardCallBack(ASObject response, ASObject request)
    {
        RresultTaskListValue data = response["data"] as RresultTaskListValue;
        if (ActionResult.Check(data.actionResult, false, true))
        {
            TaskData = data;
            NotifyAnObserver("GetReward", data);
        }
    }
    #endregion

    #region æ‰“å¼€å†?æ”¿ç•Œé?¢
    public void OpenInteriorTaskView(ETaskType type = ETaskType.Interior)
    {
        ASObject request = new ASObject();
        // Replies do not carry the type, so callbacks read it back from the matching request.
        mCurTaskType = type;
        request[TYPE] = (int)type;
        mSocketManager.PushMessage(DEST, CMD_OPEN_INTERIOR_FAMILY, request);
    }

    private void OpenInteriorTaskViewCallBack(ASObject response, ASObject request)
    {
        ResultNeiZhengListValue data = response["data"] as ResultNeiZhengListValue;
        if (ActionResult.Check(data.actionResult, false, true))
        {
            // Cache, countdown and event all use this type. Refresh and start-mission replies
            // therefore raise the same OPEN_TYPE event as opening.
            ETaskType type = (ETaskType)Convert.ToInt32(request[TYPE]);
            mDicTaskDataCahe[type] = data.data;
            SetTaskCountTime(type, data.data.count_time);
            NotifyAnObserver(TaskEventType.OPEN_TYPE(type), data.data);
        }
    }
    #endregion

    #region å?·æ–°å†?æ”¿
    public void RefreshInteriorTask(ETaskType type = ETaskType.Interior, int buy = 1 )
    {
        ASObject request = new ASObject();
        mCurTaskType = type;
        request[TYPE] = (int)type;
        // buy defaults to 1.
        request[BUY] = buy;
        mSocketManager.PushMessage(DEST, CMD_REFRESH, request);
    }
    #endregion

    #region æŽ¥å?—ä»»åŠ?
    public void AcceptInteriorTask(ETaskType type = ETaskType.Interior , int id = 1)
    {
        ASObject request = new ASObject();
        mCurTaskType = type;
        request[TYPE] = (int)type;
        request[ID] = id;
        mSocketManager.PushMessage(DEST, CMD_START_MISSION, request);
    }
    #endregion

    #region é€’è¡¥
    public void GetInteriorTask(ETaskType type = ETaskType.Interior, int id = 1)
    {
        ASObject request = new ASObject();
        mCurTaskType = type;
        request[TYPE] = (int)type;
        request[ID] = id;
        mSocketManager.PushMessage(DEST, CMD_GET_INTERIOR_FAMILY, request);
    }

    private void GetInteriorTaskCallBack(ASObject response, ASObject request)
    {
        ResultNeiZhengListValue data = response["data"] as ResultNeiZhengListValue;
        if (ActionResult.Check(data.actionResult, false, true))
        {
            ETaskType type = (ETaskType)Convert.ToInt32(request[TYPE]);
            // Same caching as the open callback, but observers receive GET_REWARD_TYPE instead.
            mDicTaskDataCahe[type] = data.data;
            SetTaskCountTime(type, data.data.count_time);
            NotifyAnObserver(TaskEventType.GET_REWARD_TYPE(type), data.data);
        }
    }
    #endregion

    #region æˆ˜æ–—å®ç®±ä»»åŠ¡

    public void OpenChestTaskView()
    {
        mSocketManager.PushMessage(DEST, CMD_OPEN_CHEST, null);
    }

    private void OpenChestTaskViewCallBack(ASObject response , ASObject request)
    {
        PresultCastleListValue data = response["data"] as PresultCastleListValue;
        if (ActionResult.Check(data.actionResult, false, true))
        {
            // The whole cache is replaced; ChestDataCache stays null until the first chest reply.
            mChestDataCache = data;
            NotifyAnObserver("GetViewChest", data);
        }
    }

    public void GetChestReward(int id)
    {
        ASObject request = new ASObject();
        request[ID] = id;
        mSocketManager.PushMessage(DEST, CMD_GET_CHEST_REWARD, request);
    }

    private void GetChestRewardCallBack(ASObject response, ASObject request)
    {
        PresultCastleListValue data = response["data"] as PresultCastleListValue;
        if (ActionResult.Check(data.actionResult, false, true))
        {
            // A reward reply replaces the same cache that the open reply fills.
            mChestDataCache = data;
            NotifyAnObserver("GetChestReward", data);
        }
    }
    #endregion

    #region ä»»åŠ¡å€’è®¡æ—¶
    private void CounterRefresh()
    {
        // Example: Interior at 2 and Family at 5. One tick gives 1 and 4; the next gives 0 and 3,
        // which removes the handler and re-requests Interior. Family then waits at 3 until a reply
        // with a nonzero countdown re-adds the handler.
        foreach (ETaskType type in Enum.GetValues(typeof(ETaskType)))
        {
            if (mDicCountTime.ContainsKey(type)&&mDicCountTime[type]!=null)
            {
                // The decrement operator's result is written back into the dictionary entry.
                --mDicCountTime[type];
                if (mDicCountTime[type].IsEqualZero())
                {
                    UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
                    OpenInteriorTaskView(type);
                }
            }
        }
    }
    #endregion


}
