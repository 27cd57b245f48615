/*
 * A popup for an empty map cell passed in as a BigMapInfoListValue in mData. It shows the land
 * config's name, picture and coordinates, and offers to move the city there, place an alliance
 * boss, add a bookmark or share the position in chat. Moving is free when user.is_free is 1.
 * Otherwise it uses the transfer item, or offers to buy it, and a countdown to 23:59:59 server
 * time is refreshed each second by Update. A successful purchase of that item, reported through
 * the bag model's BuyItem event, moves the city straight away. Placing a boss first requests mine
 * and royal-city info; mCheck makes only the reply to this popup's own request count. Closing only
 * deactivates the object, and the observers are removed in OnDestroy.
 */
using System;
using System.Text;
using UnityEngine;

public class BigMapEmptyPopup : UIScriptBehaviour
{
	/// <summary>
	/// Used for the owned-count check, the config lookup and the purchase, and matched against
	/// item_id in OnBuyItemSucceed.
	/// </summary>
	private const int TRANSFER_ITEM_ID = 12030253;

	private UILabel mName;
	private UISprite mSprite;
	private UILabel mPosition;
	private UIButton mMove;
	private UIButton mMine;
	private GameObject mNotOpen;

	private UILabel mMoveTips;

	/// <summary>
	/// Set by OnClickMine and cleared after one reply, so GetMineAndWangchengSucceed events not
	/// started by this popup's mine button are ignored.
	/// </summary>
	private bool mCheck;

	private BigMapModel mModel;
	private BagModel mBagModel;

	/// <summary>
	/// Remaining countdown value; UpdateTime lowers it by one each second.
	/// </summary>
	private long mLessTime;
	/// <summary>
	/// Collects frame time so that UpdateTime runs about once per second.
	/// </summary>
	private float mDeltaTime;
	
	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Title");
		mSprite = UnityHelper.GetSprite(transform, "Sprite");
		mPosition = UnityHelper.GetLabel(transform, "Position");
		
		mNotOpen = UnityHelper.GetObject(transform, "NotOpen");
		UILabel notOpen = UnityHelper.GetLabel(mNotOpen, "Label");
		notOpen.text = XmlModel.GetLanguage("bigmap_weikaifang");

		mMoveTips = UnityHelper.GetLabel(transform, "Move/Tips");
		mMove = UnityHelper.GetButton(transform, "Move");
		mMine = UnityHelper.GetButton(transform, "Mine");
		UIButton collect = UnityHelper.GetButton(transform, "Collect");
		UIButton close = UnityHelper.GetButton(transform, "Close");
		UIButton chat = UnityHelper.GetButton(mPosition, "Chat");

		EventDelegate.Add(mMove.onClick, OnClickTransfer);
		EventDelegate.Add(mMine.onClick, OnClickMine);
		EventDelegate.Add(collect.onClick, OnClickCollect);
		EventDelegate.Add(chat.onClick, OnClickChat);
		EventDelegate.Add(close.onClick, OnClickClose);

		UnityHelper.SetLabelText(mMove.transform, "Label", "bigmap_qiancheng");
		UnityHelper.SetLabelText(mMine.transform, "Label", "bigmap_fangzhilianmengboss");
		
		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("MoveCitySucceed", OnMoveCitySucceed);
		mModel.AddObserver("GetMineAndWangchengSucceed", OnGetMineSucceed);

		mBagModel = ModelManager.GetModel<BagModel>();
		// The BuyItem event lets a move continue once the transfer item has been bought.
		mBagModel.AddObserver("BuyItem", OnBuyItemSucceed);

