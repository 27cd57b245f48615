/*
 * Holds the player's shared client state (heroes, items, hero pieces, runes, formations, training
 * and medicament data) and keeps it in step with the server. The constructor binds each (module,
 * action) protocol pair on the socket manager to a result type and a callback, and subscribes to
 * notifications from many other models. DoInitializeData sends the startup requests and
 * CheckAfterFlag the later ones. CheckStatus counts the replies and sends "Complete" once each
 * phase's expected count is reached. Callbacks refresh the lists, copy per-hero data into the
 * HeroValueCache list, rebuild the sorted hero collection, and set or clear red-dot flags on the
 * city. The power and attribute methods combine all these sources into per-hero arrays and totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//! 全局数据
/*!
 * 统一管理全局数据
 */
public class GlobalModel : Model
{
	//! 战斗胜利标识
	/*!
	 * 1:胜负未知	3:胜利	0:失败	2:自动胜利	
	 */
	public int underWinFlag = 3;

	//! 武将信息
	public List<HeroValue> Heros;

	//! 物品信息
	public List<ItemValue> Items;

	//! 武将碎片信息
	public List<HeroPieceValue> HeroPieces;

	//! 符文
	public List<StoneFuInfoVOListValue> FuWens;

	//! 武将政治列表
	public List<HeroValue> JunshiList;

	//! 势力任务标识
	public int taskInteriorFlagNum = 0;

	//! 军团任务标识
	public int taskFamilyFlagNum = 0;

	//! 铜雀台任务标识
	public int taskChestFlagNum = 0;

	//! 主线任务标识
	public int taskMainFlagNum = 0;

	//! 好友标识
	public int friendFlagNum = 0;

	//! 军团标识
	public bool isFamilyTip = true;

	//! 成就领取标识
	public int achievementFlagNum = 0;

	//! 活动领取标识
	public int activityFlagNum = 0;

	//! 军团活动标识
	public bool isFamilyActivityTip = true;

	//! 首次成为好友
	public bool isFirshFriend = false;

	//! 七日登录红点
	private bool mIsSevenRed = false;

	//! 天下大势红点
	private bool mIsAtvDegreeRed = false;

	//! 军团标识
	public bool isShowRed = false;

	/// <summary>
	/// Set to true by GetAllPalaces and PushUnderPalaceCallBack whenever they add the "Daily" flag.
	/// No method here sets it back to false.
	/// </summary>
	public bool isUnderHong = false;

	//! 武将升级
	public bool isHeroUp = false;

	//! 武将进阶: set once the advance button was pressed, so its flag is not shown again
	public bool isAdvaceHero = false;

	//! 符文合成
	public bool isCompose = false;

	//! 符文强化
	public bool isStrengthen = false;

	//! 训练兵
	public bool isTranningBing = false;

	//! 会见政事
	public bool isMeetingBussine = false;

	//! 会见科技
	public bool isMeetingTeconology = false;

	//! 会见阵型
	public bool isMeetingFormation = false;

	//! 会见部队配置
	public bool isMeetingWorldSoldier = false;

	//! 擂台
	public bool isArenaTip = false;

	//! 军营穿装备提示
	public bool isInCamp = false;

	//! 军营晋级提示
	public bool isInStarUp = false;

	//! 军营穿装备提示
	public bool isInEquipment = false;

	//! 军营训练提示
	public bool isInTraining = false;

	//! 军营培养洗练提示
	public bool isInCulture = false;

	//! 商店礼包红点提示
	public bool isPackage = false;

	//! 生产中心红点提示
	public bool isProductionCenter = false;

	//! 训练兵队红点
	public bool isTrainSoldier = false;

	//! 伤兵救治红点
	public bool isHospitalSoldier = false;

	// !城防
	public bool isWallSoldier = false;

	//! 监狱红点提示
	public bool isWarHallCaptive = false;

	//! 矿点的红点提示
	public int isMineTip = 0;

	//! 当前上阵武将数量
	public int upHeroNums;

	//! 国库ID
	public int treasuryId;

	//! 是否开启七日登录
	public bool isOpenSevenDay;

	//! 当前转发次数
	public int forecount;

	//! 武将可替换装备集
	public Dictionary<int, Dictionary<int, int>> itemCounts = new Dictionary<int, Dictionary<int, int>>();

	//! 武将预览列表
	public bool isBagHasHero = false;

	//! 拖动武将是否需要延迟
	public bool needDelay = false;

	//! 上次登陆的玩家等级
	public int lastUserLevel = 0;

	//! 是否在新手引导中
	public bool isInGuide = false;

	//! 是否在地下城界面
	public bool isInUnderBattleView = false;

	//! 训练的数据
	public TraningValue[] AllTraingData;

	//! 阵型信息
	public FormValue[] mFormImg;

	//! 科技兵
	private TechColdTeamValue mFormCold;

	//! 上阵中的阵型
	public FormValue isOnFormValue;

	//! 当前阵型武将位置
	public ListCollection formationListData = new ListCollection();

	//! 当前的阵法Id
	public int currentFormId;

	//! 是否改变过位置
	public bool isChangePos = false;

	//! 小阵型是否改变过
	public FormationData formationSelect = new FormationData();

	//! 武将列表
	public ListCollection mHeroCollection = new ListCollection();

	//! 上阵武将列表
	public List<int> mPos = new List<int>();

	//! 上阵武将列表
	public List<GeneralsItemValue> mAllIsOnHeroList = new List<GeneralsItemValue>();

	//! 武将选中
	public GeneralsItemValue selectHero = null;

	//! 上阵武将列表
	public List<XmlHero> mXmlHeroValue = new List<XmlHero>();

	//! 医馆信息
	public HeroMedicamentValue[] MedicamentValue;

	//! 是否处于初始化数据检查阶段
	private bool mIsCheckBefore = true;

	//! 是否添加免费装备
	private string mFreeEquip = string.Empty;

	//! 是否开启了七日登陆
	public bool isHasSevenLogin = false;

	/// <summary>
	/// Backing store for BlackMemberList. The (1,8) and (1,9) replies replace the whole array.
	/// PushMailCallBack reads it to lower mail counts for blocked senders.
	/// </summary>
	private UserBlackValue[] mBlackMemberList;

	//! 兵营数据
	public ArenaOpenSoldierValue ArmyValue;

	//! 过期的临时道具
	private List<ItemValue> TimeoutItems;

	//! 武将已穿装备位置
	private Dictionary<int, Dictionary<int, int>> mGeneralsEquipFlag;

	//! 军团留言数量
	private int mFamilyBoardNum;

	//! 军团宝箱数量
	private int mFamilyBoxNum;

	public int wangchengOpenTime;

	//! 待返回的礼包数量
	private int packageNum;

	//! 礼包信息
	private List<PresultPackageListValue> mListPresultPackageListValue = new List<PresultPackageListValue>();

	/// <summary>
	/// Wires the model into the socket layer and the other models. Every handler named here must
	/// exist before any request is sent, because replies are routed only through these
	/// registrations.
	/// </summary>
	public GlobalModel()
	{
		// Kept in a field because every Request method and OnHeartbeat push through the same
		// instance.
		mSocketManager = SocketManager.GetInstance();
		// Each RegisterProtocol call sets the type that the reply's "data" entry is read as for
		// that pair. The matching RegisterCallback further down sends it to a handler. The three
		// 99999 pairs are connection signals (kick, heartbeat, disconnect), all decoded as
		// ActionResult.
		mSocketManager.RegisterProtocol(99999, 99999, typeof(ActionResult));
		mSocketManager.RegisterProtocol(99999, 99998, typeof(ActionResult));
		mSocketManager.RegisterProtocol(99999, 99997, typeof(ActionResult));
		mSocketManager.RegisterProtocol(2, 1, typeof(ResultHeroListValue));
		mSocketManager.RegisterProtocol(2, 29, typeof(HeroPieceListValue));
		// (5,1) and (5,2) decode to the same type and both go to ItemListCallBack. A
		// bag-management request therefore refreshes Items exactly like a plain item-list request.
		mSocketManager.RegisterProtocol(5, 1, typeof(OpenItemListValue));
		mSocketManager.RegisterProtocol(5, 2, typeof(OpenItemListValue));
		// Pairs 101, 102, 103, 114 and 138 are resource pushes handled by PushResourceCallBack.
		// Pair 117 shares the type but goes to PushFamilyCallBack, which ignores the payload.
		mSocketManager.RegisterProtocol(100, 101, typeof(ResultPushResourceValue));
		mSocketManager.RegisterProtocol(100, 102, typeof(ResultPushResourceValue));
		mSocketManager.RegisterProtocol(100, 103, typeof(ResultPushResourceValue));
		mSocketManager.RegisterProtocol(100, 111, typeof(PushUserEquipBuffValue));
		mSocketManager.RegisterProtocol(100, 113, typeof(PushUserEquipBuffValue));
		mSocketManager.RegisterProtocol(100, 114, typeof(ResultPushResourceValue));
		mSocketManager.RegisterProtocol(100, 115, typeof(ResultPushEmailValue));
		mSocketManager.RegisterProtocol(100, 116, typeof(ActionResult));
		mSocketManager.RegisterProtocol(100, 117, typeof(ResultPushResourceValue));
		mSocketManager.RegisterProtocol(100, 118, typeof(StoneFuInfoVOListValue));
		mSocketManager.RegisterProtocol(100, 119, typeof(ActivityPushTypeValue));
		mSocketManager.RegisterProtocol(100, 120, typeof(ActivityPushTypeValue));
		mSocketManager.RegisterProtocol(100, 121, typeof(ActivityPushTypeValue));
		mSocketManager.RegisterProtocol(100, 122, typeof(CommonRewardValue));
		mSocketManager.RegisterProtocol(100, 123, typeof(PayInfoValue));
		mSocketManager.RegisterProtocol(100, 124, typeof(PushResourceValue));
		mSocketManager.RegisterProtocol(100, 125, typeof(PushAutoPalaceValue));
		mSocketManager.RegisterProtocol(100, 138, typeof(ResultPushResourceValue));
		mSocketManager.RegisterProtocol(120, 1, typeof(ItemValue));
		mSocketManager.RegisterProtocol(120, 10, typeof(HeroPieceValue));
		mSocketManager.RegisterProtocol(200, 1, typeof(HeroValue));
		mSocketManager.RegisterProtocol(22, 1, typeof(TreasuryListValue));
		mSocketManager.RegisterProtocol(2, 6, typeof(TraingListValue));
		mSocketManager.RegisterProtocol(2, 19, typeof(ResultHeroMedicamentListValue));
		mSocketManager.RegisterProtocol(4, 5, typeof(ResultBuyOrderValue));
		mSocketManager.RegisterProtocol(4, 6, typeof(ActionResult));
		mSocketManager.RegisterProtocol(30, 1, typeof(StoneFuInfoValue));
		mSocketManager.RegisterProtocol(6, 1, typeof(ResultFormListValue));
		mSocketManager.RegisterProtocol(100, 134, typeof(ReturnPushResourceValue));
		mSocketManager.RegisterProtocol(100, 135, typeof(ReturnPushResourceValue));
		mSocketManager.RegisterProtocol(1, 8, typeof(ResultUserBlackValue));
		mSocketManager.RegisterProtocol(1, 9, typeof(ResultUserBlackValue));
		mSocketManager.RegisterProtocol(100, 137, typeof(ReturnPushResourceValue));
		mSocketManager.RegisterProtocol(8, 5, typeof(ResultCollectionArmyValue));

		// The last argument is false for the three connection-level handlers and true for every
		// other registration.
		mSocketManager.RegisterCallback(99999, 99999, new SocketCallback(OnKick), false);
		mSocketManager.RegisterCallback(99999, 99998, new SocketCallback(OnHeartbeat), false);
		mSocketManager.RegisterCallback(99999, 99997, new SocketCallback(OnDisconnect), false);
		mSocketManager.RegisterCallback(2, 1, new SocketCallback(HeroListCallBack), true);
		mSocketManager.RegisterCallback(2, 29, new SocketCallback(HeroPieceListCallback), true);
		mSocketManager.RegisterCallback(5, 1, new SocketCallback(ItemListCallBack), true);
		mSocketManager.RegisterCallback(5, 2, new SocketCallback(ItemListCallBack), true);
		// The generic resource push arrives on several action numbers. They all run the same
		// field-by-field update of mUser in PushResourceCallBack.
		mSocketManager.RegisterCallback(100, 101, new SocketCallback(PushResourceCallBack), true);
		mSocketManager.RegisterCallback(100, 102, new SocketCallback(PushResourceCallBack), true);
		mSocketManager.RegisterCallback(100, 103, new SocketCallback(PushResourceCallBack), true);
		mSocketManager.RegisterCallback(100, 111, new SocketCallback(PushEquipBuffCallBack), true);
		mSocketManager.RegisterCallback(100, 113, new SocketCallback(PushWarCityBuffCallBack), true);
		mSocketManager.RegisterCallback(100, 114, new SocketCallback(PushResourceCallBack), true);
		mSocketManager.RegisterCallback(100, 115, new SocketCallback(PushMailCallBack), true);
		mSocketManager.RegisterCallback(100, 116, new SocketCallback(PushAchievementCallBack), true);
		mSocketManager.RegisterCallback(100, 117, new SocketCallback(PushFamilyCallBack), true);
		mSocketManager.RegisterCallback(100, 118, new SocketCallback(PushRunesCallBack), true);
		mSocketManager.RegisterCallback(100, 119, new SocketCallback(PushActivityCallBack), true);
		// Pair (100,120) is decoded as ActivityPushTypeValue but handled by OnFogDisconnect. That
		// handler ignores the payload and sends the player back to login.
		mSocketManager.RegisterCallback(100, 120, new SocketCallback(OnFogDisconnect), true);
		mSocketManager.RegisterCallback(100, 121, new SocketCallback(PushAtvDegreeCallBack), true);
		mSocketManager.RegisterCallback(100, 122, new SocketCallback(OnRecharge), true);
		mSocketManager.RegisterCallback(100, 123, new SocketCallback(OnRechargeId), true);
		mSocketManager.RegisterCallback(100, 124, new SocketCallback(PushSevenDayCallBack), true);
		mSocketManager.RegisterCallback(100, 125, new SocketCallback(PushUnderPalaceCallBack), true);
		mSocketManager.RegisterCallback(120, 1, new SocketCallback(PushEquipCallBack), true);
		mSocketManager.RegisterCallback(120, 10, new SocketCallback(PushHeroPieceCallBack), true);
		mSocketManager.RegisterCallback(200, 1, new SocketCallback(PushHeroCallBack), true);
		mSocketManager.RegisterCallback(22, 1, new SocketCallback(TreasuryCheckCallBack), true);
		mSocketManager.RegisterCallback(2, 6, new SocketCallback(onTraningCallBack), true);
		mSocketManager.RegisterCallback(2, 19, new SocketCallback(HeroMedicamentCallBack), true);
		mSocketManager.RegisterCallback(4, 5, new SocketCallback(PreBuyOrderCallback), true);
		mSocketManager.RegisterCallback(4, 6, new SocketCallback(BuyOrderCallback), true);
		mSocketManager.RegisterCallback(30, 1, new SocketCallback(GetRunesViewInfo), true);
		mSocketManager.RegisterCallback(6, 1, new SocketCallback(GetViewInfoCallBack), true);
		mSocketManager.RegisterCallback(100, 134, new SocketCallback(GetFamilyHelpPushCallback), true);
		mSocketManager.RegisterCallback(100, 135, new SocketCallback(GetFamilyNeedHelpPushCallback), true);
		mSocketManager.RegisterCallback(1, 8, new SocketCallback(GetBlackMemberListCallback), true);
		mSocketManager.RegisterCallback(1, 9, new SocketCallback(JoinOrRemoveBlackMemberListCallback), true);
		mSocketManager.RegisterCallback(100, 137, new SocketCallback(GetCommonPushCallback), true);
		// Action 138 is registered apart from the other resource pushes but reaches the same
		// handler.
		mSocketManager.RegisterCallback(100, 138, new SocketCallback(PushResourceCallBack), true);
		mSocketManager.RegisterCallback(8, 5, new SocketCallback(GetLevyInfoCallBack), true);

		// Many observer handlers below call CheckStatus. Each notification they receive therefore
		// counts toward the current phase of the startup count, whichever request caused it.
		mTraningModel = ModelManager.GetModel<TrainingModel>();
		mTraningModel.AddObserver("TeconologyView", new NotificationObserver(this.GetTecInfo));
		mTraningModel.AddObserver("BusinessView", new NotificationObserver(this.GetBusinessInfo));
		mTraningModel.AddObserver("ArenaView", new NotificationObserver(this.GetArmyData));
		// OnUpdateUserOverPower only re-broadcasts this event from the training model under this
		// model's own name, "UpdateUserOverPower".
		mTraningModel.AddObserver("UPDATE_USER_OVER_POWER", new NotificationObserver(this.OnUpdateUserOverPower));

		mCityModel = ModelManager.GetModel<CityModel>();
		mCityModel.AddObserver("GetBuildInfo", new NotificationObserver(this.OnGetBuildInfo));
		// Registered through AddOnceObserver, unlike most others. OnSetPush also takes no step to
		// remove itself.
		mCityModel.AddOnceObserver("SET_PUSH", new NotificationObserver(this.OnSetPush));

		mTaskModel = ModelManager.GetModel<TaskModel>();
		// Reward notifications share handlers with the view notifications. For example,
		// "GetInteriorReward" runs GetInteriorTaskInfo, so both must carry a NeiZhengListValue.
		mTaskModel.AddObserver("GetViewInfo", new NotificationObserver(this.GetTaskInfo));
		mTaskModel.AddObserver("GetReward", new NotificationObserver(this.GetTaskReward));
		mTaskModel.AddObserver("GetViewInterior", new NotificationObserver(this.GetInteriorTaskInfo));
		mTaskModel.AddObserver("GetViewFamily", new NotificationObserver(this.GetFamilyTaskInfo));
		mTaskModel.AddObserver("GetInteriorReward", new NotificationObserver(this.GetInteriorTaskInfo));
		mTaskModel.AddObserver("GetFamilyReward", new NotificationObserver(this.GetFamilyTaskInfo));
		mTaskModel.AddObserver("GetViewChest", new NotificationObserver(this.GetChestTaskInfo));
		mTaskModel.AddObserver("GetChestReward", new NotificationObserver(this.GetChestTaskInfo));

		mMailModel = ModelManager.GetModel<MailModel>();
		mMailModel.AddObserver("Update_mail", new NotificationObserver(this.UpdateMailList));

		mBigMapModel = ModelManager.GetModel<BigMapModel>();
		mBigMapModel.AddObserver("GetMainCityInfoSucceed", new NotificationObserver(this.GetBigMapMainCity));

		mSevenDayModel = ModelManager.GetModel<SevenDayModel>();
		mSevenDayModel.AddObserver("OPEN_SEVENDAY_VIEW", new NotificationObserver(this.GetSevenDay));

		mAtvDegreeModel = ModelManager.GetModel<AtvDegreeModel>();
		mAtvDegreeModel.AddObserver("CHECK_RED_POINT", new NotificationObserver(this.CheckAtvDegreeRedPoint));

		mTavernModel = ModelManager.GetModel<TavernModel>();
		mTavernModel.AddObserver("check_status", new NotificationObserver(this.GetGodHero));

		mPalaceModel = ModelManager.GetModel<UnderPalaceModel>();
		mPalaceModel.AddObserver("FirstFlag", new NotificationObserver(this.GetAllPalaces));

		mTreaMapModel = ModelManager.GetModel<TreasureMapModel>();
		// GetAllTreasureMap is registered once and does not remove itself.
		mTreaMapModel.AddOnceObserver("OpenView", new NotificationObserver(this.GetAllTreasureMap));

		mActivityModel = ModelManager.GetModel<ActivityModel>();
		mActivityModel.AddObserver("GetAll", new NotificationObserver(this.GetActivityList));

		mArenaModel = ModelManager.GetModel<ArenaModel>();
		mArenaModel.AddObserver("fight_count", new NotificationObserver(this.GetArenaFightCount));

		mCampModel = ModelManager.GetModel<CampModel>();
		mCampModel.AddObserver("GetMedals", new NotificationObserver(this.GetMedalsCallBack));

		mShopModel = ModelManager.GetModel<ShopModel>();
		mShopModel.AddObserver("show_package_info", new NotificationObserver(this.CheckPackageRedPoint));

		mProductionCenterModel = ModelManager.GetModel<ProductionCenterModel>();
		mProductionCenterModel.AddObserver("GET_PRODUCTION_INFO_SUCCEED", new NotificationObserver(this.GetProductionInfoSucceed));

		mFamilyModel = ModelManager.GetModel<FamilyModel>();
		mFamilyModel.AddObserver("GET_FAMILY_ASSIST_OTHER_SUCCEED", new NotificationObserver(this.GetFamilyAssistOtherSucceed));
		mFamilyModel.AddObserver("GET_OPEN_FAMILY_BOARD_SUCCEED", new NotificationObserver(this.GetOpenFamilyBoardSucceed));
		mFamilyModel.AddObserver("GET_FAMILY_BOX_LIST_SUCCEED", new NotificationObserver(this.GetFamilyBoxListSucceed));
		mFamilyModel.AddObserver("LEAVE_FAMILY_BY_MYSELF", new NotificationObserver(this.LeaveFamilyByMyself));

		mWallModel = ModelManager.GetModel<WallModel>();
		mWallModel.AddObserver("Get_Wall_Defend_List_Succ", new NotificationObserver(this.GetWallDataSucceed));

		mWarHallModel = ModelManager.GetModel<WarHallModel>();
		mWarHallModel.AddObserver("OpenCaptiveView", new NotificationObserver(this.GetWarHallCaptiveSucceed));

		// The core lists are created here rather than at declaration. FuWens is not created here:
		// it stays null until GetRunesViewInfo assigns it. PushRunesCallBack, GetFuWenByHeroID and
		// UpdateFuWenEquipByTid therefore need a (30,1) reply first.
		Heros = new List<HeroValue>();
		Items = new List<ItemValue>();
		HeroPieces = new List<HeroPieceValue>();
		JunshiList = new List<HeroValue>();
		isOnFormValue = new FormValue();
		TimeoutItems = new List<ItemValue>();
	}

	#region 监听事件

	//! 踢出
	/*!
	 * 监听踢人消息（正常）
	 */
	private void OnKick(ASObject response, ASObject request)
	{
		// A one-button alert. Its close callback calls GameManager.RetrunLogin, so dismissing it
		// always leaves the game session.
		Alert.Show(XmlModel.GetLanguage("com_qitadenglu"), XmlModel.GetLanguage("com_tips"), 1, null, (detail) => {
			GameManager.GetInstance().RetrunLogin();
		}, null, null, false);
	}

	//! 断线通知
	/*!
	 * 监听掉线事件（异常）
	 */
	private void OnDisconnect(ASObject response, ASObject request)
	{
		// Config.IsDisconnect is set after the check, so only the first disconnect signal shows
		// the alert. Later ones only re-set the flag. OnKick does not touch this flag.
		if(!Config.IsDisconnect) {
			Alert.Show(XmlModel.GetLanguage("com_wangluobuwending"), XmlModel.GetLanguage("com_tips"), 1, null, (detail) => {
				GameManager.GetInstance().RetrunLogin();
			}, null, null, false);
		}
		Config.IsDisconnect = true;
	}

