/*
 * Wraps the server commands under destination 8 for business, military and world-map soldier
 * technology, recruiting, and arena training and treatment. The constructor registers a response
 * type and callback for each command; public methods push requests, and callbacks check the
 * ActionResult, cache data and notify observers by event name. Arena requests record mCurArenaType
 * before sending, and OpenArenaViewCallBack uses that field to choose the cache slot and event
 * name, so a response is filed under the type requested most recently. Training and speed-up
 * responses both end in OpenArenaViewCallBack, so they refresh the arena data as well.
 */
using System.Collections.Generic;

public class TrainingModel : Model
{
    /// <summary>
    /// Destination id shared by every command this model sends and registers.
    /// </summary>
    private const int DEST = 8;

    private const int CMD_OPEN_BUSY = 1;
    private const int CMD_UPDATE_BUSY = 2;
    private const int CMD_OPEN_MILITARY = 3;
    private const int CMD_UPDATE_MILITARY = 4;
    private const int CMD_OPEN_ARENA = 8;
    private const int CMD_TRAIN = 9;
    private const int CMD_FAST_CD = 10;
    private const int CMD_DELETE = 11;
    private const int CMD_OPEN_MAP_TECH = 12;
    private const int CMD_UP_LEVEL_MAP_TECH = 13;

    private const string BUSY_ID = "business_id";
    private const string TECONOLOGY_ID = "tech_id";
    private const string TYPE = "type";
    private const string S_ID = "sid";
    private const string NUM = "num";
    private const string FAST = "fast";
    private const string ITEM_ID = "item_id";
    private const string BUY = "buy";

    private SocketManager mSocketManager;
    public BusinessValue[] BusinessData;				//商业科技数据缓存
    public MilitaryValue[] MilitaryData;				//军事科技数据缓存
    public PworldSoldierValue[] PworldSoldierData;      //世界地图兵种科技数据缓存
    /// <summary>
    /// Only City training sets this; every arena open or train response resets it to 0.
    /// </summary>
    private int mLastTrainSoldier;                      //招募部队数(判断前后端数量是否一致，然后发送成功 成功的事件)
    private bool mIsFast;                               //是否加速
    private Dictionary<EArenaType, ArenaOpenSoldierValue> mDicArenaDataCahe;//士兵信息缓存，数据可以共享（没有死亡的情况下）

    public ArenaOpenSoldierValue ArenaSoldierCache
    {
        get
        {
            // Returns null until a City open response has filled the slot seeded by the
            // constructor.
            return mDicArenaDataCahe != null ? mDicArenaDataCahe[EArenaType.City] : null;
        }
    }

    public ArenaOpenSoldierValue HospitalSoldierCache
    {
        get
        {
            return mDicArenaDataCahe != null ? mDicArenaDataCahe[EArenaType.Hospital] : null;
        }
    }
    /// <summary>
    /// Written by every arena request before it is sent and read by the response callbacks.
    /// </summary>
    private EArenaType mCurArenaType;                   //士兵训练场类型
    /// <summary>
    /// Set true by RemoveFlag after a successful recruit view response.
    /// </summary>
    public bool isHasRecuit;