		base.Start();
	}

	protected override void CommitData()
	{
		BigMapInfoListValue val = mData as BigMapInfoListValue;

		if (val != null)
		{
			XmlGroundBuild xml = XmlModel.Get<XmlGroundBuild>(val.land_type);
			mName.text = xml.name;
			mSprite.spriteName = xml.land_photo;
			// MakePixelPerfect resets the sprite to its native size first, so the factor below is
			// worked out from the native width.
			mSprite.MakePixelPerfect();
			mPosition.text = string.Format(XmlModel.GetLanguage("bigmap_zuobiao"), val.x, val.y);

			// Scales to width 120 while keeping the aspect ratio: a native 240x180 sprite gives a
			// factor of 0.5, so it becomes 120x90.
			float factor = 120.0f / mSprite.width;
			mSprite.width = 120;
			mSprite.height = (int)(mSprite.height * factor);

			mSprite.gameObject.SetActive(xml.land_type != 15 &&
			                             xml.land_type != 16 &&
			                             xml.land_type != 17);
			mMove.gameObject.SetActive(xml.move == 1);
			mNotOpen.gameObject.SetActive(xml.unopen == 1);
			UserValue user = GlobalModel.GetUser();
			// The boss button needs a movable cell and a family_place of 1 or 2.
			mMine.gameObject.SetActive(xml.move == 1 && (user.family_place == 1 || user.family_place == 2));

			if (user.is_free == 1)
			{
				mMoveTips.text = XmlModel.GetLanguage("bigmap_qianchengmianfei");
			}
			else
			{
				DateTime now = TimeHelper.GetServerTime();
				DateTime midNight = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
				// Because it ticks down once a second, for example a server time of 23:00:00
				// starts the countdown at 3599.
				mLessTime = TimeHelper.ConvertDateTimeInt(midNight) - TimeHelper.ConvertDateTimeInt(now);
				// Shows the first value at once instead of after one second; enabling the
				// component starts Update ticking.
				UpdateTime();
				enabled = true;
			}
		}
	}

	void Update()
	{
		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= 1.0f)
		{
			// Subtracting 1 instead of resetting to zero keeps the leftover fraction, so the ticks
			// do not drift.
			mDeltaTime -= 1.0f;
			UpdateTime();
		}
	}

	void UpdateTime()
	{
		mMoveTips.text = XmlModel.GetLanguage("bigmap_qianchengdaojishi") + TimeHelper.GetString((int)mLessTime);
		// The value is shown before it is lowered. When it reaches 0, the countdown stops and the
		// tip switches to the free text. The cached user is also marked free, so the next move
		// skips the item.
		mLessTime--;
		if (mLessTime == 0)
		{
			enabled = false;
			mMoveTips.text = XmlModel.GetLanguage("bigmap_qianchengmianfei");
			GlobalModel.GetUser().is_free = 1;
		}
	}

	void OnDestroy()
	{
		// A non-null mBagModel means Start ran, so all three observers were registered.
		if (mBagModel != null)
		{
			mBagModel.RemoveObserver("BuyItem", OnBuyItemSucceed);
			mModel.RemoveObserver("MoveCitySucceed", OnMoveCitySucceed);
			mModel.RemoveObserver("GetMineAndWangchengSucceed", OnGetMineSucceed);
		}
	}

	void OnBuyItemSucceed(object data)
	{
		ASObject asobj = data as ASObject;
		// Only a purchase of the transfer item goes on to move the city to this cell.
		if ((int)asobj["item_id"] == TRANSFER_ITEM_ID)
		{
			BigMapInfoListValue val = mData as BigMapInfoListValue;
			mModel.DoMoveCity(val.x, val.y);
		}
	}

	void OnMoveCitySucceed(object data)
	{
		OnClickClose();
		TextAlert.Show(XmlModel.GetLanguage("bigmap_qianchengchenggong"), Color.green, 45, null);
	}

	void OnGetMineSucceed(object data)
	{
		if (!mCheck)
		{
			return;
		}

        // Finds the first wangChengInfo entry with stype 6; null means there is no such entry or
        // the data is not of that type, and then the player is offered placement.
        BigMapMineInfoValue info = GetEventInfo(data as BigMapMineInfoAndWangChengValue, 6);

		if (info == null)
		{
			Alert.Show(XmlModel.GetLanguage("bigmap_shifoufangzhiboss"), XmlModel.GetLanguage("com_tips"), CloseAlertType.CAT_YES_NO, null, (int select) =>
			{
				if (select == 1)
				{
					// Type id 0 is passed to DoBuildMine, unlike the supermine popup, which passes
					// the chosen id.
					mModel.DoBuildMine(0, (mData as BigMapInfoListValue).x, (mData as BigMapInfoListValue).y);
					OnClickClose();
				}
			});
		}
		else
		{
			LabelAlert.Show(XmlModel.GetLanguage("bigmap_lianmengbossyifangzhi"), null, 1.5f, 888);
		}

		// Cleared whatever the outcome, so later events are ignored until the button is pressed
		// again.
		mCheck = false;
	}

	void OnClickTransfer()
	{
		AudioManager.PlayButtonSound();
		GameObject alarm = CityController.GetWarning();
		// With no warning object, or an inactive one, the move goes ahead; otherwise the player
		// must first confirm the bigmap_tips2 alert.
		if (alarm == null || !alarm.activeSelf)
		{
			BigMapInfoListValue cell = mData as BigMapInfoListValue;
			if (cell != null)
			{
				BigMapInfoListValue mainCity = mModel.GetMainCityCell();
				// Moving to land type 32 while the main city's protectTime is still in the future
				// needs a confirmation; every other case falls through.
				if (cell.land_type == 32 && mainCity != null && mainCity.userInfo != null && mainCity.userInfo.protectTime > TimeHelper.ticks)
				{
					Alert.Show(XmlModel.GetLanguage("bigmap_mohuansenlinpodun"), XmlModel.GetLanguage("bigmap_qiancheng"), CloseAlertType.CAT_YES_NO, null, OnConfirmTransfer);
					return;
				}
			}
			// Passing 1 acts as if the player had answered yes.
			OnConfirmTransfer(1);
		}
		else
		{
			Alert.Show(XmlModel.GetLanguage("bigmap_tips2"), XmlModel.GetLanguage("bigmap_qiancheng"), CloseAlertType.CAT_YES_NO, null, OnConfirmTransfer);
		}
	}

	void OnConfirmTransfer(int detail)
	{
		if (detail == 1)
		{
			if (GlobalModel.GetUser().is_free == 1)
			{
				OnUseTransfer(1);
			}
			else
			{
				ItemValue item = GlobalModel.GetInstance().GetItemById(TRANSFER_ITEM_ID);
				XmlEquip xml = XmlModel.Get<XmlEquip>(TRANSFER_ITEM_ID);
				if (item == null || item.num == 0)
				{
					// The price shown is the second '_'-separated field of item_cost: for example
					// "x_50" shows 50.
					string[] itemCost = xml.item_cost.Split('_');
					Alert.Show(string.Format(XmlModel.GetLanguage("bigmap_tips3"), xml.item_name, itemCost[1]), XmlModel.GetLanguage("bigmap_qiancheng"), CloseAlertType.CAT_YES_NO, null, OnBuyTransfer);
				}
				else
				{
					Alert.Show(string.Format(XmlModel.GetLanguage("bigmap_tips14"), xml.item_name), XmlModel.GetLanguage("bigmap_qiancheng"), CloseAlertType.CAT_YES_NO, null, OnUseTransfer);
				}
			}
		}
	}

	void OnBuyTransfer(int detail)
	{
		if (detail == 1)
		{
			// The move does not happen here; it continues in OnBuyItemSucceed when the BuyItem
			// event reports this item.
			mBagModel.RequestBuyItem(TRANSFER_ITEM_ID, 1, 3);
		}
	}

	void OnUseTransfer(int detail)
	{
		if (detail == 1)
		{
			BigMapInfoListValue val = mData as BigMapInfoListValue;
			mModel.DoMoveCity(val.x, val.y);
		}
	}

	void OnClickMine()
	{
		AudioManager.PlayButtonSound();

		// The flag is set before the request so that its reply is the one handled.
		mCheck = true;
		mModel.DoGetMineAndWangcheng();
	}

	void OnClickCollect()
	{
		AudioManager.PlayButtonSound();
		GameObject prefab = AssetManager.LoadAtModule("BigMapMarkCreatePopup", "BigMap");
		// The bookmark popup is added as a child of this one and given the same cell data.
		GameObject go = NGUITools.AddChild(gameObject, prefab);
		BigMapMarkCreatePopup script = go.GetComponent<BigMapMarkCreatePopup>();
		script.Data = mData;
	}

	void OnClickChat()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		BigMapHelper.ShowChat(mName.text, val.x, val.y);
		OnClickClose();
	}
	
	void OnClickClose()
	{
		// Only deactivates the popup, so its observers stay registered until OnDestroy.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A linear search that returns the first entry whose stype equals type; it returns null when
	/// val or its list is null or nothing matches.
	/// </summary>
	BigMapMineInfoValue GetEventInfo(BigMapMineInfoAndWangChengValue val, int type)
	{
		if (val != null && val.wangChengInfo != null)
		{
			for (int i = 0; i < val.wangChengInfo.Length; ++i)
			{
				if (val.wangChengInfo[i].stype == type)
				{
					return val.wangChengInfo[i];
				}
			}
		}

		return null;
	}
}