	//! 客户端回心跳
	private void OnHeartbeat(ASObject response, ASObject request)
	{
		// Answers the heartbeat by pushing back on the same pair 99999/99998 with no payload, but
		// only when the response passes ActionResult.Check.
		if (ActionResult.Check(response, false, false)) {
			mSocketManager.PushMessage(99999, 99998, null);
		}
	}

	private void OnFogDisconnect(ASObject response, ASObject request)
	{
		// Same one-button alert-then-login flow as OnKick, with a different language key. The
		// pushed data is not read.
		Alert.Show(XmlModel.GetLanguage("com_fog"), XmlModel.GetLanguage("com_tips"), 1, null, (detail) => {
			GameManager.GetInstance().RetrunLogin();
		}, null, null, false);
	}

	//! 充值活动
	private void OnRecharge(ASObject response, ASObject request)
	{
		// The pushed num is passed straight to the tavern model's recruit count. Observers of
		// "show_god_hero_tip" get no payload.
		CommonRewardValue result = response["data"] as CommonRewardValue;
		mTavernModel.ChangeRecruitNumber(result.num);
		NotifyAnObserver("show_god_hero_tip", null);
	}

	//! 充值
	private void OnRechargeId (ASObject response, ASObject request)
	{
		// The pid is added to ShopModel only when present, but "show_pay_id" observers always
		// receive the full result, even with a null pid.
		PayInfoValue result = response["data"] as PayInfoValue;
		if (result.pid != null) {
			ModelManager.GetModel<ShopModel>().AddRechargeId(result.pid);	
		}
		NotifyAnObserver("show_pay_id", result);
	}
	#endregion

	#region 武将信息

	public void RequestHeroList()
	{
		// Reply is handled by HeroListCallBack, which also rebuilds mHeroValue.
		mSocketManager.PushMessage(2, 1, null);
	}

	private void HeroListCallBack(ASObject response, ASObject request)
	{
		// Heros is emptied before the result is checked. A failed reply therefore leaves Heros
		// empty while JunshiList and mHeroValue keep their previous contents.
		Heros.Clear();
		ResultHeroListValue result = response["data"] as ResultHeroListValue;
		// The second argument to Check is false and the third true in most list callbacks here.
		// TreasuryCheckCallBack and OnHeartbeat pass false for both.
		if (ActionResult.Check(result.actionResult, false, true)) {
			if (result.heroList != null) {
				for (int i=0; i<result.heroList.Length; i++) {
					Heros.Add(result.heroList[i]);
				}
				// JunshiList is rebuilt only when a hero array came back. With a null array,
				// "returnJuShi" observers receive the previous counsellor list.
				SetJunShiArray (Heros);
			}
			NotifyAnObserver("returnJuShi", JunshiList);
			NotifyAnObserver("heroUpdate", Heros);
			// InitHero runs after the notifications, so "heroUpdate" observers still see the old
			// mHeroValue caches. The new caches start without items, runes or medicament, which
			// SetAllDataInHeros copies back in.
			InitHero(Heros);
		}
		// Counts toward the startup phase whether or not the reply passed the check.
		CheckStatus();
	}

	#endregion

	#region 武将碎片信息

	public void RequestHeroPicecList()
	{
		mSocketManager.PushMessage (2, 29, null);
	}

	public void HeroPieceListCallback(ASObject response, ASObject request)
	{
		// Cleared before the check, so a failed or empty reply leaves no pieces and
		// CheckHeroRecruit() then reports nothing.
		HeroPieces.Clear();
		HeroPieceListValue result = response["data"] as HeroPieceListValue;
		if (ActionResult.Check(result.actionResult, false, true) && result.listvo != null) {
			HeroPieces.AddRange(result.listvo);
		}
		CheckStatus();
	}

	public bool CheckHeroRecruit()
	{
		// Stops at the first piece that qualifies. The per-piece overload has already sent
		// "ShowHeroRecruit" for it. "HideHeroRecruit" is sent only when no piece qualifies.
		for (int i=0; i<HeroPieces.Count; i++) {
			if (CheckHeroRecruit(HeroPieces[i])) {
				return true;
			}
		}
		NotifyAnObserver("HideHeroRecruit", null);
		return false;
	}

	public bool CheckHeroRecruit(HeroPieceValue piece)
	{
		// The piece's item_id selects an XmlHeroPiece, whose get_hero names the hero the pieces
		// recruit. Both lookups must succeed, or the next line dereferences null.
		XmlHeroPiece xml = XmlModel.Get<XmlHeroPiece>(piece.item_id);
		XmlHero hero = XmlModel.Get<XmlHero>(xml.get_hero);
		// Example: cost_piece 80 and num 80 qualify. The recruit tip is then shown unless the
		// player already owns that hero with status 1.
		if (piece.num >= hero.cost_piece) {
			HeroValue heroValue = GetHeroByHeroid(xml.get_hero);
			if (heroValue == null || heroValue.status != 1) {
				NotifyAnObserver("ShowHeroRecruit", hero);
				return true;
			}
		}
		return false;
	}
	#endregion

	#region 综合方法
	/// <summary>
	/// 装备、符文、战法、训练数据在武将data里。
	/// </summary>
	public void SetAllDataInHeros ()
	{
		// Order matters: items, training, medicament and runes fill the fresh caches before
		// SetFormData. SetFormData itself runs SetIsOnHeros and SetAllHeroList, so both run twice
		// here. mFormImg must already be set, since SetIsOnHeros reads its length.
		HeroPutItem (Items);
		SetIsTraningInHeros (AllTraingData);
		GetMedicamentInHero (MedicamentValue);
		AddRuneInHeros (FuWens);
		SetFormData (mFormImg);
		SetIsOnHeros(mFormImg);

		SetAllHeroList();
	}

	/// <summary>
	/// Sets the jun shi array.
	/// </summary>
	/// <param name="heros">Heros.</param>
	public void SetJunShiArray(List<HeroValue> heros)
	{
		// Any positive is_counsellor marks a counsellor. GetJunShiAdd later uses values 1 to 3 as
		// indexes into junShiIdx.
		JunshiList.Clear();
		for (int i=0;i<heros.Count;i++) {
			if (heros[i].is_counsellor > 0) {
				JunshiList.Add (heros[i]);
			}
		}
	}
	#endregion

	#region 物品信息

	public void RequestItemList()
	{
		mSocketManager.PushMessage (5, 1, null);
	}

	public void RequestManageBag()
	{
		mSocketManager.PushMessage (5, 2, null);
	}

	private void ItemListCallBack(ASObject response, ASObject request)
	{
		// Items is replaced only when listVO is present. A successful reply with a null list keeps
		// the previous Items but still re-runs HeroPutItem and "UpdateEquip".
		OpenItemListValue result = response ["data"] as OpenItemListValue;
		if (ActionResult.Check(result.actionResult, false, true)) {
			if (result.listVO != null) {
				Items.Clear ();
				foreach (ItemValue item in result.listVO) {
					// A positive cancel_bind_time makes the item temporary. UpdateTime counts it
					// down each second and drops the item at zero. Temporary items are left out of
					// itemCounts and GetItemsCountByID.
					if (item.cancel_bind_time > 0) {
						item.isTemp = true;
					}
					Items.Add(item);
				}
				// Rebuilds itemCounts from the fresh list only. Temporary items are skipped inside
				// RefreshItemCount.
				RefreshAllItemCount(result.listVO);
			}
			// HeroPutItem appends to each cache's hasPut list without clearing it. The lists start
			// empty only when InitHero has just rebuilt the caches.
			HeroPutItem (Items);
			NotifyAnObserver("UpdateEquip", Items);
		}
		CheckStatus();
	}

	private void HeroPutItem(List<ItemValue> allItem)
	{
		// Each item is added to the hasPut list of every cache with the same hero_id. Items whose
		// hero_id matches no cache are not kept anywhere.
		if (allItem.Count > 0) {
			for (int i=0; i<allItem.Count; i++) {
				for (int j=0; j < mHeroValue.Count; j++) {
					if (allItem[i].hero_id == mHeroValue[j].hero_id) {
						mHeroValue [j].hasPut.Add (allItem [i]);
					}
				}
			}
		}
	}
	#endregion

	#region 玩家资源信息

	private void PushResourceCallBack(ASObject response, ASObject request)
	{
		// Each entry is a (type, value or str) pair. A few types get special handling first. Then
		// every entry is written into the mUser field named by its type.
		ResultPushResourceValue value = response ["data"] as ResultPushResourceValue;
		if (value.listvo != null) {
			foreach (PushResourceValue vo in value.listvo) {
				// A "task" entry with value 2 raises the main-task count by one. Other task values
				// only go through the generic field write below.
				if (vo.type == "task") {
					if (vo.value == 2) {
						++taskMainFlagNum;
						CheckTaskFlag ();
					}
				}
				else if (vo.type == "captive")
				{
					// A captive push marks the WarHall building with an idle marker. The setfree
					// branch below removes that marker when the last captive is gone.
					CityController.AddBuildIdle(HomeController.GetBuildByName("WarHall"), 0, "fulu", -2.6f, 100);
				}
				else if (vo.type == "setfree" && mWarHallModel.CaptiveHeroDataCache != null)
				{
					// The captive cache is edited in place and assigned back. When the count
					// reaches zero, both isWarHallCaptive and the WarHall idle marker are cleared.
					Dictionary<int, PrisonCaptiveListValue> p_caps = mWarHallModel.CaptiveHeroDataCache;
					if (p_caps.ContainsKey(vo.value))
					{
						p_caps.Remove(vo.value);
					}
					mWarHallModel.CaptiveHeroDataCache = p_caps;
					if (p_caps.Count == 0)
					{
						isWarHallCaptive = false;
						CityController.RemoveIdle(HomeController.GetBuildByName("WarHall"));
					}
				}
				else if(vo.type == "addorders") {
					// Orders are added to the current count rather than replaced. The generic
					// write below then still runs with the type "addorders".
					mUser.orders += vo.value;
				} else if(vo.type == "family_id") {
					if(vo.value > 0) {
						
						// The first-join reward runs only while User.getfamily is 1, and clears
						// it, so the popup is shown once.
						if(User.getfamily == 1) {
							string allPrizes = XmlModel.GetLanguage("family_shoucijiarujiangli");
							// The language entry is read as three underscore-separated integers in
							// the order bid, id, num. An entry with fewer than three parts throws
							// here.
							string[] prize = allPrizes.Split('_');
							CommonRewardValue arguments = new CommonRewardValue ();
							arguments.bid = int.Parse(prize [0]);
							arguments.id = int.Parse(prize [1]);
							arguments.num = int.Parse(prize[2]);
							RewardPopup.Show(arguments, XmlModel.GetLanguage("family_shoucijiarujiangli_tips"), true, null, false, true);
							User.getfamily = 0;
							
							NotifyAnObserver("GET_FIRST_JOIN_FAMILY_REWARD", null);
						}
						
						isFamilyTip = true;
					} else {
						// A family_id of 0 or less means the player left. Board and box counts are
						// zeroed and the "Family" flag is removed before "LEAVE_FAMILY" is sent.
						mFamilyBoardNum = 0;
						mFamilyBoxNum = 0;
						CityController.RemoveFlag ("Family", false);
						NotifyAnObserver("LEAVE_FAMILY", null);
					}
					
					// The family task view is reopened on both join and leave, so the family task
					// count is refreshed either way.
					mTaskModel.OpenInteriorTaskView(ETaskType.Family);
				} else if(vo.type == "family_place" && User.family_place == 0 && vo.value > 1) {
					LabelAlert.Show(XmlModel.GetLanguage("family_joinSucceed"), null, 1.5f, 59);
				}
				
				// A non-null str wins over the numeric value, so string-valued user fields are
				// written from str.
				if (vo.str != null)
				{
					ObjectHelper.SetValue (mUser, vo.type, vo.str);
				}
				else
				{
					ObjectHelper.SetValue (mUser, vo.type, vo.value);
				}
				// Runs after the write, so mUser.level already holds the pushed level. Example:
				// lastUserLevel 10 and a push of 11 re-request buildings and send "LEVEL_UP". A
				// repeated push of 11 then does nothing.
				if (vo.type == "level" && lastUserLevel < mUser.level) {
					lastUserLevel = mUser.level;
					mCityModel.RequsetBuildingInfo(false);
					NotifyAnObserver("LEVEL_UP", null);
				}
				PlaySound(vo.type, vo.value);
			}
			NotifyAnObserver("UpdateResource", value.listvo);
		}
		// Called after every resource push, even when listvo is null.
		mTavernModel.LevelUp ();
	}

	private void PlaySound(string type, int value)
	{
		// Sounds are chosen by resource type when the given value exceeds the matching mUser
		// field. The silver sound is also held back while needDelay is set or the palace model is
		// in auto mode.
		if (type == "silver" && value > mUser.silver && !needDelay && !mPalaceModel.isAuto)
		{
			AudioManager.PlaySound ("get_gold");
		}
		else if (type == "army_num" && value > mUser.army_num)
		{
			AudioManager.PlaySound("get_army");
		}
		else if (type == "forage" && value > mUser.forage)
		{
			AudioManager.PlaySound ("get_award");
		}
		else if (type == "gold" && value > mUser.gold)
		{
			AudioManager.PlaySound ("get_award");
		}
	}

	private void PushMailCallBack(ASObject response, ASObject request)
	{
		// A push without pushEmail is ignored entirely. With one, the local cache is either
		// updated in place or fully reloaded, and the mail flag is recomputed.
		ResultPushEmailValue value = response ["data"] as ResultPushEmailValue;
		if (value.pushEmail != null) {
			
			// 如果已经初始化，那么替换邮件
			// 如果没有初始化，那么重新加载
			if (mMailModel.AllEmailCache != null)
			{
				// Types 1 and 2 also raise first-open markers on the mail model so those tabs know
				// fresh mail arrived.
				if (value.email.type == 1)
				{
					mMailModel.isFirstOpenFriend = true;
				}
				else if (value.email.type == 2)
				{
					mMailModel.isFirstOpenBattle = true;
				}
				// The new mail goes to the front of its type's list. The unread count is then
				// taken from the server value for that same type.
				mMailModel.AllEmailCache [value.email.type].emailValue.Insert (0, value.email);
				mMailModel.AllEmailCache [value.email.type].num = value.pushEmail [value.email.type].num;
				// Every message of this type is rescanned. One is subtracted for each message from
				// a blacklisted sender whose unread field is 0. Example: server count 5 with two
				// such messages gives 3.
				for(int i = 0; i < mMailModel.AllEmailCache [value.email.type].emailValue.Count; i++)
				{
					if(BlackMemberList != null){
						foreach(UserBlackValue _blackMenber in BlackMemberList)
						{
							if(mMailModel.AllEmailCache [value.email.type].emailValue[i].from_id == _blackMenber.user_id && mMailModel.AllEmailCache [value.email.type].emailValue[i].unread == 0)
							{
								mMailModel.AllEmailCache [value.email.type].num--;
								break;
							}
						}
					}
				}
			}
			else
			{
				// When no cache exists yet, the whole list is requested instead. UpdateMailList
				// then refreshes the flag when it arrives.
				mMailModel.ResquetGetMailList();
			}
			// Recomputed even when only a reload was requested, from whatever AllEmailCache
			// currently holds.
			CheckMailFlag ();
		}
	}

	private void PushFamilyCallBack(ASObject response, ASObject request)
	{
		// The payload is ignored. Any family push just raises isShowRed and tells "changeRed"
		// observers.
		this.isShowRed = true;
		NotifyAnObserver("changeRed", null);
	}

	#endregion

	#region 符文资源信息

	private void PushRunesCallBack(ASObject response, ASObject request)
	{
		// Appends to FuWens without touching the hero caches. Runes reach the heroes only on the
		// next AddRuneInHeros.
		StoneFuInfoVOListValue result = response ["data"] as StoneFuInfoVOListValue;
		FuWens.Add (result);
	}

	#endregion

	#region 添加道具通知

	private void PushEquipCallBack(ASObject response, ASObject request)
	{
		// A null payload is ignored. Otherwise RefreshEquip decides between add, update and remove
		// by tid and num.
		ItemValue result = response ["data"] as ItemValue;
		if (result != null) {
			RefreshEquip (result);
			NotifyAnObserver("PushEquip", result);
		}
	}

	private void PushHeroPieceCallBack(ASObject response, ASObject request)
	{
		// The recruit check runs on the pushed count before the list is updated, so it can show
		// the tip as soon as the threshold is reached.
		HeroPieceValue heroPiece = response ["data"] as HeroPieceValue;
		if (heroPiece != null) {
			CheckHeroRecruit (heroPiece);
			// An existing entry takes the pushed num and is removed once it drops to 0 or below.
			// Returning at once is required because RemoveAt shifted the list.
			for (int i=0; i<HeroPieces.Count; ++i) {
				if (HeroPieces [i].item_id == heroPiece.item_id) {
					HeroPieces [i].num = heroPiece.num;
					if (heroPiece.num <= 0) {
						HeroPieces.RemoveAt (i);
					}
					CheckGeneralsStarUpFlag();
					return;
				}
			}
			// A piece not yet in the list is appended as pushed, even with a num of 0.
			HeroPieces.Add (heroPiece);
			CheckGeneralsStarUpFlag();
		}
	}
	#endregion

	#region 成就标识

	void PushAchievementCallBack (ASObject response, ASObject request)
	{
		// Each push counts one more claimable achievement. GetAchievementReward lowers the count
		// when one is claimed.
		++achievementFlagNum;
		CheckAchievementFlag ();
	}
	#endregion

	#region 招募武将

	void PushHeroCallBack (ASObject response, ASObject request)
	{
		// The new hero joins Heros and gets a fresh cache. Its cache holds no items, runes or
		// medicament until the next SetAllDataInHeros.
		HeroValue heroVO = response ["data"] as HeroValue;
		if (heroVO != null) {
			Heros.Add (heroVO);
			
			HeroValueCache heroValuecache = new HeroValueCache(heroVO);
			mHeroValue.Add(heroValuecache);
			
			SetAllHeroList();
		}
	}
	#endregion

	#region 声望加成buff

	//! 更新军团城池效果
	void PushWarCityBuffCallBack (ASObject response, ASObject request)
	{
		PushUserEquipBuffValue value = response ["data"] as PushUserEquipBuffValue;
		if (value.listvo != null) {
			// Observers of "PushWarCityBuff" receive the previous buff array. The new one is
			// already stored in mUser, so they can compare the two.
			EquipBuffValue[] old_buff = mUser.warcity_buff;
			mUser.warcity_buff = value.listvo;
			NotifyAnObserver("PushWarCityBuff", old_buff);
			
		}
	}

	void PushEquipBuffCallBack (ASObject response, ASObject request)
	{
		PushUserEquipBuffValue value = response ["data"] as PushUserEquipBuffValue;
		if (value.listvo != null) {
			EquipBuffValue[] old_buff = mUser.equip_buff;
			mUser.equip_buff = value.listvo;
			NotifyAnObserver("PushEquipBuff", old_buff);
		}
	}

	#endregion

	#region 国库

	public void RequsetTreasuryList()
	{
		// Reply is handled by TreasuryCheckCallBack.
		mSocketManager.PushMessage(22, 1, null);
	}

	//! 国库
	private void TreasuryCheckCallBack(ASObject response, ASObject request)
	{
		TreasuryListValue result = response ["data"] as TreasuryListValue;
		// Writes the backing field directly, so a negative free_proc is not clamped the way the
		// treasuryFree setter clamps it.
		if (ActionResult.Check(result.actionResult, false, false)) {
			treasuryId = result.treasury_id;
			mTreasuryFree = result.free_proc;
			// The treasury view is opened automatically only while the tutorial flag isInGuide is
			// set.
			if(isInGuide)
			{
				NotifyAnObserver("OpenTreasury", null);
			}
		}
		CheckStatus();
	}
	#endregion

	#region 训练武将
	/// <summary>
	/// 训练武将协议。
	/// </summary>
	public void TraningRequest()
	{
		mSocketManager.PushMessage (2, 6, null);
	}

	//! 开启训练协议回调
	private void onTraningCallBack(ASObject response, ASObject request) {
		// Stores the training slots and decides isGeneralsFlag: whether an idle slot could take an
		// on-formation hero who is below the player's level.
		TraingListValue result = response ["data"] as TraingListValue;
		if (ActionResult.Check(result.actionResult, false, true)) {
			AllTraingData = result.traningList;
			upHeroNums = result.proc;
			// Cleared first. It stays false when the reply carries no slots.
			isGeneralsFlag = false;
			int traningHeroNum = 0;
			int notLvUpHero = 0;
			//有多少武将不满足今天状态
			if (AllTraingData != null)
			{
				// mAllIsOnHeroList comes from the last SetAllHeroList. Before the first one it is
				// empty, so notLvUpHero stays 0 and the flag cannot be set.
				foreach (GeneralsItemValue item in mAllIsOnHeroList)
				{
					if (item.hero.level < User.level) {
						notLvUpHero ++;
					}
				}
				// Counts slots whose ctime is still ahead of TimeHelper.ticks or is nonzero.
				for (int j = 0; j < AllTraingData.Length; j++) {
					if (AllTraingData [j].ctime - TimeHelper.ticks > 0 || AllTraingData [j].ctime > 0) {
						traningHeroNum ++;
					}
				}
				// A slot with status 1 that is finished or empty raises the flag when under-level
				// heroes outnumber busy slots. Example: 3 under-level heroes and 1 busy slot gives
				// 3 > 1, so the flag is set.
				for (int k = 0; k < AllTraingData.Length; k++) {
					if (AllTraingData [k].ctime - TimeHelper.ticks <= 0 || AllTraingData[k].ctime == 0) {
						if (AllTraingData [k].status == 1 && notLvUpHero > traningHeroNum) {
							isGeneralsFlag = true;
							break;
						}
					}
				}
			}
			
			// Copies the busy state into each hero cache, then "traning_view" observers get the
			// raw slot array.
			SetIsTraningInHeros (AllTraingData);
			NotifyAnObserver("traning_view", result.traningList);
		}
		CheckStatus();
	}

	/// <summary>
	/// SetIsTraningInHeros
	/// </summary>
	/// <param name="value">Value.</param>
	public void SetIsTraningInHeros(TraningValue[] value)
	{
		// A null array leaves every cache's is_tranning as it was. Otherwise each cache is reset
		// to 0 first.
		if (value != null) {
			for (int i=0; i<mHeroValue.Count; i++) {
				mHeroValue[i].is_tranning = 0;
				for(int j=0; j<value.Length; j++){
					// A hero counts as training only in a status-1 slot whose nonzero ctime is
					// still ahead of the tick counter.
					if (value[j].status == 1 && value[j].ctime - TimeHelper.ticks > 0 && value[j].ctime != 0 && value[j].hero_id == mHeroValue[i].hero_id) {
						mHeroValue[i].is_tranning = 1;
						break;
					}
				}
			}
		}
	}

	#endregion

	#region 医馆

	public void OpenHeroMedicamentView()
	{
		// Reply is handled by HeroMedicamentCallBack.
		mSocketManager.PushMessage(2, 19, null);
	}