    public TrainingModel()
    {
        mDicArenaDataCahe = new Dictionary<EArenaType, ArenaOpenSoldierValue>();

        // Seeds one null slot per EArenaType, so the cache indexers never miss a key.
        foreach (EArenaType type in System.Enum.GetValues(typeof(EArenaType)))
        {
            mDicArenaDataCahe.Add(type, null);
        }

        mSocketManager = SocketManager.GetInstance();

        // Each command gets its response type first, then its callback.
        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_BUSY, typeof(ResultBusinessListValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_BUSY, OpenBusyViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_UPDATE_BUSY, typeof(ActionResult));
        mSocketManager.RegisterCallback(DEST, CMD_UPDATE_BUSY, UpdateBusyCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_MILITARY, typeof(ResultMilitaryValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_MILITARY, OpenMilitaryViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_UPDATE_MILITARY, typeof(ActionResult));
        mSocketManager.RegisterCallback(DEST, CMD_UPDATE_MILITARY, UpdateMilitaryCallBack, true);

        // Commands 6 and 7 are used as literals here and in RequestRescuit and requestZheng.
        mSocketManager.RegisterProtocol(DEST, 6, typeof(ResultCollectionArmyValue));
        mSocketManager.RegisterCallback(DEST, 6, GetViewRecuitCallBack, true);

        mSocketManager.RegisterProtocol(DEST, 7, typeof(ActionResult));
        mSocketManager.RegisterCallback(DEST, 7, ZhengBingCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_ARENA, typeof(ArenaOpenValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_ARENA, OpenArenaViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_TRAIN, typeof(ArenaOpenValue));
        mSocketManager.RegisterCallback(DEST, CMD_TRAIN, TrainSoldierCallBack, true);

        // The speed-up response has the same shape as an open response and reuses its handler.
        mSocketManager.RegisterProtocol(DEST, CMD_FAST_CD, typeof(ArenaOpenValue));
        mSocketManager.RegisterCallback(DEST, CMD_FAST_CD, OpenArenaViewCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_DELETE, typeof(ActionResult));
        mSocketManager.RegisterCallback(DEST, CMD_DELETE, DeleteSoldierCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_MAP_TECH, typeof(PresultWorldSoldierListValue));
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_MAP_TECH, OpenMapTechCallBack, true);

        mSocketManager.RegisterProtocol(DEST, CMD_UP_LEVEL_MAP_TECH, typeof(ActionResult));
        mSocketManager.RegisterCallback(DEST, CMD_UP_LEVEL_MAP_TECH, LevelUpMapTechCallBack, true);
    }

    #region 军事商业科技

    //打开商业科技界面
    public void OpenBusyView()
    {
        mSocketManager.PushMessage(DEST, CMD_OPEN_BUSY, null);
    }

    private void OpenBusyViewCallBack(ASObject response, ASObject request)
    {
        // The listVO array is cached for other readers, and the whole result goes to the
        // "BusinessView" observers.
        ResultBusinessListValue result = response["data"] as ResultBusinessListValue;

        if (ActionResult.Check(result.actionResult))
        {
            BusinessData = result.listVO;
            NotifyAnObserver("BusinessView", result);
        }
    }
    //升级商业科技
    public void UpdateBusy(int id)
    {
        ASObject data = new ASObject();
        data[BUSY_ID] = id;
        mSocketManager.PushMessage(DEST, CMD_UPDATE_BUSY, data);
    }
    //升级军事科技
    public void UpdateMilitary(int id)
    {
        ASObject data = new ASObject();
        data[TECONOLOGY_ID] = id;
        mSocketManager.PushMessage(DEST, CMD_UPDATE_MILITARY, data);
    }

    private void UpdateBusyCallBack(ASObject response, ASObject request)
    {
        ActionResult response_data = response["data"] as ActionResult;

        if (ActionResult.Check(response_data))
        {
            NotifyAnObserver("UpdateBusy", null);
        }
    }

    private void UpdateMilitaryCallBack(ASObject response, ASObject request)
    {
        ActionResult response_data = response["data"] as ActionResult;

        if (ActionResult.Check(response_data))
        {
            NotifyAnObserver("UpdateMilitary", null);
        }
    }

    //打开军事科技界面
    public void OpenMilitaryView()
    {
        mSocketManager.PushMessage(DEST, CMD_OPEN_MILITARY, null);
    }

    private void OpenMilitaryViewCallBack(ASObject response, ASObject request)
    {
        // The listVO array is cached, and observers get the whole result under "TeconologyView".
        ResultMilitaryValue result = response["data"] as ResultMilitaryValue;

        if (ActionResult.Check(result.actionResult))
        {
            MilitaryData = result.listVO;
            NotifyAnObserver("TeconologyView", result);
        }
    }
    #endregion
    
    #region 招募/训练/治疗
    /// <summary>
    /// 打开兵营界面
    /// </summary>
    /// <param name="type">EArenaType枚举</param>
    public void OpenArenaView(EArenaType type)
    {
        ASObject data = new ASObject();
        data[TYPE] = (int)type;
        // Recorded before sending so the callback files the response under this type.
        mCurArenaType = type;
        mSocketManager.PushMessage(DEST, CMD_OPEN_ARENA, data);
    }

    private void OpenArenaViewCallBack(ASObject response, ASObject request)
    {
        ArenaOpenValue value = response["data"] as ArenaOpenValue;
        if (ActionResult.Check(value.actionResult))
        {
            // The response replaces the cached data for the last requested type.
            mDicArenaDataCahe[mCurArenaType] = value.data;
            if (mCurArenaType == EArenaType.City)
                GlobalModel.GetInstance().ArmyValue = value.data;
            GlobalModel.GetInstance().ArmyValue.hospitalArmy = value.data.hospitalArmy;
            GlobalModel.GetInstance().ArmyValue.battleSoldierList = value.data.battleSoldierList;
            // The event name comes from TrainingEventType.OPEN_TYPE for the current type.
            NotifyAnObserver(TrainingEventType.OPEN_TYPE(mCurArenaType), value.data);
            NotifyAnObserver("UPDATE_USER_OVER_POWER", null);
        }

        // Resets on failure too, so a later response doesn't compare against a stale count.
        mLastTrainSoldier = 0;
    }

    /// <summary>
    /// 训练/治疗士兵
    /// </summary>
    /// <param name="sid">士兵的类型</param>
    /// <param name="num">数量</param>
    /// <param name="type">军营类型</param>
    /// <param name="fast">是否为加速操作</param>
    public void TrainSoldier(string sid, int num, EArenaType type = EArenaType.City, int fast = 0)
    {
        ASObject data = new ASObject();
        data[S_ID] = sid;
        data[NUM] = num;
        data[TYPE] = (int)type;
        data[FAST] = fast;
        mCurArenaType = type;
        // Any nonzero fast counts as a speed-up and is later sent as the success payload.
        mIsFast = 0 != fast;

        if (type == EArenaType.City)
        {
            // Only City training records a count to compare against the response.
            mLastTrainSoldier = num;
        }

        mSocketManager.PushMessage(DEST, CMD_TRAIN, data);
    }

    private void TrainSoldierCallBack(ASObject response, ASObject request)
    {
        ArenaOpenValue result = response["data"] as ArenaOpenValue;

        if (ActionResult.Check(result.actionResult, false, false))
        {
            if (mLastTrainSoldier != 0)
            {
                // The response's cold_time is compared with the requested count; e.g. 50 requested
                // and 48 returned shows the count-changed alert with 48 instead of "TrainSuccess".
                if (mLastTrainSoldier != result.actionResult.cold_time)
                {
                    LabelAlert.Show(string.Format(XmlModel.GetLanguage("arena_train_num_change"),result.actionResult.cold_time),null,1.5f, 888);
                }
                else
                    NotifyAnObserver("TrainSuccess", mIsFast);
            }

            // Hospital treatment always reports "TreatSuccess" when the check passes, with the
            // fast flag as payload.
            if (mCurArenaType == EArenaType.Hospital)
            {
                NotifyAnObserver("TreatSuccess", mIsFast);
            }
        }
        
        // Runs whether or not the check passed, refreshing the cached arena data and resetting
        // mLastTrainSoldier.
        OpenArenaViewCallBack(response, request);
    }

    /// <summary>
    /// 加速处理
    /// </summary>
    /// <param name="type">军营类型</param>
    /// <param name="item_id">物品id</param>
    /// <param name="num">物品数量</param>
    public void FastSoldierProcess(EArenaType type = EArenaType.City, int item_id = 0, int num = 0, int buy = 0)
    {
        ASObject data = new ASObject();
        data[ITEM_ID] = item_id;
        data[TYPE] = (int)type;
        data[NUM] = num;
        data[BUY] = buy;
        mCurArenaType = type;
        // The response goes to OpenArenaViewCallBack, as registered for CMD_FAST_CD in the
        // constructor.
        mSocketManager.PushMessage(DEST, CMD_FAST_CD, data);
    }

    /// <summary>
    /// 删除士兵
    /// </summary>
    /// <param name="sid">士兵类型</param>
    /// <param name="num">数量</param>
    public void DeleteSoldier(int sid, int num)
    {
        ASObject data = new ASObject();
        data[S_ID] = sid;
        data[NUM] = num;
        mSocketManager.PushMessage(DEST, CMD_DELETE, data);
    }

    private void DeleteSoldierCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("DeleteSuccess", null);
            // After a deletion the City view is requested again to refresh the cached soldiers.
            OpenArenaView(EArenaType.City);
        }
    }
    #endregion

    #region 世界地图兵种科技
    public void DoOpenMapTech()
    {
        mSocketManager.PushMessage(DEST, CMD_OPEN_MAP_TECH, null);
    }

    private void OpenMapTechCallBack(ASObject response, ASObject request)
    {
        PresultWorldSoldierListValue resultData = response["data"] as PresultWorldSoldierListValue;

        if (ActionResult.Check(resultData.actionResult))
        {
            // Cached for GetTechLevelByID, and observers get the whole result.
            PworldSoldierData = resultData.listvo;
            NotifyAnObserver("WORLD_SOLDIER_TECONOLOGY_VIEW", resultData);
        }
    }

    public void LevelUpMapTech(int id)
    {
        ASObject data = new ASObject();
        // This command uses the literal key "tid" instead of one of the constants above.
        data["tid"] = id;
        mSocketManager.PushMessage(DEST, CMD_UP_LEVEL_MAP_TECH, data);
    }

    private void LevelUpMapTechCallBack(ASObject response, ASObject request)
    {
        ActionResult resultData = response["data"] as ActionResult;

        if (ActionResult.Check(resultData))
        {
            NotifyAnObserver("UPDATE_WORLD_SOLDIER_TECHNOLOGY",null);
        }
    }
    #endregion
    /// <summary>
    /// 应答征兵
    /// </summary>

    private void GetViewRecuitCallBack(ASObject response, ASObject request)
    {
        // On success observers get the recruit result, then the training building's flag is
        // removed.
        ResultCollectionArmyValue result = response["data"] as ResultCollectionArmyValue;

        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("RescuitBing", result);
            RemoveFlag();
        }
    }

    private void RemoveFlag()
    {
        // Nothing happens when no building named "Training" is found, and isHasRecuit stays
        // unchanged.
        UIHomeBuild build = HomeController.GetBuildByName("Training");
        if (build != null)
        {
            CityController.RemoveFlag(build.transform);
            isHasRecuit = true;
        }
    }

    public void RequestRescuit()
    {
        // Records the clicked building id before sending the recruit request.
        ModelManager.GetModel<CityModel>().lastClickBuild = 22000005;
        mSocketManager.PushMessage(DEST, 6, null);
    }

    /// <summary>
    /// 征兵: turns num food into soldiers; on success "ZhengBing" gets the same num.
    /// </summary>
    public void requestZheng(int num)
    {
        ASObject data = new ASObject();
        data[NUM] = num;
        mSocketManager.PushMessage(DEST, 7, data);
    }

    private void ZhengBingCallBack(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            // The count comes from the original request, not from the response.
            NotifyAnObserver("ZhengBing", request[NUM]);
        }
    }

    #region 地图科技

    /// <summary>
    /// Linear scan of the cached world-map tech data; returns 0 when nothing is cached or no entry
    /// has the id.
    /// </summary>
    public int GetTechLevelByID(int id)
    {
        if (PworldSoldierData == null)
            return 0;
        for (int i = 0; i < PworldSoldierData.Length; ++i)
            if (PworldSoldierData[i].tech_id == id)
                return PworldSoldierData[i].cur_level;

        return 0;
    }

    #endregion
}