/// <summary>
/// The event names the model raises; the popups above pass the same strings as literals, for
/// example "BuildMineSucceed" equals BUILD_MINE_SUCCEED.
/// </summary>
public class BigMapEventType
{
	public const string GET_MAP_INFO_SUCCEED = "GetInfoSucceed";						// 获取大地图信息成功
	public const string GET_MAIN_CITY_INFO_SUCCEED = "GetMainCityInfoSucceed";			// 获取主城信息成功

	public const string GET_QUEUE_INFO_SUCCEED = "GetQueueInfoSucceed";					// 获取队列信息成功
	public const string ADD_ATTACK_QUEUE_SUCCEED = "AddAttackQueueSucceed";				// 增加出征队列成功
	public const string ADD_RESOURCE_QUEUE_SUCCEED = "AddResourceQueueSucceed";			// 增加采集资源队列成功
	public const string ADD_SCOUT_QUEUE_SUCCEED = "AddScoutQueueSucceed";				// 增加侦查队列成功
	public const string GET_LINE_INFO_SUCCEED = "GetLineInfoSucceed";					// 获取线路信息成功
	public const string MOVE_CITY_SUCCEED = "MoveCitySucceed";							// 移动城池成功
	public const string SPEED_ROUTE_SUCCEED = "SpeedRouteSucceed";						// 加速路线成功
	public const string TURNAROUND_ROUTE_SUCCEED = "TurnaroundRouteSucceed";			// 战斗路线调头成功
	public const string RETURN_HOME_SUCCEED = "ReturnHomeSucceed";						// 战斗部队返回成功
	public const string GET_MILITARY_SUCCEED = "GetMilitarySucceed";					// 获取野外集结兵种成功
	public const string CANTONMENT_RETURN_SUCCEED = "CantonmentReturnSucceed";			// 驻扎部队返回成功
	public const string GET_GO_OUT_HERO_SUCCEED = "GetGoOutHeroSucceed";                // 获取出征武将成功