	private void HeroMedicamentCallBack(ASObject response, ASObject request)
	{
		// Stores the array before copying it into heroes, so later CheckGeneralsCultureFlag and
		// AddMedicalData read the same data.
		ResultHeroMedicamentListValue result = response["data"] as ResultHeroMedicamentListValue;
		if (ActionResult.Check(result.actionResult, false, true)) {
			MedicamentValue = result.listValue;
			GetMedicamentInHero(MedicamentValue);
			
			NotifyAnObserver("OpenMedicamentCallBack", result.listValue);
		}
		CheckStatus();
	}

	public void GetMedicamentInHero(HeroMedicamentValue[] value)
	{
		// A null array leaves both the caches and the added stats untouched.
		if (value != null) {
			for (int i = 0; i < mHeroValue.Count; i++) {
				mHeroValue[i].medicamentValue.Clear();
			}
			// First pass: the bonus totals are written onto the HeroValue objects in Heros, not
			// onto the caches.
			for (int i = 0; i < Heros.Count; i++) {
				for (int j = 0; j < value.Length; j++) {
					// Only heroes with a non-empty record are reset and re-summed. A hero missing
					// from the array keeps its previous added values.
					if (value[j].hero_id == Heros[i].hero_id && value[j].array.Length > 0) {
						Heros[i].commander_added = 0;
						Heros[i].strength_added = 0;
						Heros[i].intelligence_added = 0;
						for (int k = 0; k < value[j].array.Length; k++) {
							if (value[j].array[k].itemId > 0) {
								XmlEquip xml = XmlModel.Get<XmlEquip>(value[j].array[k].itemId);
								// contains_content is split on '_'. Part 1 picks the stat (1
								// commander, 2 strength, 3 intelligence) and part 2 is the amount.
								// Example: "a_2_15" adds 15 to strength_added.
								string[] contains = xml.contains_content.Split('_');
								switch (contains[1]) {
								case "1":
									Heros[i].commander_added += int.Parse(contains[2]);
									break;
								case "2":
									Heros[i].strength_added += int.Parse(contains[2]);
									break;
								case "3":
									Heros[i].intelligence_added += int.Parse(contains[2]);
									break;
								}
							}
						}
					}

				}
			}
			// Second pass fills each cache's medicamentValue. The bound uses the HeroValue
			// property, which returns mHeroValue itself.
			for (int i = 0; i < this.HeroValue.Count; i++) {
				for (int j = 0; j < value.Length; j++) {
					if (value[j].hero_id == mHeroValue[i].hero_id) {
						mHeroValue[i].medicamentValue.Add(value[j]);
					}
				}
			}
		}
	}
	#endregion

	#region 预览购买次数

	public void RequestPreBuyOrder ()
	{
		mSocketManager.PushMessage (4, 5, null);
	}
	
	private void PreBuyOrderCallback (ASObject response, ASObject request)
	{
		ResultBuyOrderValue value = response ["data"] as ResultBuyOrderValue;
		if (ActionResult.Check (value.actionResult, false, true)) {
			// Read through the orderCount property. It is left unchanged when the check fails.
			mOrderCount = value.num;
		}
		CheckStatus();
	}
	
	#endregion

	#region 购买次数

	public void RequestBuyOrder ()
	{
		mSocketManager.PushMessage (4, 6, null);
	}
	
	private void BuyOrderCallback (ASObject response, ASObject request)
	{
		// A successful purchase re-requests the count so orderCount stays current.
		if (ActionResult.Check (response, false, true)) {
			RequestPreBuyOrder();
			// The text shows the name of the XmlEquip entry with id 18 followed by a fixed "+50".
			// Neither part is read from the reply.
			XmlEquip xml = XmlModel.Get<XmlEquip>(18);
			TextAlert.Show(XmlModel.GetLanguage("4_10") + "\n" + xml.item_name + " +" + 50, Color.green, 45, null);
		}
	}
	#endregion

	#region 符文
	public void OpenRunesView()
	{
		mSocketManager.PushMessage(30, 1, null);
	}

	void GetRunesViewInfo(ASObject response, ASObject request)
	{
		// FuWens is replaced with a new empty list before the check. After a failed reply it is
		// empty but no longer null.
		StoneFuInfoValue result = response["data"] as StoneFuInfoValue;
		FuWens = new List<StoneFuInfoVOListValue>();
		if (ActionResult.Check(result.actionResult, false, true)) {
			if (result.list_vo != null && result.list_vo.Length > 0) {
				for (int i=0; i<result.list_vo.Length; i++) {
					FuWens.Add(result.list_vo[i]);
				}
			}
			// Copies runes into the hero caches only when the reply passed.
			AddRuneInHeros(FuWens);

			NotifyAnObserver("Get_runes_list", result.list_vo);
		}
		CheckStatus();
	}
	#endregion

	#region 阵型

	public void RequestOpenView()
	{
		mSocketManager.PushMessage(6, 1, null);
	}

	private void GetViewInfoCallBack(ASObject response, ASObject request)
	{
		// Stores the forms and the cold team, then SetFormData rebuilds the grid, the on-formation
		// flags and the hero collection.
		ResultFormListValue result = response ["data"] as ResultFormListValue;
		if (ActionResult.Check(result.actionResult, false, true)) {
			mFormImg = result.formList;
			mFormCold = result.coldteam;
			SetFormData(mFormImg);
			NotifyAnObserver("GetInfo", result);
		}
		CheckStatus();
	}

	//! 征兵信息: the levy cooldown and today's levy count, told to "GetInfo" observers
	public void RequestLevyInfo()
	{
		mSocketManager.PushMessage(8, 5, null);
	}

	private void GetLevyInfoCallBack(ASObject response, ASObject request)
	{
		// The levy reply reuses the "GetInfo" notification, so those observers receive either a
		// ResultFormListValue or a ResultCollectionArmyValue. This handler does not call
		// CheckStatus.
		ResultCollectionArmyValue result = response ["data"] as ResultCollectionArmyValue;
		if (ActionResult.Check(result.actionResult)) {
			NotifyAnObserver("GetInfo", result);
		}
	}

	public void SetFormData(FormValue[] mFormImg)
	{
		// The grid is rebuilt only while the on-formation id still equals currentFormId, or after
		// a position change was marked. Otherwise "NotCurForm" observers get the current id.
		if (isOnFormValue.form_id == currentFormId || isChangePos)
		{
			setGridPos(mFormImg);
			isChangePos = false;
		} else {
			NotifyAnObserver("NotCurForm", currentFormId);
		}
		// Runs in both branches, so on-formation flags and the sorted collection follow the new
		// form data even when the grid is not rebuilt.
		SetIsOnHeros(mFormImg);
		SetAllHeroList();
	}

	private void setGridPos(FormValue[] values)
	{
		// Only forms with a level above 0 are listed. A null array leaves the list empty.
		formationListData.Clear();
		if (values != null) {
			for (int i=0; i<values.Length; i++) {
				// Only forms with a level above 0 are learned and shown. Forms at level 0 are
				// skipped entirely.
				if (values[i].level > 0) {		// 阵法图片上的武将信息
					FormationData item = new FormationData();
					// The form with is_on 1 becomes isOnFormValue and currentFormId, and fills
					// mPos and mXmlHeroValue through setPosData.
					if (values[i].is_on == 1) {
						setPosData(values[i]);
						// formationSelect is changed in place rather than replaced. If
						// UpdateFormSelected earlier pointed it at a list item, that item's fields
						// change too.
						formationSelect.isSelecte = false;
						formationSelect.is0n = true;
						formationSelect.formation = XmlModel.Get<XmlFormation>(values[i].form_id);
						formationSelect.level = values[i].level;
						isOnFormValue = values[i];
						currentFormId = values[i].form_id;
					}
					// Each listed form gets a fresh FormationData, so earlier selections in the
					// list are dropped.
					item.is0n = values[i].is_on == 1 ? true : false;
					item.formation = XmlModel.Get<XmlFormation>(values[i].form_id);
					item.level = values[i].level;
					formationListData.Add(item);
				}
			}
		}
	}

	public void setHeroListData(List<HeroValue> mValue)
	{
		for (int i=0; i<mValue.Count; i++) {
			GeneralsItemValue item = new GeneralsItemValue();
			item.hero = mValue[i];
		}
		NotifyAnObserver("updateHeroInfo", selectHero);
		NotifyAnObserver("updateHeroJunShi", null);
	}

	public void setPosData(FormValue value)
	{
		// mPos keeps all nine slots, zeros included, so a list index is the slot number.
		// SetFormPos, in contrast, keeps only filled slots.
		mPos.Clear();
		mXmlHeroValue.Clear();
		mPos.Add(value.pos1);
		mPos.Add(value.pos2);
		mPos.Add(value.pos3);
		mPos.Add(value.pos4);
		mPos.Add(value.pos5);
		mPos.Add(value.pos6);
		mPos.Add(value.pos7);
		mPos.Add(value.pos8);
		mPos.Add(value.pos9);
		// Example: pos3 holding hero 1005 gives an XmlHero for 1005 with pos 2 and is_on 1 in
		// mXmlHeroValue.
		for (int i=0; i< mPos.Count; i++) {
			if (mPos[i] > 0) {
				XmlHero heroValue = XmlModel.Get<XmlHero>(mPos[i]);
				heroValue.pos = i;
				heroValue.is_on = 1;
				mXmlHeroValue.Add(heroValue);
			}
		}
	}

	//! 上阵武将排序
	public void SetAllHeroList()
	{
		// Rebuilds the collection shown in the hero list. On-formation non-counsellors come first,
		// then counsellors, then other status-1 heroes by level. HeroComparer then sorts the whole
		// collection.
		mHeroCollection.Clear();
		mAllIsOnHeroList.Clear();
		List<GeneralsItemValue> notOnList = new List<GeneralsItemValue>();
		List<GeneralsItemValue> onList = new List<GeneralsItemValue>();
		for (int i=0; i<mHeroValue.Count; i++) {
			GeneralsItemValue item = new GeneralsItemValue();
			// The hero comes from Heros by id. A cache whose id is missing from Heros yields a
			// null hero, and the reads below would throw.
			item.hero = GetHeroByHeroid(mHeroValue[i].hero_id);
			// A counsellor is never treated as on formation here even if its cache has is_on set.
			// It goes through notOnList to the counsellor group.
			if (mHeroValue[i].is_on > 0 && mHeroValue[i].is_counsellor <= 0) {
				item.isOn = true;
				if (selectHero != null && item.hero.hero_id == selectHero.hero.hero_id) {
					item.isSelected = true;
					selectHero = item;
				} else {
					item.isSelected = false;
				}
				mHeroCollection.Add(item);
				mAllIsOnHeroList.Add(item);
			} else {
				item.isOn = false;
				notOnList.Add(item);
			}
		}

		// Each new item takes over the selection if its hero_id matches selectHero. selectHero is
		// then pointed at the new item so it survives the rebuild.
		for(int i  = 0; i < notOnList.Count; i++){
			if(notOnList[i].hero.is_counsellor > 0){
				if (selectHero != null && notOnList[i].hero.hero_id == selectHero.hero.hero_id) {
					notOnList[i].isSelected = true;
					selectHero = notOnList[i];
				} else {
					notOnList[i].isSelected = false;
				}	
				mHeroCollection.Add(notOnList[i]);
			}else{
				onList.Add(notOnList[i]);
			}
		}

		// Level descending, then hero_id ascending. Example: (level 30, id 5), (30, 2), (40, 9)
		// sort to ids 9, 2, 5.
		onList.Sort ((left, right) => {
			int result;
			if (left.hero.level > right.hero.level) {
				result = -1;
			} else if (left.hero.level < right.hero.level) {
				result = 1;
			} else if (left.hero.hero_id < right.hero.hero_id) {
				result = -1;
			} else if (left.hero.hero_id > right.hero.hero_id) {
				result = 1;
			} else {
				result = 0;
			}
			return result;
		});

		// Heroes in this last group whose status is not 1 are left out of mHeroCollection.
		for(int i  = 0; i < onList.Count; i++){
			if(onList[i].hero.status == 1){
				if (selectHero != null && onList[i].hero.hero_id == selectHero.hero.hero_id) {
					onList[i].isSelected = true;
					selectHero = onList[i];
				} else {
					onList[i].isSelected = false;
				}
				mHeroCollection.Add(onList[i]);
			}
		}
		// The final order is whatever HeroComparer decides. The group order above only affects
		// ties it leaves.
		mHeroCollection.Sort (HeroComparer.Instance);

		// These checks read mHeroCollection, so they must run after it is rebuilt.
		CheckGeneralsStarUpFlag();
		CheckGeneralsEquipFlag();
		CheckFormationFlag();
	} 

	public void UpdateFormSelected(FormationData value)
	{
		// Compared by reference. Passing the current selection again changes nothing. Otherwise
		// the old item is unselected and both items are refreshed in the list.
		if (formationSelect != value) {
			if (formationSelect != null) {
				formationSelect.isSelecte = false;
				formationListData.UpdateItem (formationSelect);
			}
			formationSelect = value;
			formationSelect.isSelecte = true;
			formationListData.UpdateItem (formationSelect);
		}
	}

	// 设置所有上阵武将
	private void SetIsOnHeros(FormValue[] form)
	{
		// Only the first form with is_on 1 is used.
		List<int> value = new List<int> ();
		for(int i=0; i<form.Length; i++) {
			if (mFormImg[i].is_on == 1) {
				value = SetFormPos(mFormImg[i]);
				break;
			}
		}
		// When no form is on, or it has no heroes, every cache keeps its previous is_on value.
		if (value.Count > 0) {
			for(int i=0; i<mHeroValue.Count; i++){
				mHeroValue[i].is_on = 0;
				for(int j=0; j<value.Count; j++){
					if (value[j] == mHeroValue[i].hero_id) {
						mHeroValue[i].is_on = 1;
						break;
					}
				}
			}
		}
	}

	public List<int> SetFormPos(FormValue FormValue)
	{
		// Keeps slot order but skips empty slots. Example: pos1 3, pos2 0, pos3 7 gives [3, 7].
		List<int> value = new List<int> ();
		if (FormValue.pos1 > 0) {
			value.Add(FormValue.pos1);
		}
		if (FormValue.pos2 > 0) {
			value.Add(FormValue.pos2);
		}
		if (FormValue.pos3 > 0) {
			value.Add(FormValue.pos3);
		}
		if (FormValue.pos4 > 0) {
			value.Add(FormValue.pos4);
		}
		if (FormValue.pos5 > 0) {
			value.Add(FormValue.pos5);
		}
		if (FormValue.pos6 > 0) {
			value.Add(FormValue.pos6);
		}
		if (FormValue.pos7 > 0) {
			value.Add(FormValue.pos7);
		}
		if (FormValue.pos8 > 0) {
			value.Add(FormValue.pos8);
		}
		if (FormValue.pos9 > 0) {
			value.Add(FormValue.pos9);
		}
		return value;
	}

	public List<int> CurFormAllHero(int id) {
		// Empty when forms are not loaded. Every form with a matching id contributes its filled
		// slots in pos1 to pos9 order.
		List<int> value = new List<int> ();
		if (mFormImg == null)
		{
			return value;
		}
		// Unlike SetIsOnHeros, this does not look at is_on, so any stored form id can be queried.
		for (int i = 0; i < mFormImg.Length; i++) {
			if (mFormImg [i].form_id == id) {
				if (mFormImg [i].pos1 > 0) {
					value.Add (mFormImg [i].pos1);
				}
				if (mFormImg [i].pos2 > 0) {
					value.Add (mFormImg [i].pos2);
				}
				if (mFormImg [i].pos3 > 0) {
					value.Add (mFormImg [i].pos3);
				}
				if (mFormImg [i].pos4 > 0) {
					value.Add (mFormImg [i].pos4);
				}
				if (mFormImg [i].pos5 > 0) {
					value.Add (mFormImg [i].pos5);
				}
				if (mFormImg [i].pos6 > 0) {
					value.Add (mFormImg [i].pos6);
				}
				if (mFormImg [i].pos7 > 0) {
					value.Add (mFormImg [i].pos7);
				}
				if (mFormImg [i].pos8 > 0) {
					value.Add (mFormImg [i].pos8);
				}
				if (mFormImg [i].pos9 > 0) {
					value.Add (mFormImg [i].pos9);
				}
			}
		}
		return value;
	}
	#endregion
	
	/// <summary>
	/// 符文放入英雄。
	/// </summary>
	public void AddRuneInHeros(List<StoneFuInfoVOListValue> data)
	{
		// A null or empty list leaves every cache's runes as they were. Otherwise each cache gets
		// exactly the runes whose heroid matches it.
		if (data != null && data.Count > 0) {
			for (int i = 0; i < mHeroValue.Count; i++) {
				mHeroValue[i].runeValue.Clear();
			}
			// Runes whose heroid matches no cache are dropped from the caches but stay in FuWens.
			for(int i = 0; i < mHeroValue.Count; i++) {
				mHeroValue[i].runeValue.Clear();
				for(int j = 0; j < data.Count; j++) {
					if (data[j].heroid == mHeroValue[i].hero_id) {
						mHeroValue[i].runeValue.Add(data[j]);
					}
				}
			}
		}
	}

	///////////////////////////// 监听事件 ////////////////////////////
	private void OnGetBuildInfo(object data)
	{
		// Counts one startup reply. The building data itself is read later through mCityModel.
		CheckStatus();
	}

	private void OnSetPush (object data)
	{
		// Maps setting id to flag. A repeated id in the payload makes Dictionary.Add throw.
		Dictionary<int, int> pushs = new Dictionary<int, int>();
		foreach (ListSettingPanelValue vo in data as ListSettingPanelValue[])
		{
			pushs.Add(vo.id, vo.flag);
		}
		// Only XmlSetConfig entries with type 1 are applied. A flag of 0 turns the setting off and
		// any other value turns it on.
		ArrayList configs = XmlModel.GetAll("XmlSetConfig");
		foreach (XmlSetConfig config in configs)
		{
			// Configs of other types are left as they are, even if the payload has an id for them.
			if (config.type != 1) continue;
			if (pushs.ContainsKey(config.id))
			{
				SettingConfig.changeSet(config.key, pushs[config.id] == 0 ? false : true);
			}
		}
		CheckStatus();
	}

	private void GetTecInfo(object data)
	{
		// Counts one reply, then unsubscribes so later tech views do not count again.
		CheckStatus();
		// Passes a fresh delegate for the same method. Delegates compare equal by target and
		// method.
		mTraningModel.RemoveObserver("TeconologyView", new NotificationObserver(this.GetTecInfo));
	}

	private void GetBusinessInfo(object data)
	{
		CheckStatus();
		mTraningModel.RemoveObserver("BusinessView", new NotificationObserver(this.GetBusinessInfo));
	}

	private void GetArmyData(object data)
	{
		// CheckStatus runs before ArmyValue is stored. If this reply completes the phase,
		// "Complete" observers still see the previous ArmyValue.
		CheckStatus();
		ArmyValue = data as ArenaOpenSoldierValue;
		mTraningModel.RemoveObserver("ArenaView", new NotificationObserver(this.GetArmyData));
	}

	//! 更新玩家战力
	private void OnUpdateUserOverPower (object data)
	{
		// Re-sends the training model's power update under this model's own name, with no payload.
		this.NotifyAnObserver("UpdateUserOverPower", null);
	}
	#region 鸿点
	public void CheckMeetingFalg()
	{
		// Each of the four meeting flags is reset only when its source data exists. Otherwise it
		// keeps its last value.
		if (mTraningModel.BusinessData != null) {
			isMeetingBussine = false;
			for (int i = 0; i < mTraningModel.BusinessData.Length; i++) {
				XmlConstruction xml = XmlModel.Get<XmlConstruction>(mTraningModel.BusinessData [i].business_id + "_" + mTraningModel.BusinessData [i].cur_level);
				if (xml != null) {
					string[] limit = xml.upgrade_limit.Split (':');
					// Field 2 of upgrade_limit (split on ':') is the needed level of the building
					// with id 22000006. Example: limit "x:y:12" with that building at level 12 and
					// cur_level below 26 sets the flag.
					if (mCityModel.GetBuildDataById (22000006) != null && mCityModel.GetBuildDataById (22000006).clv >= int.Parse (limit [2]) && mTraningModel.BusinessData [i].cur_level < 26) {
						isMeetingBussine = true;
						break;
					}
				}
			}
		}
		// Same test for military tech, capped at level 41.
		if (mTraningModel.MilitaryData != null)
		{
			isMeetingTeconology = false;
			for (int i = 0; i < mTraningModel.MilitaryData.Length; i++) {
				XmlTechnology xml = XmlModel.Get<XmlTechnology>(mTraningModel.MilitaryData [i].tech_id + "_" + mTraningModel.MilitaryData [i].cur_level);
				if (xml != null) {
					string[] limit = xml.upgrade_limit.Split (':');
					if (mCityModel.GetBuildDataById (22000006) != null && mCityModel.GetBuildDataById (22000006).clv >= int.Parse (limit [2]) && mTraningModel.MilitaryData [i].cur_level < 41) {
						isMeetingTeconology = true;
						break;
					}
				}
			}
		}
		// Formation configs give upgrade_limit as a plain number, and formation level is capped at
		// 25.
		if (mFormImg != null)
		{
			isMeetingFormation = false;
			for (int i = 0; i < mFormImg.Length; i++) {
				XmlUpdateFormation xml = XmlModel.Get<XmlUpdateFormation>(mFormImg [i].form_id + "_" + mFormImg [i].level);
				if (xml != null) {
					int needLv = xml.upgrade_limit;
					// The first form that can be upgraded sets the flag and ends the scan.
					if (mCityModel.GetBuildDataById (22000006) != null && mCityModel.GetBuildDataById (22000006).clv >= needLv && mFormImg [i].level < 25) {
						isMeetingFormation = true;
						break;
					}
				}
			}
		}
		// World soldier tech uses the same ':' limit format and the 41 cap as military tech.
		if (mTraningModel.PworldSoldierData != null) {
			isMeetingWorldSoldier = false;
			for (int i = 0; i < mTraningModel.PworldSoldierData.Length; i++) {
				XmlWorldSoldier xml = XmlModel.Get<XmlWorldSoldier>(mTraningModel.PworldSoldierData [i].tech_id + "_" + mTraningModel.PworldSoldierData [i].cur_level);
				if (xml != null) {
					string[] limit = xml.upgrade_limit.Split (':');
					if (mCityModel.GetBuildDataById (22000006) != null && mCityModel.GetBuildDataById (22000006).clv >= int.Parse (limit [2]) && mTraningModel.PworldSoldierData [i].cur_level < 41) {
						isMeetingWorldSoldier = true;
						break;
					}
				}
			}
		}
	}
	
	
	//! 生产中心的更新红点提示
	public void CheckProductionCenterFlag()
	{
		// Only products with tid 19000201 are checked. The flag comes on when any of them is below
		// the player's level.
		if (mProductionCenterModel.PresultProductListValue != null) {
			int level = 0;
			isProductionCenter = false;
			// PresultProductListValue.listvo.product must be present whenever
			// PresultProductListValue is.
			for (int i = 0; i < mProductionCenterModel.PresultProductListValue.listvo.product.Length; i++) {
				ProductListValue v = mProductionCenterModel.PresultProductListValue.listvo.product [i];
				if (v.tid == 19000201 && v.level < GetUser ().level) {
					level = v.level;
					isProductionCenter = true;
				} else if (v.tid == 19000201 && v.level < level) {
					isProductionCenter = true;
				}
				
			}
		}
	}
	
