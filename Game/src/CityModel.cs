/*
 * Keeps the client-side state of the player's city buildings and exchanges it with the game
 * server. The constructor registers a response type and a callback for each protocol. Request
 * methods send messages through the socket manager, and the matching callbacks update cached state
 * and notify observers by string event names. The building list from the USER_BUILDING reply is
 * the central cache: most lookups, the upgrade countdowns and the per-building level properties
 * read from it, so callers should load it before touching the other features. Upgrade requests
 * pass through a one-at-a-time gate, and wall durability pushes from the server drive the fire and
 * smoke effects in the city.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using LitJson;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;

/// <summary>
/// Holds the city state. Its callbacks all change the same cached objects, so a change made in one
/// callback is seen by every later reader.
/// </summary>
public class CityModel : Model
{
    public int openBuildID;
    /// <summary>
    /// Despite its name, this holds the queue id of the latest RequestSpeedqueue call, not a time
    /// value.
    /// </summary>
    public int lastSubTime;
    /// <summary>
    /// Holds the building id of the latest office-pay or collection request. The office-pay request
    /// stores the town id here.
    /// </summary>
    public int lastClickBuild;
    /// <summary>
    /// Set from paid_status == 0 whenever building info arrives, and set to true after a successful
    /// office-pay reply.
    /// </summary>
    public bool isPaid;
    /// <summary>
    /// True when the latest collection request used proc 1.
    /// </summary>
    public bool isAllGold;
    /// <summary>
    /// Set when an upgrade is requested and read by the reply to find the building whose cached
    /// level is raised. It is reset to 0 after each reply.
    /// </summary>
    public int lastUpGradeBuildID;
    /// <summary>
    /// Upper bound that nowTimeCount is compared against before the client offers to buy another
    /// build queue.
    /// </summary>
    public int maxTimeCount = 1;
    /// <summary>
    /// Current number of build queues. It is copied from the server's maxteam and incremented after
    /// a queue is bought.
    /// </summary>
    public int nowTimeCount = 1;
    /// <summary>
    /// Head id sent in the latest head-change request. A value above 0 tells ChangeNameCallback
    /// that a head change is pending, and the callback resets it to 0.
    /// </summary>
    public int lastHeadId;

    /// <summary>
    /// Server upgrade queue from the latest UPGRADE_QUEUE_LIST reply. Its entries are matched by
    /// qid against the cached cold list.
    /// </summary>
    private UpgradeColdListValue[] mListUpgradeQueue;

    public int addFeng;
    /// <summary>
    /// First entry of the latest successful GET_SAFE_STRENGTH reply.
    /// </summary>
    public TownMapStengthtValue mapStrength;

	/// <summary>
	/// Each protocol is registered twice: RegisterProtocol names the type that response["data"] is
	/// read as, and RegisterCallback names the handler for the reply.
	/// </summary>
	public CityModel()
	{
        // The field initializer on mSocketManager runs before this constructor body, so this
        // assignment is the value that stays.
        mSocketManager = SocketManager.GetInstance();
        // SET_NAME carries both nickname and head changes, so one callback, ChangeNameCallback,
        // handles both replies.
        mSocketManager.RegisterProtocol(Protocol.USER_MODULE_ID, Protocol.SET_NAME, typeof(ActionResult));
        mSocketManager.RegisterProtocol(Protocol.USER_MODULE_ID, Protocol.SET_PUSH, typeof(ResultLoginGameValue));
        mSocketManager.RegisterProtocol(Protocol.USER_MODULE_ID, Protocol.SET_PUSH_STATUS, typeof(ActionResult));

        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.USER_BUILDING, typeof(ResultBuildingValue));
        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.UPGRADE_BUILDING, typeof(BuildUpLevelValue));
        
        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.GET_OFFICE_PAID_GOLD, typeof(ActionResult));
        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.COLD_QUEUE_SPEEDUP, typeof(ActionResult));

        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.ADDBUILDQUEUE, typeof(ActionResult));
        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.COLLECT_RESOURCE, typeof(ActionResult));
        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.REPAIR, typeof(ActionResult));
        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.FREE_ACTIONS, typeof(ResultFreeActionListValue));
        mSocketManager.RegisterProtocol(Protocol.BIG_MAP_MODULE_ID, Protocol.REFRESHRESOURCE, typeof(ActionResult));
        mSocketManager.RegisterProtocol(Protocol.RESOURCES_MODULE_ID, Protocol.UPGRADE_QUEUE_LIST, typeof(CityUpgradeQueueListValue));
        mSocketManager.RegisterProtocol(Protocol.MAP_MODULE_ID, Protocol.GET_SAFE_STRENGTH, typeof(TownPresultMapStengthtValue));
        mSocketManager.RegisterProtocol(Protocol.MEMBER_MODULE_ID, Protocol.PUSHDURABILITY, typeof(ReturnPushResourceValue));

        mSocketManager.RegisterCallback(Protocol.USER_MODULE_ID, Protocol.SET_NAME, new SocketCallback(ChangeNameCallback), true);
        mSocketManager.RegisterCallback(Protocol.USER_MODULE_ID, Protocol.SET_PUSH, new SocketCallback(SetPushCallback));

        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.USER_BUILDING, new SocketCallback(BuildingInfoCallback));
        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.UPGRADE_BUILDING, new SocketCallback(UpGradeBuildingCallback));

        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.GET_OFFICE_PAID_GOLD, new SocketCallback(GetOfficePaidCallback));
        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.COLD_QUEUE_SPEEDUP, new SocketCallback(SpeedqueueCallback));

        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.ADDBUILDQUEUE, new SocketCallback(AddbuildqueueCallback));
        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.COLLECT_RESOURCE, new SocketCallback(CollectionProcCallback));
        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.REPAIR, new SocketCallback(RepairBuilingCallback));
        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.FREE_ACTIONS, new SocketCallback(FreeActionCallback));
        // This registration sets callInMainThread to false. Its handler only notifies observers.
        mSocketManager.RegisterCallback(Protocol.BIG_MAP_MODULE_ID, Protocol.REFRESHRESOURCE, new SocketCallback(GetRefreshBigMapResourceCallback), callInMainThread: false);
        mSocketManager.RegisterCallback(Protocol.RESOURCES_MODULE_ID, Protocol.UPGRADE_QUEUE_LIST, new SocketCallback(GetCityUpgradeQueueCallback));
        mSocketManager.RegisterCallback(Protocol.MAP_MODULE_ID, Protocol.GET_SAFE_STRENGTH, new SocketCallback(GetTownMapStengtheCallback));

        mSocketManager.RegisterCallback(Protocol.MEMBER_MODULE_ID, Protocol.PUSHDURABILITY, new SocketCallback(PushDurabilityChangeCallback));

        // OnRepairWall runs again whenever the wall model posts "Update_Wall_Repair_Data", which
        // keeps the fire and smoke effects in step with wall repairs.
        mWallModel = ModelManager.GetModel<WallModel>();
        mWallModel.AddObserver("Update_Wall_Repair_Data", OnRepairWall);
	}


    #region City Build
    /// <summary>
    /// Returns 0 when building info has not loaded or the building is missing from it. The nine
    /// level properties below follow the same pattern.
    /// </summary>
    public int townLevel
    {
        get
        {
            if (townValue == null)
                return 0;
            return townValue.clv;
        }
    }

    public int campLevel
    {
        get
        {
            if (campValue == null)
                return 0;
            return campValue.clv;
        }
    }

    public int meetingLevel
    {
        get
        {
            if (meetingValue == null)
                return 0;
            return meetingValue.clv;
        }
    }

    public int warHallLevel
    {
        get
        {
            if (warHallValue == null)
                return 0;
            return warHallValue.clv;
        }
    }

    public int trainingLevel
    {
        get
        {
            if (trainingValue == null)
                return 0;
            return trainingValue.clv;
        }
    }

    public int storageLevel
    {
        get
        {
            if (storageValue == null)
                return 0;
            return storageValue.clv;
        }
    }

    public int farmLevel
    {
        get
        {
            if (farmValue == null)
                return 0;
            return farmValue.clv;
        }
    }

    public int smithyLevel
    {
        get
        {
            if (smithyValue == null)
                return 0;
            return smithyValue.clv;
        }
    }

    public int marketLevel
    {
        get
        {
            if (marketValue == null)
                return 0;
            return marketValue.clv;
        }
    }

    public int wallLevel
    {
        get
        {
            if (wallValue == null)
                return 0;
            return wallValue.clv;
        }
    }
    
    /// <summary>
    /// Resolved lazily: the config entry keyed "Town" gives the id, and that id is looked up in the
    /// cached building list. A config entry with that key must exist. While the building is missing
    /// the result stays null, so later reads try again.
    /// </summary>
    public BuildingValue townValue
    {
        get
        {
            if (mTownValue == null)
            {
                // The stored object is the element inside mBuildsCache.blist itself, so the level
                // bump in UpGradeBuildingCallback shows up here without a reload.
                mTownValue = GetBuildDataById(GetXmlByName("Town").id);
            }
            return mTownValue;
        }
    }

    public BuildingValue campValue
    {
        get
        {
            if (mCampValue == null)
            {
                mCampValue = GetBuildDataById(GetXmlByName("Camp").id);
            }
            return mCampValue;
        }
    }

    public BuildingValue meetingValue
    {
        get
        {
            if (mMeetingValue == null)
            {
                mMeetingValue = GetBuildDataById(GetXmlByName("Meeting").id);
            }
            return mMeetingValue;
        }
    }

    public BuildingValue warHallValue
    {
        get
        {
            if (mWarHallValue == null)
            {
                mWarHallValue = GetBuildDataById(GetXmlByName("WarHall").id);
            }
            return mWarHallValue;
        }
    }

    public BuildingValue trainingValue
    {
        get
        {
            if (mTrainingValue == null)
            {
                mTrainingValue = GetBuildDataById(GetXmlByName("Training").id);
            }
            return mTrainingValue;
        }
    }

    public BuildingValue storageValue
    {
        get
        {
            if (mStorageValue == null)
            {
                mStorageValue = GetBuildDataById(GetXmlByName("Storage").id);
            }
            return mStorageValue;
        }
    }

    public BuildingValue farmValue
    {
        get
        {
            if (mFarmValue == null)
            {
                mFarmValue = GetBuildDataById(GetXmlByName("Farm").id);
            }
            return mFarmValue;
        }
    }

    public BuildingValue smithyValue
    {
        get
        {
            if (mSmithyValue == null)
            {
                mSmithyValue = GetBuildDataById(GetXmlByName("Smithy").id);
            }
            return mSmithyValue;
        }
    }

    public BuildingValue marketValue
    {
        get
        {
            if (mMarketValue == null)
            {
                mMarketValue = GetBuildDataById(GetXmlByName("Market").id);
            }
            return mMarketValue;
        }
    }

    /// <summary>
    /// Follows the same lazy pattern as townValue, keyed "Wall". The result is cleared whenever new
    /// building info arrives.
    /// </summary>
    public BuildingValue wallValue
    {
        get
        {
            if (mWallValue == null)
            {
                mWallValue=GetBuildDataById(GetXmlByName("Wall").id);
            }
            return mWallValue;
        }
    }

    /// <summary>
    /// Plain storage behind MeetingCount and ProductionCenterCount. No code here derives these
    /// values.
    /// </summary>
    private int mMeetingCount;
    private int mProductionCenterCount;



    public int MeetingCount
    {
        set
        {
            mMeetingCount = value;
        }
        get
        {
            return mMeetingCount;
        }
    }

    public int ProductionCenterCount
    {
        set
        {
            mProductionCenterCount = value;
        }
        get
        {
            return mProductionCenterCount;
        }
    }

    #endregion



    #region Xml
    /// <summary>
    /// Cache for the ten building properties above. BuildingInfoCallback sets them all back to null
    /// so they are looked up again in the new list.
    /// </summary>
    private BuildingValue mTownValue;
    private BuildingValue mCampValue;
    private BuildingValue mMeetingValue;
    private BuildingValue mWarHallValue;
    private BuildingValue mTrainingValue;
    private BuildingValue mStorageValue;
    private BuildingValue mFarmValue;
    private BuildingValue mSmithyValue;
    private BuildingValue mMarketValue;
    private BuildingValue mWallValue;

    /// <summary>
    /// Null means the building config has not been read yet. Every accessor below calls InitXmlList
    /// first in that case.
    /// </summary>
    private List<XmlBuild> mOpenPoints;
    /// <summary>
    /// Lowest and highest open_point among config entries that have both an open point and a guide
    /// step, filled in by InitXmlList.
    /// </summary>
    private int mMinGuidePoint;
    private int mMaxGuidePoint;

    public List<XmlBuild> OpenPoints
    {
        get
        {
            if (mOpenPoints == null) InitXmlList();
            return mOpenPoints;
        }
    }

    /// <summary>
    /// If no config entry has both an open point and a guide step, this stays Config.MaxLevel and
    /// maxGuidePoint stays 0.
    /// </summary>
    public int minGuidePoint
    {
        get
        {
            if (mOpenPoints == null) InitXmlList();
            return mMinGuidePoint;
        }
    }

    public int maxGuidePoint
    {
        get
        {
            if (mOpenPoints == null) InitXmlList();
            return mMaxGuidePoint;
        }
    }

    /// <summary>
    /// Does a linear search and returns the first entry whose key matches, or null if none matches.
    /// </summary>
    public XmlBuild GetXmlByName(string name)
    {
        if (mOpenPoints == null) InitXmlList();
        foreach (var buile in mOpenPoints)
        {
            if (buile.key == name)
            {
                return buile;
            }
        }
        return null;
    }

    /// <summary>
    /// Does a linear search by config id and returns null when nothing matches.
    /// </summary>
    public XmlBuild GetXmlById(int id)
    {
        if (mOpenPoints == null) InitXmlList();
        foreach (var item in mOpenPoints)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every entry opened at the given point, in config order. The queue is empty when
    /// nothing matches.
    /// </summary>
    public Queue<XmlBuild> GetXmlByPoint(int point)
    {
        if (mOpenPoints == null) InitXmlList();
        Queue<XmlBuild> result = new Queue<XmlBuild>();
        foreach (var item in mOpenPoints)
        {
            if (item.open_point == point)
            {
                result.Enqueue(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Example: for entries (open_point 3, guide_step 1), (7, 2) and (5, 0), min becomes 3 and max
    /// becomes 7. The point 5 is ignored because its guide_step is 0.
    /// </summary>
    private void InitXmlList()
    {
        mOpenPoints = XmlModel.GetAll<XmlBuild>();
        // Starting the minimum at Config.MaxLevel and the maximum at 0 lets the first qualifying
        // entry replace both values.
        mMinGuidePoint = Config.MaxLevel;
        mMaxGuidePoint = 0;
        foreach (var item in mOpenPoints)
        {
            if (item.open_point > 0 && item.guide_step > 0)
            {
                if (item.open_point < mMinGuidePoint)
                {
                    mMinGuidePoint = item.open_point;
                }
                if (item.open_point > mMaxGuidePoint)
                {
                    mMaxGuidePoint = item.open_point;
                }
            }
        }
    }
    #endregion

    #region 61100
    private SocketManager mSocketManager = null;
    #endregion

    #region Building Info 3_1
    /// <summary>
    /// Stays null until the first successful USER_BUILDING reply. SpeedqueueCallback,
    /// AddbuildqueueCallback, StartUpdateTime and UpdateTime dereference it, so building info must
    /// load first.
    /// </summary>
    private ResultBuildingValue mBuildsCache;
    /// <summary>
    /// List of free actions from the latest successful FREE_ACTIONS reply.
    /// </summary>
    private FreeBuildActionListValue[] mFreeCache;

    public ResultBuildingValue buildsCache
    {
        get
        {
            return mBuildsCache;
        }
    }

    public FreeBuildActionListValue[] freeCache
    {
        get
        {
            return mFreeCache;
        }
    }

    /// <summary>
    /// Returns the list element itself, not a copy, so callers that change it change the cache. It
    /// returns null before the cache loads or when the id is missing.
    /// </summary>
    public BuildingValue GetBuildDataById(int id)
    {
        if (mBuildsCache != null && mBuildsCache.blist != null)
        {
            foreach (var item in mBuildsCache.blist)
            {
                if (item.bid == id)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns 0 both for a missing building and before building info has loaded.
    /// </summary>
    public int GetBuildLevelById(int id)
    {
        if (mBuildsCache != null && mBuildsCache.blist != null)
        {
            foreach (var item in mBuildsCache.blist)
            {
                if (item.bid == id)
                {
                    return item.clv;
                }
            }
        }
        return 0;
    }
    #endregion

    #region Change Name 1_3

    /// <summary>
    /// Empty means no name change is pending. ChangeNameCallback uses this to tell a name reply
    /// from a head reply.
    /// </summary>
    public string lastNiceName = string.Empty;

    /// <summary>
    /// Stores the nickname before sending, because the reply handler reads it back from this field
    /// rather than from the request.
    /// </summary>
    public void RequsetChangeName(string nickname)
    {
        ASObject request = new ASObject();
        lastNiceName = nickname;
        request["nickname"] = lastNiceName;
        mSocketManager.PushMessage(Protocol.USER_MODULE_ID, Protocol.SET_NAME, request);
    }



    /// <summary>
    /// 设置头像
    /// </summary>
    /// <param name="headid">头像ID</param>
    public void RequsetChangeHead(int headid)
    {
        // The request goes out on SET_NAME with a "headid" key, so its reply also lands in
        // ChangeNameCallback.
        ASObject request = new ASObject();
        lastHeadId = headid;
        request["headid"] = lastHeadId;
        mSocketManager.PushMessage(Protocol.USER_MODULE_ID, Protocol.SET_NAME, request);
    }

    /// <summary>
    /// The name branch is checked first: if both a name and a head change are pending, a success
    /// applies the name and leaves the head pending. On failure only one of them is cleared, the
    /// name if it is set and otherwise the head.
    /// </summary>
    private void ChangeNameCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, showError: true, showSuccess: true))
        {
            if (lastNiceName != string.Empty)
            {
                GlobalModel.GetUser().nickname = lastNiceName;
                lastNiceName = string.Empty;
                NotifyAnObserver("ChangeName");
            }
            else if (lastHeadId > 0)
            {
                GlobalModel.GetUser().avatarID = lastHeadId;
                lastHeadId = 0;
                NotifyAnObserver("ChangeHead");
            }
        }
        else if (lastNiceName != string.Empty)
        {
            lastNiceName = string.Empty;
        }
        else
        {
            lastHeadId = 0;
        }
    }
    #endregion

    #region Set Push 1_5

    public bool isFirst = true;

    /// <summary>
    /// Asks for the push settings with no payload. The reply's list reaches observers as
    /// "SET_PUSH".
    /// </summary>
    public void RequsetSetPush()
    {
        mSocketManager.PushMessage(Protocol.USER_MODULE_ID, Protocol.SET_PUSH);
    }

    private void SetPushCallback(ASObject response, ASObject request)
    {
        ResultLoginGameValue result = response["data"] as ResultLoginGameValue;
        if (ActionResult.Check(result.actionResult))
        {
            NotifyAnObserver("SET_PUSH", result.listValue);
        }
    }
    #endregion

    #region Set Push Status 1_6
    /// <summary>
    /// The batch flag is sent as 1 or 0, and flag is sent under the key "val".
    /// </summary>
    public void RequestSetPush(int id, int flag, bool isBatch = false)
    {
        ASObject request = new ASObject();
        request["id"] = id;
        request["val"] = flag;
        request["batch"] = isBatch ? 1 : 0;
        mSocketManager.PushMessage(Protocol.USER_MODULE_ID, Protocol.SET_PUSH_STATUS, request);
    }
    #endregion

    #region Get Building Info 3_1
    /// <summary>
    /// With isCache true and a loaded cache, observers get "GetBuildInfo" right away with the
    /// cached value. Otherwise the same event fires later from BuildingInfoCallback.
    /// </summary>
    public void RequsetBuildingInfo(bool isCache = true)
    {
        if (isCache == false || mBuildsCache == null)
        {
            mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.USER_BUILDING);
        }
        else
        {
            NotifyAnObserver("GetBuildInfo", mBuildsCache);
        }
    }

    /// <summary>
    /// Replaces the whole building cache. Any cached BuildingValue references from before no longer
    /// point into the current list.
    /// </summary>
    private void BuildingInfoCallback(ASObject response, ASObject request)
    {
        ResultBuildingValue result = response["data"] as ResultBuildingValue;
        if (ActionResult.Check(result.actionResult))
        {
            mBuildsCache = result;
            // The queue count takes the server's maxteam so it agrees with mBuildsCache.maxteam,
            // which AddbuildqueueCallback also increments.
            nowTimeCount = mBuildsCache.maxteam;
            isPaid = mBuildsCache.paid_status == 0;

            //前置建筑数据缓存
            mTownValue = null;
            mCampValue = null;
            mMeetingValue = null;
            mWarHallValue = null;
            mTrainingValue = null;
            mStorageValue = null;
            mFarmValue = null;
            mSmithyValue = null;
            mMarketValue = null;
            mWallValue = null;

            // Observers are notified only after the building references are cleared, so any of
            // them that reads townValue and the like resolves against the new list.
            NotifyAnObserver("GetBuildInfo", mBuildsCache);
        }
    }
    #endregion

    #region Upgrade Building 3_2
    /// <summary>
    /// True while no upgrade request is waiting for a reply. The reply or the Config.Timeout delay
    /// reopens it, whichever comes first.
    /// </summary>
    private bool mIsTimeup = true;
    /// <summary>
    /// Only one upgrade request can be in flight at a time. A second call made before the reply
    /// shows a wait notice and sends nothing.
    /// </summary>
    public void RequsetUpGradeBuilding(int bid, int fast = 0)
    {
        if (mIsTimeup)
        {
            lastUpGradeBuildID = bid;
            ASObject request = new ASObject();
            request["bid"] = bid;
            request["fast"] = fast;
            mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.UPGRADE_BUILDING, request);
            mIsTimeup = false;
            // The delayed Timeup reopens the gate even if no reply ever arrives.
            UpdateManager.GetInstance().DelayCall(Timeup, Config.Timeout);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("com_wait"), null, 1.5f, depth: 888);
        }
    }

    public UpgradeColdListValue[] listUpgradeQueue
    {
        get
        {
            return mListUpgradeQueue;
        }
        set
        {
            mListUpgradeQueue = value;
        }
    }

    /// <summary>
    /// Errors are shown by the message-code branches below rather than by the check, which is why
    /// showError is false here.
    /// </summary>
    private void UpGradeBuildingCallback(ASObject response, ASObject request)
    {
        BuildUpLevelValue result = response["data"] as BuildUpLevelValue;
        int bid = (int)request["bid"];
        if (ActionResult.Check(result.actionResult, showError: false))
        {
            // The server's cold list replaces the cached one, and the cached level goes up by one
            // locally instead of reloading all building info.
            mBuildsCache.coldlist = result.coldlist;
            BuildingValue cache = GetBuildDataById(lastUpGradeBuildID);
			if (cache != null)
			{
				cache.clv ++;
			}
            NotifyAnObserver("UpGradeBuild", mBuildsCache.coldlist);
            AudioManager.PlaySound("build_up");
        }
        else
        {
            NotifyAnObserver("GetBuildInfoError");
            // Code "3_9" offers to buy another queue only while nowTimeCount < maxTimeCount and
            // the town level reaches the language value "city_build_queue_open_level". For
            // example, with max 2, now 1, open level 5 and town level 6, the purchase prompt
            // appears.
            if (result.actionResult.msg == "3_9")
            {
                if (nowTimeCount < maxTimeCount && GetBuildDataById(BuildConfig.townID) != null && GetBuildDataById(BuildConfig.townID).clv >= int.Parse(XmlModel.GetLanguage("city_build_queue_open_level")))
                {
                    // Because the outer test already requires nowTimeCount < maxTimeCount, the
                    // price in the message is always price_1. The price in the delegate is worked
                    // out when the button is pressed.
                    Alert alert = Alert.Show(string.Format(XmlModel.GetLanguage("city_requestAddTeam"), nowTimeCount <= maxTimeCount - 1 ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2"))), null, 3, null, delegate (int detail)
                    {
                        if (detail == 1)
                            CheckHasGold(nowTimeCount <= maxTimeCount ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2")));
                    });
                }
                else
                {
                    TextAlert.Show(ActionResult.PrintMsg("3_9"), ColorConfig.Green);
                }
            }
            else if (result.actionResult.msg == "3_2")
            {
                Alert.Show(ActionResult.PrintMsg(result.actionResult.msg), null, 2, null, delegate(int detail)
                    {
                        if (detail == 1)
                        {
                            ModuleManager.Show("Task", false);
                        }
                    }, XmlModel.GetLanguage("com_jump_task"));
            }
            else if(result.actionResult.msg=="3_15")
            {
                Alert alert=Alert.Show(ActionResult.PrintMsg(result.actionResult.msg),string.Empty,2,null,delegate(int detail )
                    {
                        if(detail==1)
                        {
                            Window.Show("Town");
                        }
                    },XmlModel.GetLanguage("com_quchengbao"));
            }
			else
			{
				// Any other code goes through the default check so its error is shown.
				ActionResult.Check(result.actionResult);
			}
        }
        // Reopening the gate and then cancelling the pending timer keeps an old Timeup from
        // reopening the gate during a later request.
        Timeup();
        UpdateManager.GetInstance().RemoveDelayCall(Timeup);
        lastUpGradeBuildID = 0;
    }

    #endregion

    #region GetOfficePaid 3_3

    /// <summary>
    /// Checks gold on the client before buying a queue. Without enough gold it offers the Pay
    /// module instead of sending the request.
    /// </summary>
    private void CheckHasGold(int cost)
    {
        if (GlobalModel.GetUser().gold >= cost)
            RequestAddbuildqueue();
        else
        {
            Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),
                        null, 2, null,
                        delegate(int detail)
                        {
                            if (detail == 1)
                            {
                                ModuleManager.Show("Pay", false);
                            }
                        });
            alert.LabelYes = XmlModel.GetLanguage("under_pay");
        }
    }

    /// <summary>
    /// The request goes ahead when gold covers the cost or the remaining ctime is 300 or less. For
    /// example, ctime 200 with 0 gold still sends a type 1 speed-up.
    /// </summary>
    private void CheckHasGoldToClear(int cost, ColdListValue value)
    {
        if (GlobalModel.GetUser().gold >= cost || value.ctime <= 300)
            RequestSpeedqueue(value.qid, 1);
        else
        {
            Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 3, null,
                        delegate(int detail)
                        {
                            if (detail == 1)
                            {
                                ModuleManager.Show("Pay", false);
                            }
                        });
            alert.LabelYes = XmlModel.GetLanguage("under_pay");
        }
    }

    private void Timeup()
    {
        mIsTimeup = true;
    }

    /// <summary>
    /// Records the town as the last clicked building, because GetOfficePaidCallback acts on the
    /// Town building.
    /// </summary>
    public void RequestGetOfficePaid()
    {
        lastClickBuild = BuildConfig.townID;
        mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.GET_OFFICE_PAID_GOLD);
    }

    /// <summary>
    /// On success it marks the office as paid and removes the flag over the Town building if one is
    /// shown.
    /// </summary>
    private void GetOfficePaidCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            isPaid = true;
            NotifyAnObserver("GetOfficePaid");
            UIHomeBuild hm = HomeController.GetBuildByName("Town");
            if (hm != null && CityController.HasFlag(hm.transform))
            {
                CityController.RemoveFlag(hm.transform, false);
            }
        }
    }
    #endregion

    #region Cold Queue Speedup 3_4
    /// <summary>
    /// Every argument is written into the request because SpeedqueueCallback reads the type, id,
    /// item and count back from that request object. The keys must stay in step with the callback.
    /// </summary>
    public void RequestSpeedqueue(int id, int type = 1, int item_id = 0, int num = 0, int buy = 0, int free = 0)
    {
        ASObject request = new ASObject();
        lastSubTime = id;
        request["id"] = id;
        request["type"] = type;
        request["item_id"] = item_id;
        request["num"] = num;
        request["buy"] = buy;
        request["free"] = free;
        mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.COLD_QUEUE_SPEEDUP, request);
    }

    private void SpeedqueueCallback(ASObject response, ASObject request)
    {
        // These unboxing casts depend on RequestSpeedqueue having stored each key as an int.
        int type = (int)request["type"];
        var id = (int)request["id"];
        int itemId = (int)request["item_id"];
        int num = (int)request["num"];
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(response, showError: false))
        {
            // The special types only forward the request to their own observers. Only the default
            // branch changes the cached cold list.
            if (type == (int)TextConsts.QUEUE_SPEED_TYPE.MEETING)
            {
                NotifyAnObserver("SPEED_QUEUE_METTING_SUCCEED", request);
            }
            // 城内任务快进 
            else if (type == (int)TextConsts.QUEUE_SPEED_TYPE.TOWN_INNER)
            {
                NotifyAnObserver("FastInteriorTask", request);
            }
            // 世界任务快进 
            else if (type == (int)TextConsts.QUEUE_SPEED_TYPE.TOWN_WORLD)
            {
                NotifyAnObserver("FastFamilyTask", request);
            }
            else if (type == (int)TextConsts.QUEUE_SPEED_TYPE.TOWN_CHEST)
            {
                NotifyAnObserver("FastChestTask", request);
            }
            else if (type == (int)TextConsts.QUEUE_SPEED_TYPE.TOKEN_SNOOP)
            {
                NotifyAnObserver("FastSnoopSuccess", request);
            }
            else
            {
                // Every cold entry with a matching qid is updated, since the loop has no break.
                // Each matching entry is either shortened by the item effect or finished outright.
                if (mBuildsCache.coldlist != null)
                {
                    foreach (var item in mBuildsCache.coldlist)
                    {
                        if (item.qid == id)
                        {
                            if (itemId > 0)
                            {
                                XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(itemId);
                                // The second '_' field of effect_type is the time cut per item. If
                                // it read "a_600" and num were 3, ctime would drop by 1800. A
                                // negative result is clamped to 0 by the next UpdateTime tick.
                                string[] str = xmlEquip.effect_type.Split('_');
                                item.ctime -= int.Parse(str[1]) * num;
                            }
                            else
                            {
                                item.ctime = 0;
                            }
                        }
                    }
                }
                NotifyAnObserver("Speedqueue", request);
            }
        }
        else if (result.msg == "3_10") //队列倒计时已结束
        {
            if (type == (int)TextConsts.QUEUE_SPEED_TYPE.BULID_UP)
            {
                if (mBuildsCache.coldlist != null)
                {
                    foreach (var item in mBuildsCache.coldlist)
                    {
                        if (item.qid == id)
                        {
                            item.ctime = 0;
                            break;
                        }
                    }
                }
            }
            NotifyAnObserver("Speedqueue", request);
        }
        else
        {
            ActionResult.Check(result);
        }
    }
    #endregion

    #region Add Build Queue 3_5

    public void RequestAddbuildqueue()
    {
        mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.ADDBUILDQUEUE);
    }

    /// <summary>
    /// Raises both the counter and the cached maxteam so that a later BuildingInfoCallback copy and
    /// the counter agree.
    /// </summary>
    private void AddbuildqueueCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            nowTimeCount++;
            mBuildsCache.maxteam++;
            NotifyAnObserver("Addbuildqueue");
        }
    }
    #endregion

    #region Collection Proc 3_6 显示收获界面

    /// <summary>
    /// proc 1 means all gold. needDelay is set to the opposite before sending, and
    /// CollectionProcCallback clears it if the request fails.
    /// </summary>
    public void RequestCollectionProc(int bid, int proc = 0)
    {
        lastClickBuild = bid;
        isAllGold = proc == 1;
        GlobalModel.GetInstance().needDelay = !isAllGold;
        ASObject request = new ASObject();
        request["bid"] = lastClickBuild;
        request["proc"] = proc;
        mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.COLLECT_RESOURCE, request);
    }

    private void CollectionProcCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("CollectionProc");
        }
        else
        {
            GlobalModel.GetInstance().needDelay = false;
        }
    }
    #endregion

    #region Repair 3_7 显示维护费
    /// <summary>
    /// Sends the building id. On success observers get "RepairBuiling" with no payload.
    /// </summary>
    public void RequestRepairBuiling(int bid)
    {
        ASObject request = new ASObject();
        request["bid"] = bid;
        mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.REPAIR, request);
    }

    private void RepairBuilingCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("RepairBuiling");
        }
    }
    #endregion

    #region Free Actions 3_8
    public void RequestFreeActions()
    {
        mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.FREE_ACTIONS);
    }

    /// <summary>
    /// Caches the free-action list so freeCache can serve it without another request.
    /// </summary>
    private void FreeActionCallback(ASObject response, ASObject request)
    {
        ResultFreeActionListValue result = response["data"] as ResultFreeActionListValue;
        if (ActionResult.Check(result.actionResult))
        {
            mFreeCache = result.listValue;
            NotifyAnObserver("FreeActions", result.listValue);
        }
    }
    #endregion

    #region 获取当前点数职位数据
    /// <summary>
    /// Picks the last entry whose prestige_required is above point and steps one further. With
    /// requirements ordered 300, 200, 100, 0 and point 150, index becomes 1 and then 2, giving the
    /// entries for 100 and 200. With point 400 nothing matches and entry 0 is returned twice.
    /// </summary>
    public List<XmlOffice> GetOfficeByPoint(int point)
    {
        int index = 0;
        List<XmlOffice> list = XmlModel.GetAll<XmlOffice>();
        List<XmlOffice> result = new List<XmlOffice>();
        for (int i = 0; i < list.Count; i++)
        {
            if (point < list[i].prestige_required)
            {
                index = i;
            }
        }
        if (index > 0)
        {
            index++;
        }
        result.Add(list[index]);
        if (index > 0)
            result.Add(list[index - 1]);
        else
            result.Add(list[index]);
        return result;
    }
    #endregion
    #region 升级时间

    /// <summary>
    /// Starts the countdown only when a cold list exists. The timer argument of -1 is passed as is.
    /// </summary>
    public void StartUpdateTime()
    {
        if (mBuildsCache.coldlist != null)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateTime, timer: -1);
        }
    }

    public void StopUpdateTime()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
    }

    /// <summary>
    /// Each call lowers every cold entry by 1 and clamps it at 0. If the cold list has become null,
    /// the handler unregisters itself.
    /// </summary>
    private void UpdateTime()
    {
        if (mBuildsCache.coldlist == null)
        {
            StopUpdateTime();
            return;
        }
        foreach (var item in mBuildsCache.coldlist)
        {
            item.ctime -= 1;
            if (item.ctime <= 0)
            {
                item.ctime = 0;
            }
        }
    }

    /// <summary>
    /// Picks the config table by building id. Storage reads level + 1 while the others read level,
    /// and an unknown id gives 0.
    /// </summary>
    public int GetBuildMaxTime(int id, int level, int nowStength = 0)
    {
        int time = 0;
        switch (id)
        {
            case BuildConfig.townID:
                time = XmlModel.Get<XmlCastle>(level).time_required;
                break;

            case BuildConfig.smithyID:
                time = XmlModel.Get<XmlSmithy>(level).time_required;
                break;

            case BuildConfig.storageID:
                time = XmlModel.Get<XmlWarehouse>(level + 1).time_required;
                break;

            case BuildConfig.campID:
            case BuildConfig.dailyId:
            case BuildConfig.dishId:
            case BuildConfig.invokeId:
                time = XmlModel.Get<XmlResidence>(level).time_required;
                break;

            case BuildConfig.warHallID:
                time = XmlModel.Get<XmlArena>(level).time_required;
                break;

            case BuildConfig.meetingID:
                time = XmlModel.Get<XmlMeeting>(level).time_required;
                break;

            case BuildConfig.trainingID:
                time = XmlModel.Get<XmlBarracks>(level).time_required;
                break;

            case BuildConfig.farmID:
                time = XmlModel.Get<XmlFarm>(level).time_required;
                break;

            case BuildConfig.marketID:
                time = XmlModel.Get<XmlMarket>(level).time_required;
                break;

            case BuildConfig.wallID:
                time = XmlModel.Get<XmlWall>(level).time_required;
                break;
            case BuildConfig.escortID:                
                time = XmlModel.Get<XmlWarhall>(level).time_required;
                break;
        }
        // Strength is in thousandths. For example, time 3600 with nowStength 500 gives 3600 / 1.5
        // = 2400. The 1000f keeps the division from being done in integers.
        return Mathf.FloorToInt(time / (1 + nowStength / 1000f));
    }
    #endregion
    #region 大地图资源刷新
    public void DoRefreshBigMapResource()
    {
        mSocketManager.PushMessage(Protocol.BIG_MAP_MODULE_ID, Protocol.REFRESHRESOURCE, null);
    }
    /// <summary>
    /// Notifies "UpdateResource" without checking the reply's result.
    /// </summary>
    private void GetRefreshBigMapResourceCallback(ASObject response, ASObject request)
    {
        NotifyAnObserver("UpdateResource");
    }

    #endregion

    #region 获取城建队列
    public void DoCityUpgradeQueue()
    {
        mSocketManager.PushMessage(Protocol.RESOURCES_MODULE_ID, Protocol.UPGRADE_QUEUE_LIST, null);
    }

    /// <summary>
    /// Brings the cached cold list into line with the server queue. Each entry whose qid appears
    /// takes the server's ctime and quick, and the rest are zeroed. For example, if the cache holds
    /// qids 1 and 2 and the server lists only qid 2 with ctime 90, qid 1 becomes 0 and qid 2
    /// becomes 90.
    /// </summary>
    private void GetCityUpgradeQueueCallback(ASObject response, ASObject request)
    {
        CityUpgradeQueueListValue result = response["data"] as CityUpgradeQueueListValue; ;
        if (ActionResult.Check(result.actionResult))
        {
            mListUpgradeQueue = result.listvo;
            if (buildsCache != null)
            {
                if (buildsCache.coldlist != null && buildsCache.coldlist.Length > 0)
                {
                    if (mListUpgradeQueue != null)
                    {
                        for (int i = 0; i < buildsCache.coldlist.Length; i++)
                        {

                            bool isUpgrading = false;
                            if (mListUpgradeQueue != null)
                            {
                                foreach (var item in mListUpgradeQueue)
                                {
                                    if (buildsCache.coldlist[i].qid == item.qid)
                                    {
                                        buildsCache.coldlist[i].ctime = item.ctime;
                                        buildsCache.coldlist[i].quick = item.quick;
                                        isUpgrading = true;
                                    }
                                }
                            }

                            if (!isUpgrading)
                            {
                                buildsCache.coldlist[i].ctime = 0;
                                buildsCache.coldlist[i].quick = 0;
                            }
                        }
                    }
                    else
                    {
                        // When the server list is null, only ctime is zeroed here and quick keeps
                        // its old value.
                        for (int i = 0; i < buildsCache.coldlist.Length; i++)
                        {
                            buildsCache.coldlist[i].ctime = 0;
                        }
                    }
                }
            }
            // Observers are notified on every successful reply, even when no building cache exists
            // to reconcile.
            NotifyAnObserver("GET_UPGRADE_QUEUE_LIST_SUCCEED", result.listvo);
        }
    }
    #endregion

    #region 获取城内城市本身安全加成

    public void DoGetTownMapStengtht()
    {
        mSocketManager.PushMessage(Protocol.MAP_MODULE_ID, Protocol.GET_SAFE_STRENGTH,null);
    }

    /// <summary>
    /// Keeps only the first strength entry. An empty or missing list stores nothing and sends no
    /// event.
    /// </summary>
    private void GetTownMapStengtheCallback(ASObject response, ASObject request)
    {
        TownPresultMapStengthtValue result = response["data"] as TownPresultMapStengthtValue; ;
        if (ActionResult.Check(result.actionResult)  && result.listvo!=null && result.listvo.Length>0)
        {
            mapStrength = result.listvo[0];
            NotifyAnObserver("GET_TOWN_MAP_STENGTHT_SUCCEED",result);
        }
    }

    #endregion


    #region 耐久度推送
    /// <summary>
    /// Ignores pushes until the wall model has its data. Each "walli" entry sets both durability
    /// fields, runs the wall model's repair step, and then refreshes the effects.
    /// </summary>
    private void PushDurabilityChangeCallback(ASObject response, ASObject request)
    {
        if (mWallModel.mWallDataInfoVO == null)
            return;

        ReturnPushResourceValue result = response["data"] as ReturnPushResourceValue;
        for (int i = 0; i < result.listvo.Length; i++)
        {
            if (result.listvo[i].type == "walli")
            {
                mWallModel.mWallDataInfoVO.durability = result.listvo[i].value;
                mWallModel.durability = result.listvo[i].value;
                mWallModel.WallRepair(); 
                OnRepairWall(null);
            }
        }
    }
    //是否开启起火，冒烟的特效
    void OnRepairWall(object data)
    {
        // The effects are decided by the durability ratio for the current wall level. For example,
        // with wall_durable 1000, durability 150 (0.15) adds fire, 600 adds smog, and 1000 removes
        // both.
        BuildingValue mJiLouBaojuValue = GetBuildDataById(BuildConfig.wallID);
        if (mJiLouBaojuValue == null)
            return;

       XmlWall xmlWall= XmlModel.Get<XmlWall>(mJiLouBaojuValue.clv);
        // Casting to float keeps the ratio from collapsing to 0 under integer division for any
        // durability below the maximum.
        float _percent=mWallModel.durability/(float)xmlWall.wall_durable;
        if (_percent <= 0.15f)
        {
            CityController.AddAllFire();
        }
        else if (_percent < 1)
        {
            CityController.AddAllSmog();
        }
        else
        {
            CityController.RemoveAllSmog();
            CityController.RemoveAllFire();
        }
    }
    /// <summary>
    /// 进入UI后检测城墙状态
    /// </summary>
    public void CheckWallStatus()
    {
        // Uses the same guard as the push handler, so no effect is decided before the wall data
        // has loaded.
        if(mWallModel.mWallDataInfoVO!=null)
        OnRepairWall(null);
    }

    /// <summary>
    /// Assigned in the constructor before its observer is added. Both the push handler and
    /// OnRepairWall read its durability.
    /// </summary>
    private WallModel mWallModel;

    #endregion
}