	public const string ASSEMBLY_SUCCEED = "AssemblySucceed";							// 集结成功
	public const string GET_ASSEMBLY_LIST_SUCCEED = "GetAssemblyListSucceed";			// 获取集结列表成功
	public const string GET_ASSEMBLY_ARMY_LIST_SUCCEED = "GetAssemblyArmyListSucceed";	// 获取集结列表部队列表成功
	public const string RECALL_ASSEMBLY_SUCCEED = "RecallAssemblySucceed";				// 撤回集结成功
	public const string DISSOVLE_ASSEMBLY_SUCCEED = "DissovleAssembleSucceed";			// 解散集结成功

	public const string GET_NOTICE_SUCCEED = "GetNoticeSucceed";						// 获取通知成功
	public const string UPDATE_NOTICE_SUCCEED = "UpdateNoticeSucceed";					// 更新通知成功

	public const string GET_TITLE_SUCCEED = "GetTitleSucceed";							// 获取头衔成功
	public const string SET_TITLE_SUCCEED = "SetTitleSucceed";							// 设置头衔成功

	public const string CHECK_NAME_SUCCEED = "CheckNameSucceed";						// 检查城池名字成功

	public const string BUILD_MINE_SUCCEED = "BuildMineSucceed";						// 建设资源成功