	//! 训练兵队的红点
	public void CheckTraningSoldierFlag()
	{
		if (ArmyValue != null) {
			// Left as it was until barracks data arrives. A missing train entry, or one with
			// countTime 0, both mean the queue is idle.
			isTrainSoldier = false;
			//! 如果不存在训练数据，那么就表示空闲了
			if (ArmyValue.trainValue == null) {
				isTrainSoldier = true;
			}
			//! 如果不为空，而且结束时间为0的话，表示空闲
			else if (ArmyValue.trainValue != null && ArmyValue.trainValue.countTime == 0) {
				isTrainSoldier = true;
			}
		}
	}

	//! 伤病红点
	public void CheckHospitalSoldierFlag()
	{
		if (ArmyValue != null) {
			// Any positive hospitalArmy count turns the flag on.
			isHospitalSoldier = false;
			if (ArmyValue.hospitalArmy > 0) {
				isHospitalSoldier = true;
			}
		}
	}

	//! 监狱描点
	public void CheckWarHallCaptiveFlag()
	{
		// CaptiveHeroDataCache must be loaded. An empty cache clears the flag.
		isWarHallCaptive = mWarHallModel.CaptiveHeroDataCache.Count == 0 ? false : true;			
	}

	public int GetHeroGroupSkillAdd(int tech_id)
	{
		// Sums over every owned hero, whether on formation or not.
		int val = 0; 
		foreach (HeroValue value in Heros) {
			XmlHero xml = XmlModel.Get<XmlHero>(value.hero_id);
			// army_skill is split on '|'. Each entry's first '_' part is compared with tech_id,
			// and the same index selects the value in Armyskill_values.
			string[] temp = xml.army_skill.Split('|');
			for (int i = 0; i < temp.Length; i++) {
				string[] str = temp[i].Split('_');
				if (str[0] == tech_id.ToString()) {
					// Each match is truncated to int on its own. Example: value 200 with star
					// factor 1.5 adds 300.
					val += (int)(float.Parse(xml.Armyskill_values[i]) * xml.Armyskill_star_values(value.new_star));	
				}
			}
		}
		return val;
	}
	#endregion

	#region 科技加成
	public float[] GetMilitaryData ()
	{
		// Ten slots indexed by yhnum - 1 of the tech's effect attribute. MilitaryData must be
		// loaded.
		float[] militaryData = new float[10];
		for (int i=0; i<mTraningModel.MilitaryData.Length; i++) {
			string tmpStr = mTraningModel.MilitaryData [i].tech_id + "_" + mTraningModel.MilitaryData [i].cur_level;
			XmlTechnology xmlTecObj = XmlModel.Get<XmlTechnology> (tmpStr);
			if (xmlTecObj != null) {
				XmlRunesAttribute xmlRuneObj = XmlModel.Get<XmlRunesAttribute>(xmlTecObj.effect_type);
				// The tech value and the heroes' group skill are added, then scaled by 0.001.
				// Example: 50 + 30 gives 0.08 in that slot.
				militaryData [xmlRuneObj.yhnum - 1] += (xmlTecObj.value + GetHeroGroupSkillAdd(xmlTecObj.id)) * 0.001f;
			}
		}
		return militaryData;
	}
	#endregion

	#region 政务加成
	public int GetBusinessLevel (int business_id)
	{
		// Returns the current level of the first matching business, or 0 when it is not found.
		for (int i=0; i<mTraningModel.BusinessData.Length; i++) {
			if (mTraningModel.BusinessData[i].business_id == business_id) {
				return mTraningModel.BusinessData[i].cur_level;
			}
		}
		return 0;
	}
	#endregion

	#region 阵型加成
	public float[] GetCurFormAdd (int heroId)
	{
		// Nine zeros unless heroId is an on-formation hero in mHeroCollection and the current form
		// is found.
		float[] curFormAdd = new float[9];
		for (int i=0; i<mHeroCollection.Count; i++) {
			if ((mHeroCollection[i] as GeneralsItemValue).hero.hero_id == heroId && (mHeroCollection[i] as GeneralsItemValue).isOn) {
				for(int j=0; j<mFormImg.Length; j++) {
					if (this.mFormImg[j].form_id == this.currentFormId) {
						// Forms above level 25 give no bonus. FormIdx maps effect_type - 1 to a
						// slot, and the value is assigned rather than added. Example: effect_type
						// 5 maps to slot 8, and value 120 gives 0.12.
						if (mFormImg[j].level <= 25) {
							string tmpStr = this.currentFormId + "_" + mFormImg[j].level;
							XmlUpdateFormation xml = XmlModel.Get<XmlUpdateFormation>(tmpStr);
							if (xml != null) {
								curFormAdd[this.FormIdx[xml.effect_type - 1]] = (float)(xml.value * 0.001);
							}
						}
						break;
					}
				}
			}
		}
		return curFormAdd;
	}

	/// <summary>
	/// 阵型位置
	/// </summary>
	private int[] FormIdx = new int[9]{0,1,2,3,8,7,5,6,4};
	#endregion

	#region 任务描点
	//! 任务列表
	private bool isFirstTaskData = true;

	private void GetTaskInfo(object data)
	{
		// Counts the startup reply before updating the main-task count.
		CheckStatus();
		RresultTaskListValue taskList = data as RresultTaskListValue;
		taskMainFlagNum = 0;
		// The main count becomes the number of entries in getList, or 0 when it is null.
		if (taskList.getList != null) {
			taskMainFlagNum = taskList.getList.Length;
		}
		CheckTaskFlag ();
	}

	private void GetTaskReward(object data)
	{
		// Not floored at zero. CheckTaskFlag treats any value of 0 or less as nothing to claim.
		--taskMainFlagNum;
		CheckTaskFlag ();
	}

	private void GetInteriorTaskInfo(object data)
	{
		CheckStatus();
		NeiZhengListValue interiorData = data as NeiZhengListValue;
		// Both the interior view and its reward notification land here, so the payload must be a
		// NeiZhengListValue either way.
		taskInteriorFlagNum = interiorData.CheckRedNum;
		
		
		// The family task view is requested once, on the first interior reply, so family counts
		// load in a chain after interior ones.
		if(isFirstTaskData) {
			mTaskModel.OpenInteriorTaskView(ETaskType.Family);
			isFirstTaskData = false;
		}
		
		CheckTaskFlag ();
	}

	private void GetFamilyTaskInfo(object data)
	{
		CheckStatus();
		NeiZhengListValue interiorData = data as NeiZhengListValue;
		// Replaces the family count with the server's CheckRedNum rather than adjusting it.
		taskFamilyFlagNum = interiorData.CheckRedNum;
		CheckTaskFlag ();
	}

	private void GetChestTaskInfo(object data)
	{
		CheckStatus();
		PresultCastleListValue interiorData = data as PresultCastleListValue;
		// The chest count is the number of chests waiting or claimable.
		taskChestFlagNum = interiorData.data.waitOrGetChestNum;
		CheckTaskFlag ();
	}
	#endregion

	#region 邮件描点
	//! 更新邮件描点
	private void UpdateMailList(object data)
	{
		// The flag is updated before the startup count, so it is already correct when "Complete"
		// is sent.
		this.CheckMailFlag();
		CheckStatus();
	}
	#endregion

	#region 好友描点

	private void GetFriendInfo(object data)
	{
		List<FriendValue> friends = data as List<FriendValue>;
		friendFlagNum = friends.Count;
		CheckStatus();
	}
	#endregion

	#region 七日登陆红点
	/// <summary>
	/// 获取是否开启七日登陆。
	/// </summary>
	/// <param name="data">Data.</param>
	private void GetSevenDay(object data)
	{
		// Seven-day login counts as open while rewardTime is positive.
		SevenDayListValue sevenDay = data as SevenDayListValue;
		isOpenSevenDay = sevenDay.rewardTime > 0 ? true : false;
		if (isOpenSevenDay) {
			// Red-point data is requested only when the event is open. CheckAfterFlag adds one to
			// its count for this reply under the same condition.
			mSevenDayModel.AddObserver("GET_REDPOINT", new NotificationObserver(GetSevenDayRedPoint));
		}
		// Only the first "OPEN_SEVENDAY_VIEW" is handled here.
		mSevenDayModel.RemoveObserver("OPEN_SEVENDAY_VIEW", new NotificationObserver(this.GetSevenDay));
		
		CheckStatus();
	}
	
	private void GetSevenDayRedPoint(object data)
	{
		// Null data clears the marker. Otherwise it becomes true on the first true entry and is
		// not cleared by this method. CheckSevenDayFlag resets it after use.
		if(data == null)
		{
			mIsSevenRed = false;
		}
		else
		{
			// Data is a map of day to a map of reward to claimable. The outer loop stops as soon
			// as the marker is set.
			Dictionary<int, Dictionary<int, bool>> allSevenRed = data as Dictionary<int, Dictionary<int, bool>>;
			foreach(KeyValuePair<int, Dictionary<int, bool>> kvs in allSevenRed)
			{
				foreach(KeyValuePair<int, bool> _kvs in kvs.Value)
				{
					if(_kvs.Value == true)
					{
						mIsSevenRed = true;
						break;
					}
				}
				if(mIsSevenRed == true)
				{
					break;
				}
			}
		}
		// Unsubscribes after one reply, so later red-point updates are not seen here.
		mSevenDayModel.RemoveObserver("GET_REDPOINT", new NotificationObserver(GetSevenDayRedPoint));
		CheckStatus();
	}
	#endregion

	#region 成就红点
	//! 更新成就的红点信息
	private void GetAchievementInfo(object data)
	{
		// Counts entries with status 1 as claimable.
		AchievementValue[] allData = data as AchievementValue[];
		achievementFlagNum = 0;
		for (int i=0; i<allData.Length; i++) {
			if (allData[i].status == 1) {
				achievementFlagNum++;
			}
		}
		CheckStatus();
	}
	
	//! 领取成功
	private void GetAchievementReward(object data)
	{
		// Lowers the count by one per claimed reward without redrawing the flag.
		--achievementFlagNum;
	}
	#endregion	
	
	#region 七日免费神将红点
	private void GetGodHero(object data)
	{
		// Only counts a startup reply. The tavern state is read elsewhere.
		CheckStatus();
	}
	#endregion

	#region 王城红点
	//! 水晶矿
	private void GetAllPalaces(object data)
	{
		// Only the first palace entry is checked.
		List<PalaceMapValue> allPalses = data as List<PalaceMapValue>;
		if (allPalses != null && allPalses.Count > 0) {
			// Flagged when it is broken, not in auto mode, and has free time or buy_life below 3,
			// or whenever is_broken is 2. Example: broken, manual, free_time 0 and buy_life 2 sets
			// the flag.
			if((allPalses[0].is_broken == 1 && allPalses[0].is_auto == 0 && (allPalses[0].free_time > 0 || allPalses[0].buy_life < 3)) || allPalses[0].is_broken == 2){
				CityController.AddFlag("Daily", 0, 30f, 30f, false);
				isUnderHong = true;
				NotifyAnObserver("HasHongDian", null);
			}
		}
		CheckStatus();
		// Handles only the first "FirstFlag" notification.
		mPalaceModel.RemoveObserver ("FirstFlag", new NotificationObserver (GetAllPalaces));
	}
	#endregion

	#region 藏宝图红点
	private void GetAllTreasureMap(object data)
	{
		// 当有数据的时候。
		if(data != null)
		{
			// Any non-null data marks "Daily". Nothing here removes it except CheckArenaFlag.
			CityController.AddFlag("Daily", 0, 30f, 30f, false);
		}
		
		CheckStatus ();
	}
	#endregion

	#region 天下大势红点
	//! 获取活动列表
	private void GetActivityList(object data)
	{
		// Reset first, so a null payload clears the activity count.
		activityFlagNum = 0;
		if (data != null) {
			AllActivityListValue[] allData = data as AllActivityListValue[];
			for(int i=0;i<allData.Length;i++){
				//过滤激活状态下的活动
				if(allData[i].active == 1){
					// An active entry with id 32 sets isHasSevenLogin. Nothing here clears it
					// again.
					if(allData[i].id == 32){
						isHasSevenLogin = true;
					}
					activityFlagNum ++;
				}
			}
		}
		CheckStatus();
	}
	#endregion	
	
	#region 竞技场描点
	//! 剩余挑战次数（大于0）
	private void GetArenaFightCount(object data)
	{
		// Data is unboxed as int. A positive count sets the tip, but a zero count does not clear
		// an earlier one.
		if((int)data > 0){
			this.isArenaTip = true;
		}
		CheckStatus();	
		
		// Runs after the startup count, so the "Daily" flag follows isArenaTip.
		CheckArenaFlag();
	}
	#endregion

	#region 军营穿装备提示
	//! 获取军衔
	private void GetMedalsCallBack(object data)
	{
		// Unsubscribes before CheckHeroAdvanced, which needs mCampModel.MedalData loaded.
		mCampModel.RemoveObserver("GetMedals", new NotificationObserver(GetMedalsCallBack));
		CheckHeroAdvanced ();
		CheckStatus();
	}
	#endregion

	#region 矿点提示
	private void GetAllMineCallBack(object data)
	{
		// Counts mines owned by this user. CheckMineFlag then flags fewer than two.
		FarmlandValue[] allMines = data as FarmlandValue[];
		isMineTip = 0;
		for (int i = 0; i < allMines.Length; i++) {
			if(allMines[i].user_id == mUser.id)
			{
				isMineTip++;
			}
		}
		CheckStatus();
		
		// CheckMineFlag uses the count just stored.
		CheckMineFlag();
	}
	#endregion

	#region 七日礼包
	private void CheckPackageRedPoint(object data)
	{
		// Each package reply counts toward the after phase. CheckAfterFlag raised both
		// mCheckAfterCount and packageNum by one per package it requested.
		CheckStatus();
		PresultPackageListValue value = data as PresultPackageListValue;
		mListPresultPackageListValue.Add (value);
		// Once every requested package has answered (packageNum reaches 0), the model unsubscribes
		// and scans all collected replies.
		this.packageNum--;
		if(this.packageNum <= 0) {
			mShopModel.RemoveObserver("show_package_info", new NotificationObserver(this.CheckPackageRedPoint));
			// Flagged when any package still has purchases left. Example: limit 3 with 1 bought
			// leaves 2. The collected list is not cleared afterwards.
			foreach (PresultPackageListValue p_result in this.mListPresultPackageListValue)
			{
				if(p_result.listvo.limt_buy - p_result.listvo.buyNum > 0) {
					isPackage = true;
					break;
				}
			}
		}
		
	}
	#endregion	
	
	#region 天下大势
	/// <summary>
	/// 天下大势描点.
	/// </summary>
	/// <param name="data">Data.</param>
	private void CheckAtvDegreeRedPoint(object data)
	{
		// Data must be a boxed bool. It is used once and reset by CheckAtvDegreeFlag.
		this.mIsAtvDegreeRed = (bool)data;
		CheckStatus();
	}
	#endregion

	#region 生产中心

	private void GetProductionInfoSucceed (object data)
	{
		// Only unsubscribes. It does not call CheckStatus, so this reply does not count toward a
		// phase.
		mProductionCenterModel.RemoveObserver("GET_PRODUCTION_INFO_SUCCEED", new NotificationObserver(this.GetProductionInfoSucceed));
	}

	#endregion

	#region 监狱
	
	private void GetWarHallCaptiveSucceed(object data)
	{
		// Same as above: unsubscribes without counting a reply.
		mWarHallModel.RemoveObserver("OpenCaptiveView", new NotificationObserver(this.GetWarHallCaptiveSucceed));
	}
	#endregion

	#region 请求城池更新

	private void GetFamilyAssistOtherSucceed (object data)
	{
		// Counts assist entries with isu 0 and sends that count to
		// "REFRESH_CITY_FAMILY_HELP_BUTTON". Null data sends 0.
		FamilyAssistOtherValue value = data as FamilyAssistOtherValue;
		int tmpNum = 0;
		if (value != null && value.listvo != null)
		{
			for (int i=0; i<value.listvo.Length; i++)
			{
				if (value.listvo[i].isu == 0)
				{
					tmpNum += 1;
				}
			}
		}
		NotifyAnObserver("REFRESH_CITY_FAMILY_HELP_BUTTON", tmpNum);
		// Unsubscribes after one reply. GetFamilyNeedHelpPushCallback subscribes again before each
		// new request.
		mFamilyModel.RemoveObserver("GET_FAMILY_ASSIST_OTHER_SUCCEED", new NotificationObserver(this.GetFamilyAssistOtherSucceed));
	}

	//! 军团留言板描点
	private void GetOpenFamilyBoardSucceed (object data)
	{
		// A null payload resets the board count to 0 before the family flag is recomputed.
		PresultOpenFamilyBoardValue value = data as PresultOpenFamilyBoardValue;
		if (value != null)
		{
			mFamilyBoardNum = value.num;
		}
		else
		{
			mFamilyBoardNum = 0;
		}
		UpdateFamilyFlag ();
		mFamilyModel.RemoveObserver("GET_OPEN_FAMILY_BOARD_SUCCEED", new NotificationObserver(this.GetOpenFamilyBoardSucceed));
	}
	#endregion
	#region 获取宝箱列表
	private void GetFamilyBoxListSucceed(object data)
	{
		// Counts boxes with ctype 1. value.listvo must be present whenever value is.
		PresultFamilyBoxListValue value = data as PresultFamilyBoxListValue;
		int tmpNum = 0;
		if (value != null && value.listvo.boxlist != null)
		{
			foreach (AllUserBoxValue _allUserBox in value.listvo.boxlist)
			{
				//判断玩家是否可以领取宝箱
				if(_allUserBox.ctype == 1)
				{
					tmpNum +=1;
				}
			}
		}
		// Replaces the box count outright. Board count is added in UpdateFamilyFlag.
		mFamilyBoxNum = tmpNum;
		UpdateFamilyFlag ();
	}
	#endregion
	#region 监听军团广播推送
	private void GetFamilyHelpPushCallback(ASObject response, ASObject request)
	{
		// Shows one text alert per entry, each naming the helper from str.
		ReturnPushResourceValue result = response ["data"] as ReturnPushResourceValue;
		foreach (CommonPushValue pushResult in result.listvo)
		{
			TextAlert.Show(string.Format (XmlModel.GetLanguage ("family_yourenbangzhuni"),pushResult.str), Color.green, 45, null);
		}
		NotifyAnObserver("GET_FAMILY_HELP_PUSH_SUCCEED", result);
	}

	private void GetFamilyNeedHelpPushCallback(ASObject response, ASObject request)
	{
		ReturnPushResourceValue result = response ["data"] as ReturnPushResourceValue;
		// Only the first entry's type is checked, so listvo must hold at least one entry.
		if(result.listvo[0].type == "fnotice"){
			
			// Subscribes before sending the request, so the assist list reply is caught.
			mFamilyModel.AddObserver("GET_FAMILY_ASSIST_OTHER_SUCCEED", new NotificationObserver(this.GetFamilyAssistOtherSucceed));
			mFamilyModel.DoGetAssistOther();
		}
		
	}
	
	//! 退出军团
	private void LeaveFamilyByMyself (object data)
	{
		// Passes the notification on under this model's name with no payload.
		NotifyAnObserver("LEAVE_FAMILY", null);
	}
	#endregion
	#region 黑名单
	//! 获取黑名单用户列表
	public void DoGetBlackMemberList ()
	{
		mSocketManager.PushMessage (1, 8, null);
	}
	
	public UserBlackValue[] BlackMemberList
	{
		get { return mBlackMemberList; }
		set { mBlackMemberList = value; }
	}
	
	private void GetBlackMemberListCallback (ASObject response, ASObject request)
	{
		// The list is replaced only when the reply passes the check.
		ResultUserBlackValue result = response ["data"] as ResultUserBlackValue;
		if (ActionResult.Check(result.actionResult, false, true)) {
			mBlackMemberList = result.listvo;
		}
	}
	
	//! 加入黑名单/解除黑名单
	public void DoJoinOrRemoveBlackMemberList (int type, int userid)
	{
		// The callback reads type and suser_id back from this request object, so both keys must
		// stay in it.
		ASObject param = new ASObject();
		param["type"] = type;
		param["suser_id"] = userid;
		mSocketManager.PushMessage (1, 9, param);
	}
	
	private void JoinOrRemoveBlackMemberListCallback (ASObject response, ASObject request)
	{
		ResultUserBlackValue result = response ["data"] as ResultUserBlackValue;
		if (ActionResult.Check(result.actionResult, false, true)) {
			mBlackMemberList = result.listvo;
			// Type 1 shows the join message. Any other type shows the removal message.
			int userId = (int)request["suser_id"];
			int type = (int)request["type"];
			// Observers of the success notification receive the affected user id, not the new
			// list.
			if(type == 1)
			{
				LabelAlert.Show(XmlModel.GetLanguage("set_jiaruheimingdanchenggong"), null, 1.5f, 888);
			}
			else
			{
				LabelAlert.Show(XmlModel.GetLanguage("set_yichuheimingdanchenggong"), null, 1.5f, 888);
			}
			NotifyAnObserver ("JOIN_OR_REMOVE_BLACK_MEMBER_LIST_SUCCEEED", userId);
		}
	}
	#endregion
	
	#region 监听公共推送
	private void GetCommonPushCallback(ASObject response, ASObject request)
	{
		// Box and big box pushes both add one to the box count. "fbo" adds one to the board count.
		// Other types are ignored.
		ReturnPushResourceValue result = response ["data"] as ReturnPushResourceValue;
		foreach (CommonPushValue pushResult in result.listvo)
		{
			// Observers of "GET_A_FAMILY_CHEST" receive the push type string so they can refresh
			// chest data.
			if(pushResult.type == "box")
			{
				TextAlert.Show(XmlModel.GetLanguage("family_huodelianmengbaoxiang"), Color.green, 45, null);
				//发消息去更新宝箱数据
				NotifyAnObserver("GET_A_FAMILY_CHEST", pushResult.type);
				mFamilyBoxNum += 1;
				UpdateFamilyFlag ();
			}
			else if(pushResult.type == "bigbox")
			{
				TextAlert.Show(XmlModel.GetLanguage("family_huodelianmengdabaoxiang"), Color.green, 45, null);
				//发消息去更新宝箱数据
				NotifyAnObserver("GET_A_FAMILY_CHEST", pushResult.type);
				mFamilyBoxNum += 1;
				UpdateFamilyFlag ();
			}
			else if(pushResult.type == "fbo")
			{
				// Only the board count changes here. No alert is shown.
				mFamilyBoardNum += 1;
				UpdateFamilyFlag ();
			}
		}
	}
	#endregion
	#region 监听天下大势活动开启广播
	private void PushActivityCallBack (ASObject response, ASObject request)
	{
		// The payload is ignored. Any activity push marks "Activity".
		CityController.AddFlag ("Activity", 0, 30f, 30f, false);
	}
	#endregion
	#region 监听天下大势广播
	private void PushAtvDegreeCallBack(ASObject response, ASObject request)
	{
		// Flagged only when the player has reached the AtvDegree open level from the city model.
		int xmlOpenPoint = mCityModel.GetXmlByName("AtvDegree").open_point;
		if(User.level >= xmlOpenPoint)
		{
			CityController.AddFlag ("AtvDegree", 0, 30f, 30f, false);
		}
	}
	#endregion
	#region 监听七日登陆广播
	private void PushSevenDayCallBack(ASObject response, ASObject request)
	{
		CityController.AddFlag ("SevenDay", 0, 30f, 30f, false);
	}
	#endregion
	#region 监听推送自动攻城
	private void PushUnderPalaceCallBack(ASObject response, ASObject request)
	{
		// win follows the codes on underWinFlag: 0 loss, 2 auto win, 3 win.
		PushAutoPalaceValue palace = response ["data"] as PushAutoPalaceValue;
		// The alert and "Daily" flag appear only for 0 or 2, and only outside the underground
		// battle view.
		if ((palace.win == 0 || palace.win == 2) && !isInUnderBattleView)
		{
			//下方显示提示
			if(palace.win == 0)
			{
				Alert.Show(XmlModel.GetLanguage("generalsHeroPopu_autoLoseTip"), string.Empty, 1, null, null, null, null, false);
			}
			else
			{
				Alert.Show(XmlModel.GetLanguage("generalsHeroPopu_autoSucTip"), string.Empty, 1, null, null, null, null, false);
			}
			
			CityController.AddFlag ("Daily", 0, 30f, 30f, false);
			this.isUnderHong = true;
			NotifyAnObserver("HasHongDian", palace);
		}
		// Win 2 or 3 goes to "AutoBattleSuc", 0 goes to "AutoBattleLose", and any other value
		// notifies neither.
		if(palace.win == 2 || palace.win == 3){
			NotifyAnObserver("AutoBattleSuc", palace);
		}else if(palace.win == 0){
			NotifyAnObserver("AutoBattleLose", palace);
		}
		// Medal gains are added locally only outside the battle view and when medal data is
		// loaded.
		if (!isInUnderBattleView && this.mCampModel.MedalData != null) {
			mCampModel.MedalData.sliver_medal += palace.sp;
			mCampModel.MedalData.copper_medal += palace.cp;
			mCampModel.MedalData.gold_medal += palace.gp;
		}
		// Stored last, so observers notified above still see the previous underWinFlag.
		underWinFlag = palace.win;
	}
	#endregion

	#region 城池

	//! 王城城池等级
	private void GetBigMapMainCity(object data)
	{
		// Unsubscribes after one reply, then counts it.
		mBigMapModel.RemoveObserver("GetMainCityInfoSucceed", new NotificationObserver(this.GetBigMapMainCity));
		CheckStatus();
	}

	//! 城墙数据
	private void GetWallDataSucceed(object data)
	{
		// Same one-shot pattern for the wall reply.
		mWallModel.RemoveObserver("Get_Wall_Defend_List_Succ", new NotificationObserver(this.GetWallDataSucceed));
		CheckStatus();
	}

	public void DoInitializeData()
	{
		// Set before any request. The startup phase ends when CheckStatus has been called 21
		// times, from any handler that calls it.
		mCheckBeforeCount = 21;
		this.RequsetTreasuryList();  		//取得国库仓库信息
		this.OpenHeroMedicamentView();		//医馆数据
		this.RequestHeroList();				//武将列表
		this.RequestHeroPicecList();		//获取碎片信息
		this.RequestItemList();				//道具列表 装备相关的　武将　道具		
		this.TraningRequest();				//武将训练协议
		this.mTraningModel.OpenMilitaryView();	// 开启科技界面
		this.mSevenDayModel.OpenSevenDayView(1, 1);				// 七日登陆
		
		this.OpenRunesView();				//符文数据
		this.RequestOpenView();				//阵型数据
		DoGetBlackMemberList ();			//黑名单
		ModelManager.GetModel<PlaceModel>().RequestWorldInfo();	//城池列表: the city reads its own city (PlaceModel.ownCity)
		this.mCityModel.RequsetBuildingInfo(true);
		this.mCityModel.RequsetSetPush();	//获取是否消息推送
		this.mActivityModel.RequestAllActivity (); //天下大势记录红点开启活动
		this.mMailModel.ResquetGetMailList();
		this.mTraningModel.OpenArenaView(EArenaType.City);		//！请求兵营数据
		this.mProductionCenterModel.DoGetProductListInfo();	//获取生产中心列表
		
		// Main, interior and chest task views each reply through handlers that call CheckStatus.
		this.mTaskModel.OpenMainTaskView();	// 开启主线任务
		this.mTaskModel.OpenInteriorTaskView(ETaskType.Interior); 	// 开启内政任务
		this.mTaskModel.OpenChestTaskView (); // 开启宝箱任务
		
		// The main city and wall requests pass 0 as their argument.
		this.mBigMapModel.DoGetMainCity (0); //请求王城城池等级
		this.mWallModel.ResquetGetWallInfo (0); //城墙描点请求

		// The captive view reply only unsubscribes GetWarHallCaptiveSucceed and does not add to
		// the count.
		this.mWarHallModel.OpenCaptiveView();
	}
	#endregion

	#region 玩法

	public void CheckAfterFlag()
	{
		// The base count is 6, plus one for each conditional request below. Example: seven-day
		// open, palace and arena unlocked, treasure map locked and two package activities gives
		// 6+1+1+1+2 = 11.
		mCheckAfterCount = 6;
		
		// CheckStatus counts toward this phase only after the startup "Complete" has set
		// mIsCheckAfter.
		if(this.isOpenSevenDay)
		{
			mCheckAfterCount += 1;
			this.mSevenDayModel.GetRedPoint(false);		//! 是否领取了七日登陆的奖励
		}
		//	检查王城的等级限制
		if(mCityModel.GetXmlByName("UnderPalace").open_point <= mUser.level)
		{
			// Feature requests are sent only when the player's level meets that building's
			// open_point.
			mCheckAfterCount += 1;
			mPalaceModel.RequestOpenPalaceView();
		}
		
		//	检查藏宝图的等级限制
		if(mCityModel.GetXmlByName("TreasureMap").open_point <= mUser.level)
		{
			mCheckAfterCount += 1;
			mTreaMapModel.OpenView();
		}
		
		//	检查竞技场的等级限制
		if(mCityModel.GetXmlByName("Arena").open_point <= mUser.level)
		{
			mArenaModel.isOpenFrist = true;
			mCheckAfterCount += 1;
			mArenaModel.OpenArenaView();
		}

		// mResultAllActivityListValue must already be set. Only its listValue is checked for null.
		if (mActivityModel.mResultAllActivityListValue.listValue != null)
		{
			foreach (AllActivityListValue activity in mActivityModel.mResultAllActivityListValue.listValue)
			{
				// Activities 38 to 41 each request package info and raise both the phase count and
				// packageNum, which CheckPackageRedPoint counts down.
				if(activity.id == 38 || activity.id == 39 || activity.id ==40 ||activity.id == 41){
					++mCheckAfterCount;
					++this.packageNum;
					mShopModel.OpenPackageInfo (activity.id);
				}
			}
		}
		// These requests are not added to the count. Whether their replies call CheckStatus
		// depends on the handlers here.
		this.mTraningModel.OpenBusyView();
		this.mTraningModel.DoOpenMapTech();
		RequestPreBuyOrder();
		this.mAtvDegreeModel.OpenAtvDegreeView(true);
		mTavernModel.GetChargeNumber ();	//！神将免费
		
		this.mCampModel.GetMedal();
		//首先这里要给我扔到最后面注册，拿世界数据，不然拿不到城内数据。
		this.mBigMapModel.GenerateCell ();
		mBigMapModel.DoGetBuff ();		//出征buff
		mBigMapModel.DoGetGoOutHero ();	//！获取玩家处在行军状态的所有武将
		mBigMapModel.DoGetQueue ();		//！行动状态的队列
		mBigMapModel.DoGetMilitary ();
		
		//获取军团数据
		if (GetUser().family_id > 0)
		{
			// Family data is requested only for players in a family.
			mFamilyModel.DoGetAssistOther();
			mFamilyModel.DoGetFamilyBoard(GetUser().family_id, 1, 1, 0);
			mFamilyModel.DoGetFamilyBoxList();
		}
		
		//！获取文化红点
		CheckGeneralsCultureFlag ();
	}
	#endregion

	public void OpenEquipView()
	{
		// 获取资源
		RequestHeroList();
		// Hero list and item list replies rebuild the caches and equipment lists.
		RequestItemList();
	}
	#region 数据监听未处理任务
	private void CheckStatus()
	{
		// Startup phase: the reply that brings the count to mCheckBeforeCount sends "Complete",
		// resets the counter and switches to the after phase.
		if (mIsCheckBefore) {
			++mResultBeforeCount;
			// Example: with 21 expected, the 21st call sends "Complete". Later calls go to the
			// after phase.
			if (mResultBeforeCount == mCheckBeforeCount) {
				mResultBeforeCount = 0;
				mIsCheckBefore = false;
				NotifyAnObserver("Complete", null);
				mIsCheckAfter = true;
			}
		} else if (mIsCheckAfter) {
			// After phase: a second "Complete" is sent when mCheckAfterCount is reached. Once it
			// has ended, CheckStatus does nothing.
			++mResultAfterCount;
			if (mResultAfterCount == mCheckAfterCount) {
				mResultAfterCount = 0;
				mIsCheckAfter = false;
				NotifyAnObserver("Complete", null);
			}
		}
	}

	/// <summary>
	/// Replies expected in the startup phase, set by DoInitializeData.
	/// </summary>
	private int mCheckBeforeCount = 0;

	/// <summary>
	/// Replies counted so far in the startup phase. Reset to 0 when the phase completes.
	/// </summary>
	private int mResultBeforeCount = 0;
	
	/// <summary>
	/// Replies expected in the after phase, set by CheckAfterFlag and raised once per optional
	/// request.
	/// </summary>
	private int mCheckAfterCount = 0;

	/// <summary>
	/// Replies counted so far in the after phase.
	/// </summary>
	private int mResultAfterCount = 0;

	/// <summary>
	/// True between the startup "Complete" and the after-phase "Complete".
	/// </summary>
	private bool mIsCheckAfter = false;
	#endregion

	#region 物品方法
	/// <summary>
	/// 通过武将ID获取物品。（武将，装备数据。）
	/// </summary>
	/// <returns>The item by HEROI.</returns>
	/// <param name="hero_id">Hero_id.</param>
	public List<ItemValue> GetItemByHeroID(int hero_id)
	{
		// Returns a new list, so callers may change it without touching Items.
		List<ItemValue> value = new List<ItemValue>();
		for (int i=0; i<Items.Count; i++) {
			if (Items[i].hero_id == hero_id) {
				value.Add(Items[i]);
			}
		}
		return value;
	}

	/// <summary>
	/// 通过武将ID获取符文。
	/// </summary>
	public List<StoneFuInfoVOListValue> GetFuWenByHeroID(int hero_id)
	{
		// FuWens must have been set by a runes reply, or this throws.
		List<StoneFuInfoVOListValue> value = new List<StoneFuInfoVOListValue>();
		for (int i = 0; i < FuWens.Count; i++) {
			if (FuWens[i].heroid == hero_id) {
				value.Add(FuWens[i]);
			}
		}
		return value;
	}

	/// <summary>
	/// 更新符文Value
	/// </summary>
	/// <param name="tid"></param>
	/// <param name="heroId"></param>
	public void UpdateFuWenEquipByTid(int tid, int heroId)
	{
		// Changes the first rune with this id only. The hero caches are updated on the next
		// AddRuneInHeros.
		for (int i = 0; i < FuWens.Count; i++) {
			if (FuWens[i].id == tid) {
				FuWens[i].heroid = heroId;
				break;
			}
		}
	}

	/// <summary>
	/// 获取指定ID的装备
	/// </summary>
	public ItemValue GetEquipByTID (int tid)
	{
		// Returns the first item with this tid, or null when none exists.
		foreach (ItemValue value in Items)
		{
			if (value.tid == tid)
			{
				return value;
			}
		}
		return null;
	}
	
	public void RefreshEquip (ItemValue other)
	{
		// The lookup decides the path. Example: an unknown tid with num 0 is not added, but
		// RefreshItemCount still stores a 0 entry for it.
		ItemValue value = GetEquipByTID (other.tid);
		// 1、value == null，并且other.count > 0；表示添加的装备。
		// 2、value == null，并且other.count == 0；表示卖出，并且是当前没有装备的道具。
		// 3、value != null，并且other.count > 0；表示卖出或者获得剩余装备。
		// 4、value != null，并且other.count == 0；表示全部卖出。
		if (value == null)
		{
			// New tids enter Items only with a positive count.
			if (other.num > 0)
			{
				AddEquip(other);
			}

			// Runs in both sub-cases with the pushed item.
			RefreshItemCount(other);
		}
		else
		{
			// For a known tid, a positive count updates it in place. value and the updated item
			// are the same object, so the count written next is the new one.
			if(other.num > 0)
			{
				UpdateEquip(other);

				RefreshItemCount(value);
			}
			else
			{
				// Zeroing the stored count first makes RefreshItemCount drop this tid from
				// itemCounts before the item is removed.
				value.num = 0;
				RefreshItemCount(value);

				RemoveEquip(other);
			}
		}
	}

	/// <summary>
	/// 修改装备
	/// </summary>
	public ItemValue UpdateEquip (ItemValue value)
	{
		// Only num is copied from the pushed item. Its other fields are ignored.
		ItemValue iv = GetEquipByTID (value.tid);
		if (iv != null)
		{
			// 修改装备数量
			iv.num = value.num;
			// Culture items count toward the culture flag, so it is rechecked on every count
			// change.
			CheckGeneralsCultureFlag ();
		}
		return iv;
	}

	/// <summary>
	/// 添加装备（包括道具）
	/// </summary>
	public void AddEquip (ItemValue value)
	{
		// A null value is ignored. A temporary item is marked just as in ItemListCallBack.
		if (value != null)
		{
			if (value.cancel_bind_time > 0)
			{
				value.isTemp = true;
			}
			// isNew is set on items added by push, not on items from the full list.
			value.isNew = true;
			Items.Add(value);
			CheckGeneralsEquipFlag ();
			CheckGeneralFlag ();
			CheckGeneralsCultureFlag ();
		}
	}

	/// <summary>
	/// 移除装备（包括道具）
	/// </summary>
	public void RemoveEquip (ItemValue value)
	{
		// The item must exist for this tid, or iv is null and Clear throws. RefreshEquip only
		// calls this for known tids.
		ItemValue iv = GetEquipByTID (value.tid);
		iv.Clear ();
		Items.Remove (iv);
		CheckGeneralsEquipFlag ();
		CheckGeneralFlag ();
		CheckGeneralsCultureFlag ();
	}

	private void RefreshAllItemCount(ItemValue[] items)
	{
		// A null array keeps the old counts. Otherwise all counts are dropped and rebuilt.
		if(items != null)
		{
			// Only the item ids listed below are rebuilt from the full list. Other ids enter
			// itemCounts only through RefreshEquip.
			itemCounts.Clear();
			foreach (ItemValue value in items)
			{
				// Each listed item_id has its per-tid counts stored for GetItemCount.
				switch (value.item_id)
				{
				case 12030201:
				case 12030202:
				case 12030203:
				case 12030204:
				case 12030205:
				case 12030206:
				case 12030207:
				case 12030208:
				case 12030003:
					RefreshItemCount(value);
					break;
				}
			}
		}
	}
	
	public void RefreshItemCount(ItemValue item)
	{
		// Temporary items never enter the counts.
		if (item.isTemp || item.cancel_bind_time > 0) return;
		
		// The map is item_id to (tid to num). Example: tid 7 with 3 and tid 9 with 2 under one
		// item_id give GetItemCount 5.
		Dictionary<int, int> dictionary = null;
		
		if(!itemCounts.ContainsKey(item.item_id))
		{
			dictionary = new Dictionary<int, int>();
			itemCounts.Add(item.item_id, dictionary);
		}
		else
		{
			dictionary = itemCounts[item.item_id];
		}
		// A known tid is updated, or removed when its count is 0 or less. An unknown tid is added
		// even with a count of 0 or less.
		if(dictionary.ContainsKey(item.tid))
		{
			if(item.num <= 0)
			{
				dictionary.Remove(item.tid);
			}
			else
			{
				dictionary[item.tid] = item.num;
			}
		}
		else
		{
			// New tids are added here even with a zero count.
			dictionary.Add(item.tid, item.num);
		}
	}
	
	public int GetItemCount(int itemId)
	{
		// Sums all tids of the item. An unknown item_id gives 0.
		if(itemCounts.ContainsKey(itemId))
		{
			int count = 0;
			Dictionary<int, int> dictionary = itemCounts[itemId];
			foreach(int num in dictionary.Values)
			{
				count += num;
			}
			return count;
		}
		return 0;
	}
	
	/// <summary>
	/// 根据物品ID获取物品
	/// </summary>
	public List<ItemValue> GetItemsById(int itemId)
	{
		// Collects every item with this item_id, each a separate stack by tid.
		List<ItemValue> values = new List<ItemValue>();
		for (int i=0; i<Items.Count; i++) {
			if (Items[i].item_id == itemId) {
				values.Add(Items[i]);
			}
		}
		return values;
	}

	/// <summary>
	/// 根据物品ID获取物品
	/// </summary>
	public ItemValue GetItemById(int itemId)
	{
		// Returns only the first stack with this item_id, or null when there is none.
		for (int i = 0; i < Items.Count; i++) {
			if (Items[i].item_id == itemId) {
				return Items[i];
			}
		}
		return null;
	}
	#endregion

	#region 武将方法
	public void InitUser(PlayerValue user)
	{
		// Copies the login data into mUser, then starts the one-second timer.
		mUser.SetData(user);
		UpdateUserTime ();
		// Set from the login level, so only a rise after login triggers LEVEL_UP in
		// PushResourceCallBack.
		lastUserLevel = mUser.level;
	}

	/// <summary>
	/// 对象池
	/// </summary>
	private void InitHero(List<HeroValue> heros)
	{
		// Replaces every cache with a new HeroValueCache. Data copied into the old caches is lost
		// until SetAllDataInHeros runs again.
		mHeroValue.Clear();
		if (heros.Count > 0)
		{
			for (int i = 0; i < heros.Count; i++)
			{				
				mHeroValue.Add(new HeroValueCache(heros[i]));
			}	
		}
	}