	public const string GET_MINE_AND_WANGCHENG_SUCCEED = "GetMineAndWangchengSucceed";	// 获取王城和资源成功
	public const string GET_MINE_MEMBER_SUCCEED = "GetMineMemberSucceed";				// 获取占领资源成员成功

	public const string GET_MONSTER_TIMES_SUCCEED = "GetMonsterTimesSucceed";			// 获取剩余挑战次数成功
	public const string GET_ADDITION_SUCCEED = "GetAdditionSucceed";					// 获取当前BOSS属性加成成功
	public const string GET_BUFF_SUCCEED = "GetBuffSucceed";							// 获取BUFF列表成功
	public const string BUY_BUFF_SUCCEED = "BuyBuffSucceed";							// 购买BUFF成功

	public const string GET_MAKR_SUCCEED = "GetMarkSucceed";							// 获取标记成功
	public const string OPERATION_MARK_SUCCEED = "OperationMarkSucceed";				// 操作标记成功

	public const string BUY_MONSTER_TIMES_SUCCEED = "BuyMonsterTimesSucceed";			// 购买挑战次数成功

	// Push
	public const string PUSH_DELETE_QUEUE = "PushDeleteQueue";			// 删除队列
	public const string PUSH_ADD_QUEUE = "PushAddQueue";				// 增加出征/增援队列
	public const string PUSH_NEW_MILITARY = "PushNewMilitary";			// 增加新的军团
	public const string PUSH_RANDOM_MOVE = "PushRandomMove";			// 随机迁城
	public const string PUSH_UPDATE_PALACE = "PushUpdatePalace";        // 更新体力值
	public const string PUSH_UPDATE_PALACE_QUEUE = "PushUpdatePalaceQueue";     // 更新挖宝队列
	public const string PUSH_UPDATE_ICON = "PushUpdateIcon";            // 更新右侧icon列表信息

	// Local
	public const string MOVE_TO_CELL = "MoveToCell";					// 移动到某个区块
	public const string REMOVE_CELL = "RemoveCell";						// 移除某个区块 王城、联盟领地、资源地、预览移事件
	public const string CLICK_CELL = "ClickCell";						// 点击区块
	public const string CLICK_CASTLE = "ClickCastle";                   // 查看其他玩家王城信息
	public const string CLICK_MONSTER = "ClickMonster";					// 点击怪物
	public const string CLICK_RESOURCE = "ClickResource";				// 点击资源
	public const string CLICK_PALACE = "ClickPalace";					// 点击皇宫
    public const string CLICK_BOSS = "ClickBOSS";						// 点击BOSS

    public const string GET_OTHERS_CITY_INFO_SUCCEED = "GetOthersCityInfoSucceed";		// 查看其他玩家王城信息成功
    public const string GET_BIG_MAP_WANG_CHENG_OPEN_SUCCEED = "GetBigMapWangChengOpenSucceed";		// 获取开放王城列表成功

}