	/// <summary>
	/// Update this instance. 玩家数据计时器。防止玩家技力侧翻。
	/// </summary>
	private void UpdateUserTime()
	{
		// The handler is removed before it is added, so calling InitUser again does not register
		// it twice, provided RemoveTimerHandler matches equal delegates.
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(UpdateTime));
		UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(UpdateTime), 1.0f, -1);
	}

	/// <summary>
	/// Updates the time. 设置上传武将可删除道具时间。
	/// </summary>
	private void UpdateTime()
	{
		// Each call advances the shared tick counter by one. Training ctime values elsewhere are
		// compared against it.
		TimeHelper.ticks += 1;
		// migrate counts down to 0 and stops there.
		if(mUser.migrate > 0)
		{
			mUser.migrate -= 1;
		}

		// A temporary item counts down its cancel_bind_time and is marked for removal once it
		// reaches 0.
		foreach (ItemValue value in Items)
		{
			if (value.isTemp)
			{
				if(value.cancel_bind_time > 0)
				{
					value.cancel_bind_time -= 1;
				}
				else
				{
					TimeoutItems.Add(value);
				}
			}
		}
		// Removal happens after the scan because changing a List while a foreach runs over it
		// throws.
		foreach (ItemValue value in TimeoutItems)
		{
			Items.Remove(value);
		}
		TimeoutItems.Clear();
	}

	/// <summary>
	/// 武将训练时间秒计算
	/// </summary>
	private void UpdateTranningTime()
	{
		if (AllTraingData != null)
		{
			for (int i=0; i < AllTraingData.Length; i++) {
				if (AllTraingData[i].ctime - TimeHelper.ticks > 0) {
					AllTraingData[i].ctime -= 1;
				}
			}
		}
	}

	/// <summary>
	/// Gets the hero byheroid.获取武将列表数据。
	/// </summary>
	/// <returns>The hero byheroid.</returns>
	/// <param name="id">Identifier.</param>
	public HeroValue GetHeroByHeroid(int id)
	{
		// Returns the first hero with this id, or null when the player does not own it.
		foreach (HeroValue value in Heros)
		{
			if (value.hero_id == id)
			{
				return value;
			}
		}
		return null;
	}

	public UserValue User
	{
		// Returns the live mUser object, which PushResourceCallBack updates field by field.
		get { return mUser; }
	}

	public List<HeroValueCache> HeroValue 
	{
		// Returns the cache list itself, not a copy.
		get { return mHeroValue; }
	}

	/// <summary>
	/// Created at declaration, so User is never null even before InitUser.
	/// </summary>
	private UserValue mUser = new UserValue();

	/// <summary>
	/// Filled by InitHero and PushHeroCallBack. Other methods copy items, runes, training and
	/// medicament into it.
	/// </summary>
	private List<HeroValueCache> mHeroValue = new List<HeroValueCache>();
	#endregion

	public void ChangeMapID(int id) {
		// Only the local map id changes. No request is sent.
		mUser.map_id = id;
	}

	#region 兵种计算
	public static UserValue GetUser ()
	{
		// Static shortcut that reaches the user through the ModelManager instance.
		return GetInstance ().User;
	}

	public static GlobalModel GetInstance ()
	{
		// Returns the GlobalModel held by ModelManager.
		return ModelManager.GetModel<GlobalModel>();
	}

	/// <summary>
	/// 计算装备属性。
	/// </summary>
	/// <returns>The add equip data.</returns>
	/// <param name="heroId">Hero identifier.</param>
	public float[] GetAddEquipData (int heroId)
	{
		// 百分比。
		float[] equipValues = new float[12];
		// Twelve slots. Only items worn by heroId count.
		for (int i=0; i<Items.Count; ++i) {
			if (Items[i].hero_id == heroId) {
				XmlStrengthen equipLvValue = XmlModel.Get<XmlStrengthen>(Items[i].item_id);
				// Each base stat counts only when the item has it: per-level strengthen value
				// times intensifyLv plus the item's base. Example: base 100, per-level 10 and
				// level 5 give 150.
				if (Items[i].equip_phy_att > 0) {
					equipValues[0] += equipLvValue.equip_phy_att * Items[i].intensifyLv + Items[i].equip_phy_att;
				}
				if (Items [i].equip_phy_def > 0) {
					equipValues [1] += equipLvValue.equip_phy_def * Items [i].intensifyLv + Items [i].equip_phy_def;
				}
				if (Items [i].equip_magic_att > 0) {
					equipValues [2] += equipLvValue.equip_magic_att * Items [i].intensifyLv + Items [i].equip_magic_att;
				}
				if (Items [i].equip_magic_def > 0) {
					equipValues [3] += equipLvValue.equip_magic_def * Items [i].intensifyLv + Items [i].equip_magic_def;
				}
				if (Items [i].equip_hp > 0) {
					equipValues [4] += equipLvValue.equip_hp * Items [i].intensifyLv + Items [i].equip_hp;
				}
				
				// Extra properties map through ItemIdx. idx is 1-based and the result is 1-based
				// too. Example: idx 5 gives ItemIdx[4] = 9, so slot 8. The attribute builders read
				// the first nine slots.
				if (Items[i].property != null && Items[i].property.Length > 0)
				{
					for (int j = 0; j < Items[i].property.Length; j++)
					{
						equipValues [ItemIdx[Items[i].property[j].idx - 1] - 1] += Items[i].property[j].num;
					}
				}
			}
		}
		return equipValues;
	}

	/// <summary>
	/// 计算洗练加成
	/// </summary>
	private float[] GetFuItemData(int heroId)
	{
		// 百分比。
		float[] equipValues = new float[9];
		// Only worn items with wash results count.
		for (int i=0; i<Items.Count; ++i) {
			if (Items[i].hero_id == heroId && Items[i].wash_finall != null && Items[i].wash_finall.Length > 0) {
				for (int j = 0; j < Items[i].wash_finall.Length; j++) {
					XmlEnchant xmlEnchant = XmlModel.Get<XmlEnchant>(Items[i].wash_finall[j].idx);
					// An empty or null wash value is rewritten to "0" on the item itself before
					// parsing.
					if(Items[i].wash_finall[j].value == null || Items[i].wash_finall[j].value == string.Empty)
					{
						Items[i].wash_finall[j].value = "0";
					}
					// Each wash result adds its integer value to slot yhnum - 1 of its XmlEnchant
					// entry.
					equipValues [xmlEnchant.yhnum - 1] += int.Parse(Items[i].wash_finall[j].value);
				}
			}
		}
		return equipValues;
	}
	/// <summary>
	/// 获取军师加成。
	/// </summary>
	private float[] GetJunShiAdd(int heroId)
	{
		// All zeros unless heroId is in mAllIsOnHeroList, which never holds counsellors.
		float[] junAdd = new float[9];
		// Counsellors are not on-formation entries, so the GetAllDataTypeNum call below never
		// comes back into this loop for them.
		for (int i=0; i<mAllIsOnHeroList.Count; i++) {
			if (mAllIsOnHeroList[i].hero.hero_id == heroId) {
				for (int j=0; j<Heros.Count; j++) {
					// is_counsellor must be 1 to 3. It picks slot 0, 2 or 4 through junShiIdx.
					if (Heros[j].is_counsellor > 0) {
						List<float> jun = GetAllDataTypeNum(Heros[j]);
						// Each counsellor adds 5% of its own value in that slot. Example: 400 adds
						// 20.
						junAdd[junShiIdx[Heros[j].is_counsellor - 1]] += 0.05f * jun[junShiIdx[Heros[j].is_counsellor - 1]];
					}
				}
				break;
			}
		}
		return junAdd;
	}
	/// <summary>
	/// 军师位置
	/// </summary>
	private int[] junShiIdx = new int[3]{0, 2, 4};
	/// <summary>
	/// 装备位置
	/// </summary>
	private int[] ItemIdx = new int[21] { 1, 2, 3, 4, 9, 8, 6, 7, 5, 5, 1, 2, 3, 4, 9, 8, 6, 7, 11, 12, 10 };
	#endregion
	
	#region 港口上阵计算战斗力
	/// <summary>
	/// 上阵武将的战斗力。
	/// </summary>
	/// <returns>武将战斗力。</returns>
	public int setAllPower()
	{
		// Sums power over on-formation heroes using GetAllDataTypeNum, which includes formation
		// and office bonuses.
		int power = 0;
		for (int i = 0; i < mAllIsOnHeroList.Count; i++) {
			XmlHero hero_xml = XmlModel.Get<XmlHero>(mAllIsOnHeroList[i].hero.hero_id);
			// The talent count is the number of '_' parts, or 0 when the string is empty.
			string[] talent = mAllIsOnHeroList[i].hero.talent_id_arr.Split('_');
			XmlSkill skill_xml = XmlModel.Get<XmlSkill>(mAllIsOnHeroList[i].hero.skill_id);
			int SpecailTalentNum = this.SpecailTalentNum(mAllIsOnHeroList[i]);
			
			float[] curLvNum = GeneralsRunesController.HeroRunesAttributeAdd(mAllIsOnHeroList[i].hero.hero_id);
			// The rune array's slot 9 is passed as a separate power input.
			power += MathSLG.Power (GetAllDataTypeNum(mAllIsOnHeroList[i].hero), hero_xml.att_typeid, skill_xml.quality_lv, mAllIsOnHeroList[i].hero.skill_lv, mAllIsOnHeroList[i].hero.talent_id_arr == string.Empty ? 0 : talent.Length, SpecailTalentNum, curLvNum[9]);
		}
		
		return power;
	}
	#endregion

	#region 武将管理计算战斗力
	//! 全体武将的战斗力。
	public int setOverallPower()
	{
		// Uses GetOverallDataTypeNum for every owned hero, which leaves out formation and office
		// bonuses.
		int power = 0;
		for (int i = 0; i < Heros.Count; i++) {
			XmlHero hero_xml = XmlModel.Get<XmlHero>(Heros[i].hero_id);
			string[] talent = Heros[i].talent_id_arr.Split('_');
			XmlSkill skill_xml = XmlModel.Get<XmlSkill>(Heros[i].skill_id);
			int SpecailTalentNum = this.SpecailTalentNumByHero(Heros[i]);
			
			float[] curLvNum = GeneralsRunesController.HeroRunesAttributeAdd(Heros[i].hero_id);
			int newPower = MathSLG.Power (GetOverallDataTypeNum(Heros[i]), hero_xml.att_typeid, skill_xml.quality_lv, Heros[i].skill_lv, Heros[i].talent_id_arr == string.Empty ? 0 : talent.Length, SpecailTalentNum, curLvNum[9]);
			power += newPower;
		}

		// City-wide parts are added once, after the hero sum.
		power += this.GetBuildOverallPower ();
		power += this.GetMettingOverallPower ();
		power += this.GetProductionCenterOverallPower ();
		power += this.GetSoliderOverallPower ();
		power += this.GetLevelPower();
		return power;
	}

	private int GetLevelPower()
	{
		int power = 0;
		// level × 100^(1 + level/100), floored. Example: level 50 gives 100^1.5 = 1000, then × 50
		// = 50000.
		double TempMath_1 = Math.Pow(100, (1 + GetUser().level / 100f));
		double TempMath_2 = (GetUser().level * TempMath_1);
		power = (int)Math.Floor(TempMath_2);
		return power;
	}

	/// <summary>
	/// 计算特殊天赋数。
	/// </summary>
	/// <returns>特殊天赋数。</returns>
	/// <param name="hero">该武将英雄数据。</param>
	public int SpecailTalentNum (GeneralsItemValue hero)
	{
		// Forwards the wrapped HeroValue. A null hero then gives 0.
		return SpecailTalentNum (hero.hero);
	}

	public int SpecailTalentNum (HeroValue hero)
	{
		// Counts talent combinations whose every talent id the hero has.
		List<XmlTalentCombination> allCombinations = XmlModel.GetAll<XmlTalentCombination>();
		int num = 0;
		if (hero != null) {
			// An empty talent string returns 0 before any parsing.
			if (hero.talent_id_arr == string.Empty) {
				return 0;
			}
			string[] talentId = hero.talent_id_arr.Split ('_');
			int j = 0;
			// Example: talents "3_7_9" with combination "3_9" match 2 of 2 and count. Combination
			// "3_5" matches 1 of 2 and does not.
			for (int i=0; i<allCombinations.Count; ++i) {
				string[] comTalent = allCombinations [i].talentId.Split ('_');
				for (int k=0; k< comTalent.Length; ++k) {
					for (int n = 0; n < talentId.Length; ++n) {
						if (comTalent[k] == talentId[n]) {
							++j;
							break;
						}
					}
				}
				// j is reset after each combination, so matches never carry over.
				if (j == comTalent.Length) {
					++num;
				}
				j = 0;
			}
		}
		return num;
	}
	
	/// <summary>
	/// 计算特殊天赋数。
	/// </summary>
	/// <returns>特殊天赋数。</returns>
	/// <param name="hero">该武将英雄数据。</param>
	public int SpecailTalentNumByHero (HeroValue hero)
	{
		List<XmlTalentCombination> allCombinations = XmlModel.GetAll<XmlTalentCombination>();
		int num = 0;
		if (hero != null) {
			// Same count as SpecailTalentNum, but without the early return for an empty string.
			// "".Split gives one empty part, which matches only empty combination parts.
			string[] talentId = hero.talent_id_arr.Split ('_');
			int j = 0;
			for (int i=0; i<allCombinations.Count; ++i) {
				string[] comTalent = allCombinations [i].talentId.Split ('_');
				for (int k=0; k< comTalent.Length; ++k) {
					for (int n = 0; n < talentId.Length; ++n) {
						if (comTalent[k] == talentId[n]) {
							++j;
							break;
						}
					}
				}
				if (j == comTalent.Length) {
					++num;
				}
				j = 0;
			}
		}
		return num;
	}
	#endregion

	/// <summary>
	/// 羁绊 ids that the heroes of the current formation, counsellors included, complete: a fate
	/// counts when every hero id of its condition is among them; fates of the same name count once.
	/// </summary>
	public List<int> ZuheSkill()
	{
		// Starts from the filled slots of the on-formation form, then adds every counsellor's id.
		List<int> heros = CurFormAllHero(isOnFormValue.form_id);
		// A counsellor already on the form appears twice. Contains below still works and only
		// duplicates the fates found.
		for (int i = 0; i < JunshiList.Count; i++)
		{
			heros.Add(JunshiList[i].hero_id);
		}
		List<int> zuhe = new List<int>();
		for (int i = 0; i < heros.Count; i++)
		{
			XmlHero xmlHero = XmlModel.Get<XmlHero>(heros[i]);
			// Each hero contributes up to two fate ids, both looked up in XmlFate.
			int[] fates = new int[] { xmlHero.group_1_id, xmlHero.group_2_id };
			for (int j = 0; j < fates.Length; j++)
			{
				// condition lists hero ids separated by '|'. Every one must be present.
				string[] condition = XmlModel.Get<XmlFate>(fates[j]).condition.Split('|');
				int count = 0;
				for (int k = 0; k < condition.Length; k++)
				{
					if (heros.Contains(int.Parse(condition[k])))
					{
						count++;
					}
				}
				// Example: condition "1|4|6" with heroes 1, 4 and 6 present counts 3 = 3, so the
				// fate is added.
				if (count == condition.Length)
				{
					zuhe.Add(fates[j]);
				}
			}
		}
		// The same fate may be added once per member hero. deleteSame keeps one id per fate name.
		return deleteSame(zuhe);
	}

	/// <summary>
	/// 去除相同数值
	/// </summary>
	/// <returns>The same.</returns>
	/// <param name="list">List.</param>
	private List<int> deleteSame(List<int> list)
	{
		// Keyed by fate name, so fates sharing a name collapse to the first id seen.
		List<int> fateIds = new List<int>();
		Dictionary<string, int> from = new Dictionary<string, int>();
		for (int i = 0; i < list.Count; i++)
		{
			var xmlFate = XmlModel.Get<XmlFate>(list[i]);	
			// Later ids with a name already seen are skipped.
			if (from.ContainsKey(xmlFate.name)) continue;
			from.Add(xmlFate.name, xmlFate.id);
		}
		foreach (int value in from.Values)
		{
			fateIds.Add(value);
		}
		return fateIds;
	}
	
	public int orderCount
	{
		// Purchase count from the last successful PreBuyOrderCallback.
		get { return mOrderCount; }
	}
	
	private int mOrderCount = 0;
	
	
	public int treasuryFree
	{
		get { return mTreasuryFree; }
		// Negative values are clamped to 0. Example: setting -2 stores 0.
		set {
			mTreasuryFree = value;
			if(mTreasuryFree < 0)
			{
				mTreasuryFree = 0;
			}
		}
	}
	
	int mTreasuryFree = 0;
	
	/// <summary>
	/// The model references below are filled in the constructor through ModelManager.GetModel.
	/// </summary>
	private CityModel mCityModel = null;
	
	private TrainingModel mTraningModel = null;
	
	private TaskModel mTaskModel = null;
	
	private MailModel mMailModel = null;
	
	private SevenDayModel mSevenDayModel = null;	
	
	private AtvDegreeModel mAtvDegreeModel = null;
	
	private ActivityModel mActivityModel = null;
	
	private TavernModel mTavernModel = null;
	
	private UnderPalaceModel mPalaceModel = null;
	
	private TreasureMapModel mTreaMapModel = null;
	
	private ArenaModel mArenaModel = null;
	
	private CampModel mCampModel = null;
	
	private ShopModel mShopModel = null;

	private BigMapModel mBigMapModel = null;
	
	private ProductionCenterModel mProductionCenterModel = null;
	
	private FamilyModel mFamilyModel = null;
	
	private WallModel mWallModel = null;

	private WarHallModel mWarHallModel = null;

	/// <summary>
	/// Set in the constructor. Every request goes through it.
	/// </summary>
	private SocketManager mSocketManager = null;
	
	#region 所有方法调用
	public void CheckAllFlag()
	{
		// Recomputes all city flags. Seven-day and AtvDegree are one-shot: their markers are
		// cleared after use.
		CheckGeneralFlag ();
		CheckTaskFlag ();
		CheckActivityFlag ();
		// The seven-day flag is added only if a red point was recorded since the last call. It is
		// never removed here.
		CheckSevenDayFlag ();
		CheckAtvDegreeFlag ();
		CheckFriendFlag ();
		CheckAchievementFlag ();
		CheckMailFlag ();
		CheckArenaFlag ();
		CheckMineFlag ();
	}
	#endregion

	#region 将领红点判断
	public bool isGeneralsFlag = false;

	public bool isGeneralsStarUpFlag = false;

	public bool isGeneralsEquipFlag = false;

	public bool isGeneralsFormationFlag = false;

	public bool isGeneralsAdvancedFlag = false;

	public bool isGeneralsCultureFlag = false;

	public void CheckGeneralFlag()
	{
		// isGeneralsAdvancedFlag is left out, so advancement alone never marks "Generals".
		if (isGeneralsFlag || isGeneralsEquipFlag || isGeneralsStarUpFlag
		    || isGeneralsFormationFlag || isGeneralsCultureFlag) {
			CityController.AddFlag("Generals", 0, 30f, 30f, false);
		} else {
			CityController.RemoveFlag("Generals", false);
		}
	}
	#endregion

	#region 任务红点判断
	public void CheckTaskFlag()
	{
		// The main-task flag and the sum of the other task counts are applied as two separate
		// calls on "Task", told apart by the last argument.
		if(taskMainFlagNum > 0) {
			CityController.AddFlag ("Task", 0, 30f, 30f, true);
		} else {
			CityController.RemoveFlag ("Task", true);
		}
		
		// Example: interior 2, family 1 and chest 0 give 3 on the "Task" flag.
		int num = taskInteriorFlagNum + taskFamilyFlagNum + taskChestFlagNum;
		if (num > 0) {
			CityController.AddFlag ("Task", num, 30f, 30f, false);
		} else {
			CityController.RemoveFlag ("Task", false);
		}
	}
	#endregion

	#region 天下大势判断
	public void CheckActivityFlag()
	{
		// Any counted active activity marks "Activity".
		if(activityFlagNum > 0) {
			CityController.AddFlag ("Activity", 0, 30f, 30f, false);
		} else {
			CityController.RemoveFlag ("Activity", false);
		}
	}
	#endregion
	
	#region 七日登陆判断
	private void CheckSevenDayFlag()
	{
		// Adds the flag when a red point was seen, then clears the marker so the next call needs
		// new data.
		if (mIsSevenRed)
		{
			CityController.AddFlag("SevenDay", 0, 30f, 30f, false);
		}
		
		// Cleared even when no flag was added.
		mIsSevenRed = false;
	}
	#endregion
	
	#region 天下大势红点判断
	private void CheckAtvDegreeFlag()
	{
		if (mIsAtvDegreeRed)
		{
			CityController.AddFlag("AtvDegree", 0, 30f, 30f, false);
		}
		mIsAtvDegreeRed = false;
	}
	#endregion

	#region 判断好友
	public void CheckFriendFlag()
	{
		// "More" mirrors "Friend", so it is rechecked right after.
		if(this.friendFlagNum > 0)
		{
			CityController.AddFlag ("Friend", 0, 30f, 30f, false);
		} else {
			CityController.RemoveFlag ("Friend", false);
		}
		
		// CheckMoreFlag reads the city's flag state, so it must run after Friend is set or
		// removed.
		CheckMoreFlag();
	}
	#endregion

	#region 判断成就
	public void CheckAchievementFlag()
	{
		// Shows the flag while any achievement is counted as claimable.
		if(this.achievementFlagNum > 0)
		{
			CityController.AddFlag ("Achievement", 0, 30f, 30f, false);
		} else {
			CityController.RemoveFlag ("Achievement", false);
		}
	}
	#endregion

	#region　判断邮件
	public void CheckMailFlag()
	{
		// Sums the first three mail types. AllEmailCache must then hold at least three entries.
		// Example: 2 + 0 + 1 gives 3.
		int num = this.mMailModel.AllEmailCache == null ? 0 : this.mMailModel.AllEmailCache[0].num + this.mMailModel.AllEmailCache[1].num + this.mMailModel.AllEmailCache[2].num;
		if(num > 0)
		{
			CityController.AddFlag ("Mail", num, 30f, 30f, false);
		} else {
			CityController.RemoveFlag ("Mail", false);
		}
	}
	#endregion

	#region 更多描点
	public void CheckMoreFlag()
	{
		// Follows the city's own "Friend" flag, not friendFlagNum.
		if(CityController.HasFlag ("Friend"))
		{
			CityController.AddFlag ("More", 0, 30f, 30f, false);
		}
		else
		{
			CityController.RemoveFlag ("More", false);
		}
	}
	#endregion

	#region 日常红点
	/// <summary>
	/// 竞技场剩余次数描点。
	/// </summary>
	public void CheckArenaFlag()
	{
		// "Daily" is also added by the palace, treasure map and auto-siege code. This method
		// removes it whenever isArenaTip is false.
		if (isArenaTip) {
			CityController.AddFlag ("Daily", 0, 30f, 30f, false);
		} else {
			CityController.RemoveFlag ("Daily", false);
		}
	}

	/// <summary>
	/// 矿企红点
	/// </summary>
	public void CheckMineFlag()
	{
		// Flagged while the player owns fewer than two mines. Example: 1 adds the flag and 2
		// removes it.
		if (isMineTip < 2) {
			CityController.AddFlag ("Mine", 0, 30f, 30f, false);
		}
		else
		{
			CityController.RemoveFlag("Mine", false);
		}
	}
	#endregion

	private int[] AddMedicalData(int heroId)
	{
		// Returns commander, strength and intelligence bonuses. All zeros when there is no
		// medicament data.
		int[] values = new int[3]{0,0,0};
		if (MedicamentValue == null || MedicamentValue.Length <= 0) {
			return values;
		}

		HeroMedicamentValue newValue = new HeroMedicamentValue ();
		// The last record for this hero wins. When none matches, newValue keeps a fresh object
		// whose array the null check below guards.
		for (int i = 0; i < MedicamentValue.Length; i++) {
			if (MedicamentValue[i].hero_id == heroId) {
				newValue = MedicamentValue[i];
			}
		}
		// Uses the same contains_content format as GetMedicamentInHero: part 1 is the stat and
		// part 2 the amount.
		if (newValue.array != null) {
			for (int j = 0; j < newValue.array.Length; j++) {
				if (newValue.array[j].itemId > 0) {
					XmlEquip xml = XmlModel.Get<XmlEquip>(newValue.array[j].itemId);
					string[] contains = xml.contains_content.Split('_');
					switch(contains[1])
					{
					case "1":
						values[0] += int.Parse(contains[2]);
						break;
					case "2":
						values[1] += int.Parse(contains[2]);
						break;
					case "3":
						values[2] += int.Parse(contains[2]);
						break;
					}
				}
			}
		}
		return values;
	}


	/// <summary>
	/// 计算英雄固加。
	/// </summary>
	/// <returns>  英雄加成</returns>
	List<int> GetAllTypeNum(HeroValue heroData)
	{
		// Builds the nine base attributes from the hero's config and its quality, star, new_star,
		// level and added stats.
		List<int> normalTypeValue = new List<int>();
		if (heroData != null) {
			XmlHero heroXml = XmlModel.Get<XmlHero> (heroData.hero_id);
			
			// Each value is floored to an int after the SLGMath formula.
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Phy_att (SLGMath.Total (heroXml.strength, heroData.quality_id, heroData.strength_added, heroData.star, heroData.new_star), heroXml.strength, heroData.level)));		//物理攻击
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Phy_def (SLGMath.Total (heroXml.strength, heroData.quality_id, heroData.strength_added, heroData.star, heroData.new_star), SLGMath.Total (heroXml.commander, heroData.quality_id, heroData.commander_added, heroData.star, heroData.new_star), heroData.level)));	//物理防御
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Phy_att (SLGMath.Total (heroXml.intelligence, heroData.quality_id, heroData.intelligence_added, heroData.star, heroData.new_star), heroXml.intelligence, heroData.level)));	//魔法攻击
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Phy_def (SLGMath.Total (heroXml.intelligence, heroData.quality_id, heroData.intelligence_added, heroData.star, heroData.new_star), SLGMath.Total (heroXml.commander, heroData.quality_id, heroData.commander_added, heroData.star, heroData.new_star), heroData.level)));	//魔法防御
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Hero_hp (SLGMath.Total (heroXml.commander, heroData.quality_id, heroData.commander_added, heroData.star, heroData.new_star), heroData.level)));			//生命

			// The last four slots come from Hero_suxing on the config rates and do not depend on
			// level.
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Hero_suxing (heroXml.hit, heroData.quality_id, heroData.star, heroData.new_star)));		//全局闪避
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Hero_suxing (heroXml.miss, heroData.quality_id, heroData.star, heroData.new_star)));		//全局命中
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Hero_suxing (heroXml.crit, heroData.quality_id, heroData.star, heroData.new_star)));		//全局暴击
			normalTypeValue.Add (Mathf.FloorToInt(SLGMath.Hero_suxing (heroXml.counterattack, heroData.quality_id, heroData.star, heroData.new_star)));	//反击率
		}
		return normalTypeValue;
	}

	/// <summary>
	/// 获取整体界面数据
	/// </summary>
	/// <param name="heroData">英雄数据</param>
	/// <returns>整体界面值</returns>
	public List<float> GetOverallDataTypeNum(HeroValue heroData)
	{
		// Flat values = base + floored equipment + counsellor + wash bonuses. Each slot then adds
		// flat × (tech + camp + rune + talent). Example: flat 1000 with 0.05, 0, 0.1 and 0.02
		// gives 1170.
		List<float> overallAllAttribute = new List<float>();
		if (heroData != null) {

			// （1）固加值：英雄固定属性加上装备属性
			List<int> normalTypevalue = GetAllTypeNum (heroData);
			// Equipment, counsellor and wash arrays are read at the same index as the base
			// attribute.
			float[] equipValues = GetAddEquipData (heroData.hero_id);
			float[] junAdd = GetJunShiAdd (heroData.hero_id);
			float[] fuItems = GetFuItemData(heroData.hero_id);

			// The percentages are each multiplied by the flat value and summed, not chained.
			// curCampAdd stays all zero here, so that term adds nothing.
			for (int i=0; i<normalTypevalue.Count; i++) {
				normalTypevalue [i] += UnityEngine.Mathf.FloorToInt(equipValues [i]);
				normalTypevalue [i] += UnityEngine.Mathf.FloorToInt(junAdd[i]);
				normalTypevalue [i] += UnityEngine.Mathf.FloorToInt(fuItems[i]);
				overallAllAttribute.Add (normalTypevalue [i]);
			}

			// （2）科技配置比率
			float[] militaryData = GetMilitaryData ();
			
			// （3）政策
			float[] curCampAdd = new float[9];	//策略对界面属性影响

			// (4)符文提高的属性。
			float[] curRunesAdd = GeneralsRunesController.HeroRunesAttributeAdd(heroData.hero_id);

			// 计算天赋配置加成。
			float[] talentAdd = GetTalentAdd( heroData.hero_id );
			
			// >> 1、物理攻击 = (物理攻击x(1 + 科技)x(1 + 策略)+ 符文) x (1 + 技能)
			overallAllAttribute[0] += ( normalTypevalue [0] * militaryData [0] + normalTypevalue [0] * curCampAdd [0] + normalTypevalue [0] * curRunesAdd[0] + normalTypevalue [0] * talentAdd[0] );
			//当前属性求和
			overallAllAttribute[1] += ( normalTypevalue [1] * militaryData [1] + normalTypevalue [1] * curCampAdd [1] + normalTypevalue [1] * curRunesAdd[1] + normalTypevalue [1] * talentAdd[1] );
			
			// >> 2、物理防御 = (物理防御x(1 + 科技)x(1 + 策略) + 符文) x (1 + 技能)
			overallAllAttribute[2] += ( normalTypevalue [2] * militaryData [2] + normalTypevalue [2] * curCampAdd [2] + normalTypevalue [2] * curRunesAdd[2] + normalTypevalue [2] * talentAdd[2] );
			//当前属性求和
			overallAllAttribute[3] += ( normalTypevalue [3] * militaryData [3] + normalTypevalue [3] * curCampAdd [3] + normalTypevalue [3] * curRunesAdd[3] + normalTypevalue [3] * talentAdd[3] );
			
			// >> 3、魔法攻击 = (魔法攻击x(1 + 科技)x(1 + 策略)+ 符文) x (1 + 技能)
			overallAllAttribute[4] += ( normalTypevalue [4] * militaryData [4] + normalTypevalue [4] * curCampAdd [4] + normalTypevalue [4] * curRunesAdd[4] + normalTypevalue [4] * talentAdd[4] );
			//当前属性求和
			overallAllAttribute[5] += ( normalTypevalue [5] * militaryData [5] + normalTypevalue [5] * curCampAdd [5] + normalTypevalue [5] * curRunesAdd[5] + normalTypevalue [5] * talentAdd[5] );
			
			// >> 4、魔法防御 = (魔法防御x(1 + 科技)x(1 + 策略) + 符文) x (1 + 技能)
			overallAllAttribute[6] += ( normalTypevalue [6] * militaryData [6] + normalTypevalue [6] * curCampAdd [6] + normalTypevalue [6] * curRunesAdd[6] + normalTypevalue [6] * talentAdd[6] );
			//当前属性求和
			overallAllAttribute[7] += ( normalTypevalue [7] * militaryData [7] + normalTypevalue [7] * curCampAdd [7] + normalTypevalue [7] * curRunesAdd[7] + normalTypevalue [7] * talentAdd[7] );
			
			// >> 5、生命 = (生命x(1 + 科技)x(1 + 策略)+ 符文) x (1 + 技能)
			overallAllAttribute[8] += ( normalTypevalue [8] * militaryData [8] + normalTypevalue [8] * curCampAdd [8] + normalTypevalue [8] * curRunesAdd[8] + normalTypevalue [8] * talentAdd[8] );
		}
		return overallAllAttribute;
	}
	
	/// <summary>
	/// 获取整体界面数据
	/// </summary>
	/// <param name="heroData">英雄数据</param>
	/// <returns>整体界面值</returns>
	public List<float> GetAllDataTypeNum(HeroValue heroData)
	{
		// Same build as GetOverallDataTypeNum, plus formation (GetCurFormAdd) and office
		// (GetOfficeAdd) percentages. The formation term is nonzero only for on-formation heroes.
		List<float> overallAllAttribute = new List<float>();
		if (heroData != null) {
			
			// （1）固加值：英雄固定属性加上装备属性
			List<int> normalTypevalue = GetAllTypeNum (heroData);
			float[] equipValues = GetAddEquipData (heroData.hero_id);
			float[] junAdd = GetJunShiAdd (heroData.hero_id);
			float[] fuItems = GetFuItemData(heroData.hero_id);
			
			// Flat sums are stored first. The percentage terms below are all computed from these
			// same flat values.
			for (int i=0; i<normalTypevalue.Count; i++) {
				normalTypevalue [i] += Mathf.FloorToInt(equipValues [i]);
				normalTypevalue[i] += Mathf.FloorToInt(junAdd[i]);
				normalTypevalue[i] += Mathf.FloorToInt(fuItems[i]);
				overallAllAttribute.Add (normalTypevalue [i]);
			}
			
			// （2）科技配置比率
			float[] militaryData = GetMilitaryData ();
			
			// （3）阵型
			float[] curCampAdd = GetCurFormAdd (heroData.hero_id);	//阵型对界面属性影响
			
			// （4）政务
			float[] curOfficeAdd = GetOfficeAdd ();	//政务
			
			// (5)符文提高的属性。
			float[] curRunesAdd = GeneralsRunesController.HeroRunesAttributeAdd(heroData.hero_id);
			
			// 计算天赋配置加成。
			float[] talentAdd = GetTalentAdd( heroData.hero_id );

			// >> 1、物理攻击 = (物理攻击x(1 + 科技) x(1 + 策略) x (1 + 政务) + 符文) x (1 + 技能)
			overallAllAttribute[0] += (normalTypevalue[0] * militaryData[0] + normalTypevalue[0] * curCampAdd[0] + normalTypevalue[0] * curOfficeAdd[0] + normalTypevalue[0] * curRunesAdd[0] + normalTypevalue[0] * talentAdd[0]);
			//当前属性求和
			overallAllAttribute[1] += (normalTypevalue[1] * militaryData[1] + normalTypevalue[1] * curCampAdd[1] + normalTypevalue[1] * curOfficeAdd[1] + normalTypevalue[1] * curRunesAdd[1] + normalTypevalue[1] * talentAdd[1]);
			
			// >> 2、物理防御 = (物理防御x(1 + 科技) x(1 + 策略) x (1 + 政务) + 符文) x (1 + 技能)
			overallAllAttribute[2] += (normalTypevalue[2] * militaryData[2] + normalTypevalue[2] * curCampAdd[2] + normalTypevalue[2] * curOfficeAdd[2] + normalTypevalue[2] * curRunesAdd[2] + normalTypevalue[2] * talentAdd[2]);
			//当前属性求和
			overallAllAttribute[3] += (normalTypevalue[3] * militaryData[3] + normalTypevalue[3] * curCampAdd[3] + normalTypevalue[3] * curOfficeAdd[3] + normalTypevalue[3] * curRunesAdd[3] + normalTypevalue[3] * talentAdd[3]);
			
			// >> 3、魔法攻击 = (魔法攻击x(1 + 科技) x(1 + 策略) x (1 + 政务) + 符文) x (1 + 技能)
			overallAllAttribute[4] += (normalTypevalue[4] * militaryData[4] + normalTypevalue[4] * curCampAdd[4] + normalTypevalue[4] * curOfficeAdd[4] + normalTypevalue[4] * curRunesAdd[4] + normalTypevalue[4] * talentAdd[4]);
			//当前属性求和
			overallAllAttribute[5] += (normalTypevalue[5] * militaryData[5] + normalTypevalue[5] * curCampAdd[5] + normalTypevalue[5] * curOfficeAdd[5] + normalTypevalue[5] * curRunesAdd[5] + normalTypevalue[5] * talentAdd[5]);
			
			// >> 4、魔法防御 = (魔法防御x(1 + 科技) x(1 + 策略) x (1 + 政务) + 符文) x (1 + 技能)
			overallAllAttribute[6] += (normalTypevalue[6] * militaryData[6] + normalTypevalue[6] * curCampAdd[6] + normalTypevalue[6] * curOfficeAdd[6] + normalTypevalue[6] * curRunesAdd[6] + normalTypevalue[6] * talentAdd[6]);
			//当前属性求和
			overallAllAttribute[7] += (normalTypevalue[7] * militaryData[7] + normalTypevalue[7] * curCampAdd[7] + normalTypevalue[7] * curOfficeAdd[7] + normalTypevalue[7] * curRunesAdd[7] + normalTypevalue[7] * talentAdd[7]);
			
			// >> 5、生命 = (生命x(1 + 科技) x(1 + 策略) x (1 + 政务) + 符文) x (1 + 技能)
			overallAllAttribute[8] += (normalTypevalue[8] * militaryData[8] + normalTypevalue[8] * curCampAdd[8] + normalTypevalue[8] * curOfficeAdd[8] + normalTypevalue[8] * curRunesAdd[8] + normalTypevalue[8] * talentAdd[8]);
		}
		return overallAllAttribute;
	}

	/// <summary>
	/// 按声望获取官职加成
	/// </summary>
	/// <returns>官职加成</returns>
	private float[] GetOfficeAdd()
	{
		// Returns the bonus of one office, chosen by the player's prestige.
		float[] officeAdd = new float[9];
		// The branches treat the list as ordered from highest to lowest prestige_required.
		List<XmlOffice> allOffice = XmlModel.GetAll<XmlOffice>();
		for (int i = 0; i < allOffice.Count; i++) {
			// Example: requirements 1000, 500, 100 and prestige 600. At i = 0, 1000 > 600 and 500
			// ≤ 600, so the second office is used.
			if (GetUser().prestige >= allOffice[0].prestige_required) {
				officeAdd = GetOfficeData(allOffice[0]);
			} else if (GetUser().prestige <= allOffice[allOffice.Count - 1].prestige_required) {
				officeAdd = GetOfficeData(allOffice[allOffice.Count - 1]);
			} else if (allOffice[i].prestige_required > GetUser().prestige && allOffice[i + 1].prestige_required <= GetUser().prestige) {
				officeAdd = GetOfficeData(allOffice[i + 1]);
			}
		}
		return officeAdd;
	}

	/// <summary>
	/// 官职对应的属性加成
	/// </summary>
	private float[] GetOfficeData(XmlOffice allOffice)
	{
		// Every effect type listed with '|' gets the same office value.
		float[] officeData = new float[9];
		foreach (string type in allOffice.effect_type.Split('|')) {
			XmlRunesAttribute xla = XmlModel.Get<XmlRunesAttribute>(int.Parse(type));
			// Example: value 50 adds 0.05 to each listed slot.
			officeData[xla.yhnum - 1] += (float)(allOffice.value * 0.001);
		}
		return officeData;
	}

	/// <summary>
	/// 组合加成
	/// </summary>
	private float[] SetZuHeData(int target_effect, string target, string effect_type, int value, GeneralsItemValue heroData)
	{
		// Target type 1 matches a hero id list and type 2 matches star values, both separated by
		// '|'. Values are assigned to slots, not added.
		float[] zuHeData = new float[9];
		// Example: target "4|9" for hero 9 sets value × 0.001 on each effect slot.
		if (target_effect == 1) {
			foreach (string heroId in target.Split('|')) {
				if (heroId == heroData.hero.hero_id.ToString()) {
					foreach (string type in effect_type.Split('|')) {
						XmlRunesAttribute xla = XmlModel.Get<XmlRunesAttribute>(int.Parse(type));
						zuHeData[xla.yhnum - 1] = (float)(value * 0.001);
					}
					break;
				}
			}
		} else if (target_effect == 2) {
			// Each matching star value sets the same slots again, with the same result.
			string[] stars = target.Split('|');
			for (int i = 0; i < stars.Length; i++) {
				if (heroData.hero.star.ToString() == stars[i]) {
					foreach (string type in effect_type.Split('|')) {
						XmlRunesAttribute xla = XmlModel.Get<XmlRunesAttribute>(int.Parse(type));
						zuHeData[xla.yhnum - 1] = (float)(value * 0.001);
					}
				}
			}
		}
		return zuHeData;
	}

	/// <summary>
	/// 天赋的百分比加成
	/// </summary>
	/// <returns> 天赋的百分比加成</returns>
	private float[] GetTalentAdd( int heroId )
	{
		// Nine percentages from the hero's talents. Only talents marked conctrl_if_client = 1
		// count.
		float[] ret = new float[9];
		for( int i = 0; i < Heros.Count; ++i )
		{
			if( Heros[i].hero_id == heroId )
			{
				// Empty parts from an empty talent string are skipped below.
				string[] talent = Heros[i].talent_id_arr.Split('_');
				for( int j = 0; j < talent.Length; ++j )
				{
					if( talent[j] != string.Empty )
					{
						XmlTalent talentTemp = XmlModel.Get<XmlTalent>( int.Parse(talent[j]) );

						// Example: a talent with value 30 adds 0.03 to its slot.
						if( talentTemp.conctrl_if_client == 1 )
						{
							 XmlRunesAttribute xla = XmlModel.Get<XmlRunesAttribute>( talentTemp.effect_type );
							 ret[xla.yhnum - 1] += talentTemp.value * 0.001f;
						}
					}
				}
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// 军营是否显示将领数量红点
	/// </summary>
	/// <returns><c>true</c> if this instance is has not level up; otherwise, <c>false</c>.</returns>
	public bool isHasNotLevelUp()
	{
		// True when any hero in the collection, on formation or not, is below the player's level.
		bool isLvUp = false;
		for (int i=0; i<mHeroCollection.Count; ++i) {
			if ((mHeroCollection[i] as GeneralsItemValue).hero.level < User.level) {
				isLvUp = true;
				break;
			}
		}
		return isLvUp;
	}

	/// <summary>
	/// /换装备的时候获取其他武将可替换的同类装备数量
	/// </summary>
	/// <returns>The items count by the identifier.</returns>
	/// <param name="itemid">Itemid.</param>
	public int GetItemsCountByID(int itemid)
	{
		// Adds up every non-temporary stack with this item_id.
		int num = 0;
		foreach (ItemValue value in Items)
		{
			if (value.item_id == itemid&&!value.isTemp)
			{
				num = num + value.num;
			}
		}
		return num;
	}

	/// <summary>
	/// 科技兵人数。
	/// </summary>
	public TechColdTeamValue FormCold
	{
		// Cold-team data stored by GetViewInfoCallBack.
		get { return mFormCold; }
	}

	/// <summary>
	/// 建筑元素加成
	/// </summary>
	/// <returns>建筑元素加成</returns>
	public int GetBuildOverallPower ()
	{
		//王城
		float castlevalue = 0;
		// Building levels are capped at the city_home_max_level language value before config
		// lookup.
		int home_max_clv = int.Parse (XmlModel.GetLanguage ("city_home_max_level"));
		if (mCityModel.GetBuildDataById (22000001) != null) {
			// Each building with its id present adds the prosperity_value of its capped level. A
			// missing building adds 0.
			XmlCastle Castlexml = XmlModel.Get<XmlCastle> (mCityModel.GetBuildDataById (22000001).clv < home_max_clv ? mCityModel.GetBuildDataById (22000001).clv : home_max_clv);
			castlevalue = Castlexml.prosperity_value;
		}
		//武器铺
		float Smithyvalue = 0;
		if (mCityModel.GetBuildDataById (22000002) != null) {
			XmlSmithy Smithyxml = XmlModel.Get<XmlSmithy> (mCityModel.GetBuildDataById (22000002).clv < home_max_clv ? mCityModel.GetBuildDataById (22000002).clv : home_max_clv);
			Smithyvalue = Smithyxml.prosperity_value;
		}
		//仓库
		float ware_value = 0;
		if (mCityModel.GetBuildDataById (22000003) != null) {
			// The warehouse alone reads level clv + 1 while below the cap. Example: clv 9 with cap
			// 30 reads config 10.
			XmlWarehouse ware_xml = XmlModel.Get<XmlWarehouse> (mCityModel.GetBuildDataById (22000003).clv < home_max_clv ? mCityModel.GetBuildDataById (22000003).clv + 1 : home_max_clv);
			ware_value = ware_xml.prosperity_value;
		}
		//住宅
		float house_value = 0;
		if (mCityModel.GetBuildDataById (22000004) != null) {
			XmlResidence house_xml = XmlModel.Get<XmlResidence> (mCityModel.GetBuildDataById (22000004).clv < home_max_clv ? mCityModel.GetBuildDataById (22000004).clv : home_max_clv);
			house_value = house_xml.prosperity_value;
		}
		//竞技场
		float arena_value = 0;
		if (mCityModel.GetBuildDataById (22000005) != null) {
			XmlArena house_xml = XmlModel.Get<XmlArena> (mCityModel.GetBuildDataById (22000005).clv < home_max_clv ? mCityModel.GetBuildDataById (22000005).clv : home_max_clv);
			arena_value = house_xml.prosperity_value;
		}
		//会见
		float meeting_value = 0;
		if (mCityModel.GetBuildDataById (22000006) != null) {
			XmlMeeting meeting_xml = XmlModel.Get<XmlMeeting> (mCityModel.GetBuildDataById (22000006).clv < home_max_clv ? mCityModel.GetBuildDataById (22000006).clv : home_max_clv);
			meeting_value = meeting_xml.prosperity_value;
		}
		//兵营
		float barrack_value = 0;
		if (mCityModel.GetBuildDataById (22000007) != null) {
			XmlBarracks barrack_xml = XmlModel.Get<XmlBarracks> (mCityModel.GetBuildDataById (22000007).clv < home_max_clv ? mCityModel.GetBuildDataById (22000007).clv : home_max_clv);
			barrack_value = barrack_xml.prosperity_value;
		}
		
		//agora
		float agora_value = 0;
		if (mCityModel.GetBuildDataById (22000010) != null) {
			// Buildings 22000010 to 22000012 are all read from XmlResidence.
			XmlResidence agora_xml = XmlModel.Get<XmlResidence> (mCityModel.GetBuildDataById (22000010).clv < home_max_clv ? mCityModel.GetBuildDataById (22000010).clv : home_max_clv);
			agora_value = agora_xml.prosperity_value;
		}
		//blacksmith
		float blacksmith_value = 0;
		if (mCityModel.GetBuildDataById (22000011) != null) {
			XmlResidence blacksmith_xml = XmlModel.Get<XmlResidence> (mCityModel.GetBuildDataById (22000011).clv < home_max_clv ? mCityModel.GetBuildDataById (22000011).clv : home_max_clv);
			blacksmith_value = blacksmith_xml.prosperity_value;
		}
		//clinic
		float clinic_value = 0;
		if (mCityModel.GetBuildDataById (22000012) != null) {
			XmlResidence clinic_xml = XmlModel.Get<XmlResidence> (mCityModel.GetBuildDataById (22000012).clv < home_max_clv ? mCityModel.GetBuildDataById (22000012).clv : home_max_clv);
			clinic_value = clinic_xml.prosperity_value;
		}
		//wall
		float wall_value = 0;
		if (mCityModel.GetBuildDataById (22000013) != null) {
			XmlWall wall_xml = XmlModel.Get<XmlWall> (mCityModel.GetBuildDataById (22000013).clv < home_max_clv ? mCityModel.GetBuildDataById (22000013).clv : home_max_clv);
			wall_value = wall_xml.prosperity_value;
		}
		//裨益府
		float warhall_value = 0;
		if (mCityModel.GetBuildDataById (22000014) != null) {
			XmlWarhall warhall_xml = XmlModel.Get<XmlWarhall> (mCityModel.GetBuildDataById (22000014).clv < home_max_clv ? mCityModel.GetBuildDataById (22000014).clv : home_max_clv);
			warhall_value = warhall_xml.prosperity_value;
		}
		
		// The total is floored once, after all buildings are summed.
		float val = castlevalue + Smithyvalue + ware_value + house_value + arena_value
			+ meeting_value + barrack_value + agora_value + blacksmith_value +
				clinic_value + wall_value + warhall_value ;
		
		return Mathf.FloorToInt (val);
	}

	/// <summary>
	/// 会见加成
	/// </summary>
	/// <returns> 计算会见加成</returns>
	public int GetMettingOverallPower()
	{
		// Business, military and world-soldier prosperity count only once the player reaches the
		// Meeting open level. Formation prosperity always counts.
		float castlevalue = 0;
		// mCityModel must know "Meeting", or open_point is read from null.
		if (User.level >= mCityModel.GetXmlByName ("Meeting").open_point)		//等级做判断开启
		{
			if (mTraningModel.BusinessData != null && mTraningModel.BusinessData.Length > 0)
			{
				foreach (BusinessValue bv in mTraningModel.BusinessData)
				{
					XmlConstruction xmlc = XmlModel.Get<XmlConstruction> (bv.business_id + "_" + bv.cur_level);

					if (xmlc != null)
					{
						castlevalue += xmlc.prosperity_value;
					}
				}
			}
			if (mTraningModel.MilitaryData != null && mTraningModel.MilitaryData.Length > 0)
			{
				foreach (MilitaryValue bv in mTraningModel.MilitaryData)
				{
					XmlTechnology xmlc = XmlModel.Get<XmlTechnology> (bv.tech_id + "_" + bv.cur_level);
					
					if (xmlc != null)
					{
						castlevalue += xmlc.prosperity_value;
					}
				}
			}
			if (mTraningModel.PworldSoldierData != null && mTraningModel.PworldSoldierData.Length > 0) {
				foreach(PworldSoldierValue bv in mTraningModel.PworldSoldierData)
				{
					XmlWorldSoldier xmlc = XmlModel.Get<XmlWorldSoldier> (bv.tech_id + "_" + bv.cur_level);
					if(xmlc != null)
					{
						castlevalue += xmlc.prosperity_value;
					}
				}
			}
		}
		
		// Each form adds the prosperity_value of its level config, whatever its is_on value.
		if (mFormImg != null && mFormImg.Length > 0)
		{
			foreach (FormValue bv in mFormImg)
			{
				XmlUpdateFormation xmlc = XmlModel.Get<XmlUpdateFormation>(bv.form_id + "_" + bv.level);
				if (xmlc != null) {
					castlevalue += xmlc.prosperity_value;
				}
			}
		}
		
		return Mathf.FloorToInt(castlevalue);
	}

	/// <summary>
	/// 生产中心加成
	/// </summary>
	/// <returns> 生产中心加成</returns>
	public int GetProductionCenterOverallPower()
	{
		// Counts only after the ProductionCenter open level and only when the full product list is
		// loaded.
		float castlevalue = 0;
		
		// The null checks cover every level of the product list before it is read.
		if (User.level >= mCityModel.GetXmlByName ("ProductionCenter").open_point && mProductionCenterModel.PresultProductListValue != null
		    && mProductionCenterModel.PresultProductListValue.listvo != null && mProductionCenterModel.PresultProductListValue.listvo.product != null
		    && mProductionCenterModel.PresultProductListValue.listvo.product.Length > 0)
		{
			foreach (ProductListValue bv in mProductionCenterModel.PresultProductListValue.listvo.product)
			{
				// Products with tid 19000201 read XmlCenter. Every other tid reads
				// XmlProductionCenter.
				if (bv.tid == 19000201){
					XmlCenter xmlc = XmlModel.Get<XmlCenter> (bv.tid + "_" + bv.level);
					
					if (xmlc != null)
					{
						castlevalue += xmlc.power_num;
					}
				} else {
					XmlProductionCenter xmlc = XmlModel.Get<XmlProductionCenter> (bv.tid + "_" + bv.level);
					
					if (xmlc != null)
					{
						castlevalue += xmlc.power_num;
					}
				}
			}
		}
		
		return Mathf.FloorToInt(castlevalue);
	}

	/** 兵力计算公式  兵力属性加成 = Σ（兵力1的兵种属性系数*当前兵数量+兵力2的兵种属性系数*当前兵力数量）
        */
	/// <summary>
	/// 兵力加成
	/// </summary>
	/// <returns> 兵力加成</returns>
	public int GetSoliderOverallPower()
	{
		// Sums prosperity × count over both the barracks soldiers and the battle soldiers.
		float castlevalue = 0;
		
		// Counts only after the Training open level and only with a loaded soldier list.
		if (User.level >= mCityModel.GetXmlByName("Training").open_point && mTraningModel.ArenaSoldierCache != null
		    && mTraningModel.ArenaSoldierCache.soldierList != null && mTraningModel.ArenaSoldierCache.soldierList.Length > 0)
		{
			foreach (ArenaSoldierValue bv in mTraningModel.ArenaSoldierCache.soldierList)
			{
				XmlSTrain xmlc = XmlModel.Get<XmlSTrain>(bv.id);
				
				if (xmlc != null)
				{
					// Example: prosperity 0.5 with 200 soldiers adds 100.
					castlevalue += xmlc.prosperity_value * bv.num;
				}
			}
			
			if (mTraningModel.ArenaSoldierCache.battleSoldierList != null)
			{
				foreach (ArenaSoldierValue bv in mTraningModel.ArenaSoldierCache.battleSoldierList)
				{
					XmlSTrain xmlc = XmlModel.Get<XmlSTrain>(bv.id);
					
					if (xmlc != null)
					{
						castlevalue += xmlc.prosperity_value * bv.num;
					}
				}
			}
		}
		
		return Mathf.FloorToInt(castlevalue);
	}

	/// <summary>
	/// 根据物品ID获取碎片数量
	/// </summary>
	/// <param name="itemID">ID</param>
	/// <returns>拥有数量</returns>
	public int GetHeroPieceCountByItemID (int itemID)
	{
		// Returns the first matching count, or 0 when the piece is not held.
		for (int i = 0; i < HeroPieces.Count; i++) {
			if (HeroPieces [i].item_id == itemID) {
				return HeroPieces [i].num;
			}
		}
		return 0;
	}

	#region 检查军营描点信息
	public void CheckCampTraining()
	{
		// Below the Camp open level, nothing changes, including isGeneralsFlag.
		if (GetUser().level < mCityModel.GetXmlByName("Camp").open_point)
		{
			return;
		}
		// Cleared first. Later only a free slot together with a waiting hero sets it again.
		isGeneralsFlag = false;

		// 是否有满足等级但是不在训练馆中的将领
		bool isFull = false;

		// A null slot array iterates as empty, leaving isFull false.
		foreach(TraningValue tValue in AllTraingData ?? new TraningValue[0])
		{
			if (mHeroCollection != null)
			{
				foreach (GeneralsItemValue openValue in mHeroCollection)
				{
					// Heroes with a running slot are marked as training. Nothing here clears
					// isTraning.
					if (tValue.ctime != 0 && openValue.hero.hero_id == tValue.hero_id)
					{
						openValue.isTraning = true;
					}
					else if (openValue.isOn && !openValue.isTraning
					         && openValue.hero.level < GetUser().level)
					{
						// Any on-formation hero below the player's level and not training makes
						// isFull true. The break ends only the hero loop for this slot.
						isFull = true;
						break;
					}
				}
			}
		}

		// A finished or empty slot with status 1 raises the flag when a hero is waiting.
		if (AllTraingData != null)
		{
			for (int i = 0; i < AllTraingData.Length; i++)
			{
				// A slot counts as free when its ctime is not ahead of ticks, or is 0.
				if (AllTraingData[i].ctime - TimeHelper.ticks <= 0 || AllTraingData[i].ctime == 0)
				{
					if (AllTraingData[i].status == 1 )
					{
						if (isFull)
						{
							isGeneralsFlag = true;
							break;
						}
					}
				}
			}
		}
		// The camp exclamation follows the flag. Tab renderers are refreshed either way.
		if (!isGeneralsFlag) {
			CityController.RemoveExclamation(HomeController.GetBuildByName("Camp"));
		} else {
			CityController.AddBuildExclamation(HomeController.GetBuildByUid(UID.Camp), 0, "train");
		}
		NotifyAnObserver("ON_UPDATE_TAB_ITEM_RENDERER", null);
	}

	public void ShowCompareHeroAtrribute(List<float> addTypeData, List<float> nextAddTypeData)
	{
		// Builds one colored line per attribute whose floored difference is not zero.
		string addStr = string.Empty;
		int k = 0;
		int tempX = 0;
		for (int i = 0; i < addTypeData.Count; i++)
		{
			if (nextAddTypeData.Count >= i + 1)
			{
				// Only indexes that exist in both lists are compared.
				tempX = Mathf.FloorToInt(nextAddTypeData[i] - addTypeData[i]);
				// Example: +12.7 shows 12 in green. -3.2 floors to -4 and is shown in red.
				if (tempX > 0)
				{
					++k;
					addStr += addStr == string.Empty ? string.Empty : "\n";
					addStr += "[00ff00]" + XmlModel.GetLanguage("camp_attribute_" + i) +" +" + tempX;
				} else if (tempX < 0) {
					++k;
					addStr += addStr == string.Empty ? string.Empty : "\n";
					addStr += "[ff0000]" + XmlModel.GetLanguage("camp_attribute_" + i) +" +" + tempX;
				}
			}
		}
		// The sixth argument is 1 + 0.1 per listed line.
		UINewBattleLabel.Show(addStr, Color.green, null, Vector3.zero, 30, 1 + k * 0.1f, null);
	}

	public void CheckGeneralsStarUpFlag()
	{
		// Recomputed for every hero in the collection.
		isGeneralsStarUpFlag = false;

		foreach (GeneralsItemValue value in mHeroCollection)
		{
			// Star-up config is keyed by the hero's new_star. Heroes with a missing config are
			// skipped and keep their isStarUp.
			XmlHeroStarUp starup = XmlModel.Get<XmlHeroStarUp>(value.hero.new_star);
			XmlHero heroXml = XmlModel.Get<XmlHero>(value.hero.hero_id);
			if (starup == null || heroXml == null)
			{
				continue;
			}
			// Counts the hero's own pieces by its need_picec item id.
			int pieceCount = this.GetHeroPieceCountByItemID(heroXml.need_picec);
			value.isStarUp = false;
			// Example: need 30, hold 35 and new_star 3 qualifies. A hero at new_star 5 never does.
			if (starup.need_piece <= pieceCount && value.hero.new_star < 5)
			{
				isGeneralsStarUpFlag = true;
				value.isStarUp = true;
			}
		}
		NotifyAnObserver("ON_UPDATE_TAB_ITEM_RENDERER", null);
	}

	/// <summary>
	/// 军营
	/// </summary>
	public void CheckGeneralsEquipFlag()
	{
		// Only on-formation heroes can raise the flag. The others keep their old isCanEquip.
		isGeneralsEquipFlag = false;
		// Rebuilt on each call. GeneralsEquipFlag exposes it as hero_id to (place to tid).
		this.mGeneralsEquipFlag = new Dictionary<int, Dictionary<int, int>>();
		foreach (GeneralsItemValue value in mHeroCollection)
		{
			// Heroes not on formation are skipped here.
			if (!value.isOn)
			{
				continue;
			}

			value.isCanEquip = false;
			// First pass: records which places the hero already wears. A worn item below the
			// player's level raises the flag.
			foreach (ItemValue tempValue in Items)
			{
				if (tempValue.hero_id == value.hero.hero_id)
				{
					// The inner map is created once per hero. Only the first item seen per place
					// is recorded.
					Dictionary<int, int> tempPlace = new Dictionary<int, int>();
					if(!this.mGeneralsEquipFlag.ContainsKey(value.hero.hero_id))
					{
						this.mGeneralsEquipFlag.Add(value.hero.hero_id, tempPlace);
						if (!this.mGeneralsEquipFlag[value.hero.hero_id].ContainsKey(tempValue.place))
						{
							this.mGeneralsEquipFlag[value.hero.hero_id].Add(tempValue.place, tempValue.tid);
						}
					}
					else if (!this.mGeneralsEquipFlag[value.hero.hero_id].ContainsKey(tempValue.place))
					{
						this.mGeneralsEquipFlag[value.hero.hero_id].Add(tempValue.place, tempValue.tid);
					}
					
					// The scan stops at the first worn item below the player's level, so later
					// places of this hero are not recorded.
					if (tempValue.intensifyLv < GetUser().level)
					{
						isGeneralsEquipFlag = true;
						value.isCanEquip = true;
						break;
					}
				}
			}
			// Second pass: an unworn item with a place can fill an empty place of this hero.
			foreach (ItemValue tempValue in Items)
			{
				// hero_id 0 means unworn. place 0 items are not equipment slots.
				if (tempValue.hero_id == 0 && tempValue.place != 0)
				{
					// A place counts as empty when the hero has no record at all or no record for
					// that place.
					if(!this.mGeneralsEquipFlag.ContainsKey(value.hero.hero_id) || (this.mGeneralsEquipFlag.ContainsKey(value.hero.hero_id) && !this.mGeneralsEquipFlag[value.hero.hero_id].ContainsKey(tempValue.place)))
					{
						XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(tempValue.item_id);
						XmlHero xmlHero = XmlModel.Get<XmlHero>(value.hero.hero_id);
						if (xmlEquip != null)
						{
							if (xmlEquip.limit_lv <= value.hero.level)
							{
								// Level limit within the hero's level, and equipment type 0 or
								// equal to the hero's type.
								if (xmlEquip.att_type == xmlHero.att_typeid || xmlEquip.att_type == 0)
								{
									isGeneralsEquipFlag = true;
									value.isCanEquip = true;
									break;
								}
							}
						}
					}
				}
			}
		}
		NotifyAnObserver("ON_UPDATE_TAB_ITEM_RENDERER", null);
	}

	public void UpdateGeneralsEquipFlag(GeneralsItemValue hero)
	{
		// A null hero is ignored.
		if (hero == null)
		{
			return;
		}
		// The shared place map is replaced here too. CheckGeneralsEquipFlag at the end replaces it
		// again.
		this.mGeneralsEquipFlag = new Dictionary<int, Dictionary<int, int>>();
		// A hero off the formation is cleared and refreshed without a scan.
		if (!hero.isOn)
		{
			hero.isCanEquip = false;
			this.mHeroCollection.UpdateItem(hero);
			return;
		}

		hero.isCanEquip = false;
		foreach (ItemValue value in Items)
		{
			if (value.hero_id == hero.hero.hero_id)
			{
				Dictionary<int, int> tempPlace = new Dictionary<int, int>();
				if (!this.mGeneralsEquipFlag.ContainsKey(hero.hero.hero_id))
				{
					this.mGeneralsEquipFlag.Add(hero.hero.hero_id, tempPlace);
					if (!this.mGeneralsEquipFlag[hero.hero.hero_id].ContainsKey(value.place))
					{
						this.mGeneralsEquipFlag[hero.hero.hero_id].Add(value.place, value.tid);
					}
				}
				else if (!this.mGeneralsEquipFlag[hero.hero.hero_id].ContainsKey(value.place))
				{
					this.mGeneralsEquipFlag[hero.hero.hero_id].Add(value.place, value.tid);
				}
				
				if (value.intensifyLv < GetUser().level)
				{
					hero.isCanEquip = true;
					this.mHeroCollection.UpdateItem(hero);
					break;
				}
			}
		}
		foreach (ItemValue tempValue in Items)
		{
			if (tempValue.hero_id == 0 && tempValue.place != 0)
			{
				if (!this.mGeneralsEquipFlag.ContainsKey(hero.hero.hero_id) || (this.mGeneralsEquipFlag.ContainsKey(hero.hero.hero_id) && !this.mGeneralsEquipFlag[hero.hero.hero_id].ContainsKey(tempValue.place)))
				{
					XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(tempValue.item_id);
					XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero.hero_id);
					if (xmlEquip != null)
					{
						if (xmlEquip.limit_lv <= hero.hero.level)
						{
							if (xmlEquip.att_type == xmlHero.att_typeid || xmlEquip.att_type == 0)
							{
								hero.isCanEquip = true;
								this.mHeroCollection.UpdateItem(hero);
								break;
							}
						}
					}
				}
			}
		}
		// Refreshes the list item even when no case matched.
		this.mHeroCollection.UpdateItem(hero);
		// Recomputes every on-formation hero, including this one, so the final isCanEquip comes
		// from the full check.
		CheckGeneralsEquipFlag();
	}
	
	public string FreeEquip
	{
		get { return mFreeEquip; }
	}
	
	public Dictionary<int, Dictionary<int, int>> GeneralsEquipFlag
	{
		get { return mGeneralsEquipFlag; }
	}

	//! 阵型红点
	public void CheckFormationFlag()
	{
		// Recomputed from mHeroCollection, which includes counsellors in its count.
		isGeneralsFormationFlag = false;

		int num = 0;
		foreach (GeneralsItemValue item in mHeroCollection)
		{
			if (item.isOn) {
				num++;
			}
		}

		// Example: 7 heroes with 4 on is flagged. 3 heroes with all 3 on is not.
		if ((mHeroCollection.Count >= 5 && num < 5) || (mHeroCollection.Count < 5 && mHeroCollection.Count > num))
		{
			isGeneralsFormationFlag = true;
		}
		NotifyAnObserver("ON_UPDATE_TAB_ITEM_RENDERER", null);
	}

	//! 晋级红点
	public void CheckHeroAdvanced()
	{
		// mHeroCollection must be set and mCampModel.MedalData loaded.
		isGeneralsAdvancedFlag = false;
		
		if (mHeroCollection == null && mHeroCollection.Count == 0)
		{
			return;
		}
		foreach (GeneralsItemValue item in mHeroCollection)
		{
			XmlHero xmlHero = XmlModel.Get<XmlHero>(item.hero.hero_id);
			XmlProgressive xmlPro = XmlModel.Get<XmlProgressive>(item.hero.quality_id);
			// The hero's star selects which resource column applies. The three entries are read as
			// copper, silver and gold.
			string[] needLimit = this.GetNeedLimitData(xmlHero, xmlPro);
			// Each entry's part after '_' is the required count. Example: level 45 against need_lv
			// 40 and 120 copper against 100 meets the first two tests.
			if (item.hero.level >= xmlPro.need_lv
			    && this.mCampModel.MedalData.copper_medal >= int.Parse(needLimit[0].Split('_')[1])
			    && this.mCampModel.MedalData.sliver_medal >= int.Parse(needLimit[1].Split('_')[1])
			    && this.mCampModel.MedalData.gold_medal >= int.Parse(needLimit[2].Split('_')[1]))
			{
				isGeneralsAdvancedFlag = true;
				item.isHong = true;
			}
			else
			{
				item.isHong = false;
			}
		}
	}

	//! 文化红点
	public void CheckGeneralsCultureFlag()
	{
		// Below the Growth open level, this returns before clearing, so the flag keeps its last
		// value.
		if (mCityModel.GetXmlByName("Growth") == null || User.level < mCityModel.GetXmlByName("Growth").open_point)
		{
			return;
		}
		// Cleared here, then raised again per hero below.
		isGeneralsCultureFlag = false;
		
		if (mHeroCollection == null && mHeroCollection.Count == 0)
		{
			return;
		}
		
		// True when at least one on-formation hero has quality above 1.
		bool isCheck = false;
		
		// Heroes off the formation always lose the culture mark.
		foreach (GeneralsItemValue item in mHeroCollection)
		{
			if (!item.isOn)
			{
				item.isCanCulture = false;
				this.mHeroCollection.UpdateItem(item);
			}
			else if (item.hero.quality_id > 1)
			{
				isCheck = true;
			}
		}
		
		// With no eligible hero or no culture items, every hero is cleared and the flag stays
		// false.
		if (!isCheck || GetAllCultureItem() == 0)
		{
			NotifyAnObserver("ON_UPDATE_TAB_ITEM_RENDERER", null);
			foreach (GeneralsItemValue item in mHeroCollection)
			{
				item.isCanCulture = false;
				this.mHeroCollection.UpdateItem(item);
			}
			return;
		}
		
		foreach (GeneralsItemValue item in mHeroCollection)
		{
			if (!item.isOn)
			{
				item.isCanCulture = false;
				this.mHeroCollection.UpdateItem(item);
			}
			else
			{
				item.isCanCulture = false;
				bool isOK = false;
				// isOK tells whether the hero has a medicament record.
				if (MedicamentValue != null && MedicamentValue.Length > 0) {
					foreach (HeroMedicamentValue heroMedicamentValue in MedicamentValue) {
						if (heroMedicamentValue.hero_id == item.hero.hero_id) {
							isOK = true;
						}
					}
				}
				// An eligible hero without a record can always be cultured.
				if (!isOK && item.hero.quality_id > 1) {
					item.isCanCulture = true;
					isGeneralsCultureFlag = true;
				} else if (MedicamentValue != null && MedicamentValue.Length > 0) {
					foreach (HeroMedicamentValue heroMedicamentValue in MedicamentValue) {
						if (heroMedicamentValue.hero_id == item.hero.hero_id) {
							// Slot count is 20 - (5 - quality) × 5: quality 2 gives 5, 3 gives 10,
							// 4 gives 15 and 5 gives 20.
							for (int k=0; k < 20 - (5 - item.hero.quality_id) * 5; k++) {
								if (heroMedicamentValue.array.Length < 20 - (5 - item.hero.quality_id) * 5) {
									item.isCanCulture = true;
									isGeneralsCultureFlag = true;
								} else {
									for (int j=0; j < heroMedicamentValue.array.Length; j++) {
										// A listed slot with itemId 0 is open. A record shorter
										// than the slot count has open slots too.
										if (k == heroMedicamentValue.array[j].pos && heroMedicamentValue.array[j].itemId == 0) {
											item.isCanCulture = true;
											isGeneralsCultureFlag = true;
											break;
										}
									}
									
								}
							}
							
						}
					}
				}
				this.mHeroCollection.UpdateItem(item);
			}
		}
		NotifyAnObserver("ON_UPDATE_TAB_ITEM_RENDERER", null);
	}
	
	private int GetAllCultureItem()
	{
		// Sums three groups of six culture item ids.
		int itemNum = 0;
		// Each group uses three ids from one base in steps of 3, one fixed id, and two ids from a
		// second base in steps of 3. The first group gives 12030064, 067, 070, 090, 211 and 214.
		for (int i=0; i < 6; i++) {
			ItemValue value = new ItemValue();
			if (i < 3) {
				value.item_id = 12030064 + i * 3;
			} else if (i == 3){
				value.item_id = 12030090;
			} else {
				value.item_id = 12030211 + (i - 4) * 3;
			}
			// GetItemNum counts only non-temporary items of type 4.
			value.num = GetItemNum(value.item_id);
			itemNum += value.num;
		}
		// The second group starts two ids lower than the first.
		for (int i=0; i < 6; i++) {
			ItemValue value = new ItemValue();
			if (i < 3) {
				value.item_id = 12030062 + i * 3;
			} else if (i == 3){
				value.item_id = 12030088;
			} else {
				value.item_id = 12030209 + (i - 4) * 3;
			}
			value.num = GetItemNum(value.item_id);
			itemNum += value.num;
		}
		// The third group starts one id lower than the first.
		for (int i=0; i < 6; i++) {
			ItemValue value = new ItemValue();
			if (i < 3) {
				value.item_id = 12030063 + i * 3;
			} else if (i == 3){
				value.item_id = 12030089;
			} else {
				value.item_id = 12030210 + (i - 4) * 3;
			}
			value.num = GetItemNum(value.item_id);
			itemNum += value.num;
		}
		return itemNum;
	}
	
	private int GetItemNum(int id)
	{
		// Stacks are summed by item_id, not by tid.
		int num = 0;
		for (int i = 0; i < Items.Count; i++) {
			// The item must be of type 4 and not temporary to count.
			if (Items[i].item_type == 4 && !Items[i].isTemp && Items[i].item_id == id) {
				num += Items[i].num;
			}
		}
		return num;
	}

	public string[] GetNeedLimitData(XmlHero xml, XmlProgressive xmlPro)
	{
		// Three entries split on '|'. Stars 1 to 3 share the s3 column.
		string[] needLimit = new string[3];
		// Any star outside 1 to 7 returns three null entries.
		switch (xml.star) {
		case 1:
		case 2:
		case 3:
			needLimit = xmlPro.need_resource_s3.Split('|');
			break;
		case 4:
			needLimit = xmlPro.need_resource_s4.Split('|');
			break;
		case 5:
			needLimit = xmlPro.need_resource_s5.Split('|');
			break;
		case 6:
			needLimit = xmlPro.need_resource_s6.Split('|');
			break;
		case 7:
			needLimit = xmlPro.need_resource_s7.Split('|');
			break;
		}
		return needLimit;
	}

	public int FamilyBoardNum
	{
		// The setter writes the count without recomputing the family flag.
		get { return mFamilyBoardNum; }
		set { mFamilyBoardNum = value; }
	}
	//! 宝箱
	public int FamilyBoxNum
	{
		// The setter writes the count without recomputing the family flag.
		get { return mFamilyBoxNum; }
		set { mFamilyBoxNum = value; }
	}
	
	public void UpdateFamilyFlag()
	{
		// The flag shows the sum of board and box counts. Example: 2 + 1 shows 3.
		int num = mFamilyBoardNum + mFamilyBoxNum;
		if (num > 0) {
			CityController.AddFlag ("Family", num, 30f, 30f, false);
		}
		else
		{
			CityController.RemoveFlag ("Family", false);
		}
	}
	#endregion

	/// <summary>
	/// 获取策略加成的总数
	/// </summary>
	/// <param name="skill_id">Skill_id.</param>
	public float GetArmySkillRate(int skill_id)
	{
		// Adds hero army-skill rates and business effects that match skill_id, both scaled by
		// 1/1000.
		float val = 0;

		// Every owned hero counts. Example: skill value 150 with star factor 2 adds 0.3.
		if (Heros != null && Heros.Count > 0) {
			foreach (HeroValue _value in Heros) {
				XmlHero xml = XmlModel.Get<XmlHero>(_value.hero_id);
				for(int i = 0; i < xml.Army_skills.Length; i++) {
					// Army_skills entries are compared as strings with skill_id.
					if (xml.Army_skills[i] == skill_id.ToString()) {
						val += (float.Parse(xml.Armyskill_values[i]) * xml.Armyskill_star_values(_value.new_star)) / 1000;
					}
				}
			}
		}

		// Every business level config must exist, because xml is used without a null check.
		if (mTraningModel.BusinessData != null && mTraningModel.BusinessData.Length > 0)
		{
			foreach (BusinessValue _value in mTraningModel.BusinessData)
			{
				string id = _value.business_id + "_" + _value.cur_level;
				XmlConstruction xml = XmlModel.Get<XmlConstruction> (id);
				// A business matches when its effect_type equals skill_id. Example: value 40 adds
				// 0.04.
				if(xml.effect_type == skill_id)
				{
					val += xml.value / 1000f;
				}
			}
		}

		return val;
	}

}
