/*
 * Holds the client state of expedition maps and talks to the server through protocol group 4. Each
 * Request method pushes a message, and the callback registered for it in the constructor checks
 * the ActionResult, updates local state and notifies observers by event name. Opened maps are
 * cached in mapList; mapValue, nowMapID and nowNpcValue name the current map and NPC, and
 * Difficulty the chosen army level. A won fight either moves on through ChangeMap, which replays a
 * cached map or requests it, or advances the NPC states of the current map through ChangeNpc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ExpeditionModel : Model
{
	private SocketManager mSocketManager;
	private GlobalModel mGlobalModel;

	public readonly string[] strPrice = {"10","20","30","40","50","60","70","80","90"};

	public OpenMapListValue mapValue;
	public List<OpenMapListValue> mapList;
	/// <summary>
	/// Set by ChangeMap just before a server request. OpenMapCallback then caches the map and takes
	/// its buy count for that response only, not for cached replays.
	/// </summary>
	private bool isSocketData;

	public int nowMapID;
	public NpcListValue nowNpcValue;
	/// <summary>
	/// A 1-based army level, sent as type_army; the formation popup reads power_easy at
	/// Difficulty-1.
	/// </summary>
	public int Difficulty = 1;
	public int talkNum;
	public int talkIndex;
	public string[] talk;

	public bool isNpcTalk;
	public int buyTimes;
	public bool isNeedCheckGoNext;
	public bool isClicking;
	public bool isGetStarNum=true;
	private int starNum;
	private CollectionRewardValue collectionValue;
	private int hasID;
	private int isDiamond;

	public ExpeditionModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mGlobalModel = ModelManager.GetModel<GlobalModel>();

		nowMapID = GlobalModel.GetUser().map_id;
		nowNpcValue = new NpcListValue();
		//回调注册
		mapValue = new OpenMapListValue();
		mapList = new List<OpenMapListValue>();

		// Each protocol is registered with the type its data decodes to and the callback that
		// receives it.
		mSocketManager.RegisterProtocol(4,1,typeof(OpenMapListValue));
		mSocketManager.RegisterCallback(4,1,OpenMapCallback);
		mSocketManager.RegisterProtocol(4,3,typeof(ActionResult));
		mSocketManager.RegisterCallback(4,3,BuyFightTimesCallback);
		mSocketManager.RegisterProtocol(4,4,typeof(FightMapValue));
		mSocketManager.RegisterCallback(4,4,FightCityCallback);
		mSocketManager.RegisterProtocol(4,7,typeof(SweepFightMapValue));
		mSocketManager.RegisterCallback(4,7,SweepCallback);
		mSocketManager.RegisterProtocol(4,8,typeof(MapStarValue));
		mSocketManager.RegisterCallback(4,8,StarCallback);
		mSocketManager.RegisterProtocol(4,9,typeof(ResultCollectionRewardValue));
		mSocketManager.RegisterCallback(4,9,OpenCollectionCallback);
		mSocketManager.RegisterProtocol(4,10,typeof(ResultCollectionRewardValue));
		mSocketManager.RegisterCallback(4,10,GetCollectionAwardCallback);
		mSocketManager.RegisterProtocol(4,11,typeof(ResultVideoValue));
		mSocketManager.RegisterCallback(4,11,GetReportCallback);

	}

	#region OpenMap
	public void RequestOpenMap(int id)
	{
		ASObject param = new ASObject();
		param["map_id"] = id;
		
		mSocketManager.PushMessage (4,1,param);
	}
	
	private void OpenMapCallback(ASObject response,ASObject request)
	{	
		// This local shadows the field; it is copied to this.mapValue only in the branches below.
		OpenMapListValue mapValue = response["data"] as OpenMapListValue;
		if(isSocketData)
		{
			mapList.Add(mapValue);
			buyTimes = mapValue.buy_proc;
			isSocketData = false;
		}
		if(ActionResult.Check(mapValue.actionResult,false,true))
		{
			// A fixed map id whose first NPC is shown and not yet beaten opens the map and asks
			// for the talk.
			if(mapValue.listVO.map_id == 24000001 && mapValue.listVO.npc_info[0].is_beat == 0 && mapValue.listVO.npc_info[0].show == 1)
			{
				nowMapID = mapValue.listVO.map_id;
				this.mapValue = mapValue;
				NotifyAnObserver("openMap",mapValue);
				changeBuildArrow(mapValue);
				NotifyAnObserver("showTalk",null);
			}
			else if(mapValue.listVO.map_id == nowMapID)
			{
				// For the same map as the current one, openMap is sent only when isNeedCheckGoNext
				// or isClicking is set, and twice when both are.
				nowMapID = mapValue.listVO.map_id;
				this.mapValue = mapValue;
				if(isNeedCheckGoNext)
				{
					NotifyAnObserver("openMap",mapValue);
				}
				if(isClicking)
				{
					NotifyAnObserver("openMap",mapValue);
				}
				changeBuildArrow(mapValue);
			}
			else if(mapValue.listVO.map_id > GlobalModel.GetUser().map_id)
			{
				// A map past the user's recorded map_id advances the user through GlobalModel and
				// plays the talk; arrows are not updated here.
				nowMapID = mapValue.listVO.map_id;
				this.mapValue = mapValue;
				mGlobalModel.ChangeMapID(mapValue.listVO.map_id);
				NotifyAnObserver("openMap",mapValue);
				NotifyAnObserver("showTalk",null);
			}
			else
			{
				// Any other map, such as an earlier one, just opens and updates its arrows.
				nowMapID = mapValue.listVO.map_id;
				this.mapValue = mapValue;
				NotifyAnObserver("openMap",mapValue);
				changeBuildArrow(mapValue);
			}
		}
	}

	/// <summary>
	/// Sends changeBuildArrow for each NPC that is shown, unbeaten and not mission_type 3, and
	/// counts the rest in b. When every NPC was skipped, as with 4 of 4 or an empty list,
	/// setArrowFalse is sent instead.
	/// </summary>
	private void changeBuildArrow(OpenMapListValue val)
	{
		int b = 0;
		for(int i=0;i<val.listVO.npc_info.Length;i++)
		{
			XmlExpeditionMapPos npc = XmlModel.Get<XmlExpeditionMapPos>(val.listVO.npc_info[i].npc_id);
			if(val.listVO.npc_info[i].show == 1 && val.listVO.npc_info[i].is_beat == 0 && npc.mission_type != 3)
			{
				NotifyAnObserver("changeBuildArrow",val.listVO.npc_info[i]);
			}
			else
			{
				b++;
			}
		}
		if(b == val.listVO.npc_info.Length)
		{
			NotifyAnObserver("setArrowFalse",null);
		}
	}

	#endregion

	#region BuyTimes
	public void RequestBuyTimes()
	{
		ASObject param = new ASObject();
		param["map_id"] = nowMapID;
		param["npc_id"] = nowNpcValue.npc_id;
		
		mSocketManager.PushMessage (4,3,param);
	}
	
	private void BuyFightTimesCallback(ASObject response,ASObject request)
	{
		ActionResult data = response["data"] as ActionResult;
		if(ActionResult.Check(data,false,true))
		{
			// Counts the purchase locally; buyTimes is otherwise set only from a fresh server map
			// in OpenMapCallback.
			buyTimes += 1;
			NotifyAnObserver("buyTimesSuccess",null);
		}
	}
	#endregion

	#region FightCity
	public void RequestFightCity()
	{
		ASObject param = new ASObject();
		param["map_id"] = nowMapID;
		param["npc_id"] = nowNpcValue.npc_id;
		param["type_army"] = Difficulty;
		// win is always sent as 1.
		param["win"] = 1;
		mSocketManager.PushMessage (4,4,param);
	}

	private void FightCityCallback(ASObject response,ASObject request)
	{
		FightMapValue data = response["data"] as FightMapValue;
		if(ActionResult.Check(data.actionResult,false,true))
		{
			XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(nowNpcValue.npc_id);
			// Beating the last NPC moves on to map nowMapID + 1; otherwise the current map's NPC
			// states advance.
			if(xml.isLast == 1)
			{
				ChangeMap(nowMapID +1);
			}
			else
			{
				ChangeNpc();
			}
		}
	}
	#endregion

	#region Sweep
	public void RequestSweep(int map_id,int npc_id,int type_army,int num)
	{
		ASObject param = new ASObject();
		param["map_id"] = map_id;
		param["npc_id"] = npc_id;
		param["type_army"] = type_army;
		param["num"] = num;
		
		mSocketManager.PushMessage (4,7,param);
	}
	
	private void SweepCallback(ASObject response,ASObject request)
	{
		SweepFightMapValue data = response["data"] as SweepFightMapValue;
		if(ActionResult.Check(data.actionResult,false,true))
		{
			NotifyAnObserver("sweepMap" ,data);
			// Hero data is taken from the last sweep result.
			int b = data.resultVO.Length;
			ModelManager.GetModel<BattleModel>().UpdateHeroData(data.resultVO[b-1].hero_list);
		}else
		{
			NotifyAnObserver("SweepFailed" ,null);	
		}
	}
	#endregion

	#region CityStar
	public void RequestStar(int star)
	{
		// Kept for ChangeBox, which runs when the reply arrives.
		starNum = star;
		ASObject param = new ASObject();
		
		param["cstar"] = star;
		param["map_id"] = nowMapID;
		
		mSocketManager.PushMessage (4,8,param);
	}
	private void StarCallback(ASObject response,ASObject request)
	{
		MapStarValue data = response["data"] as MapStarValue;
		if(ActionResult.Check(data.actionResult,false,true))
		{
			NotifyAnObserver("getStarAward",data.awardList);
			TavernHolyWaterController.UpdataCrystalNum(data.awardList);
			ChangeBox();
		}
	}
	#endregion

	#region Collection
	public void RequestOpenCollection()
	{
		mSocketManager.PushMessage (4,9,null);
	}
	private void OpenCollectionCallback(ASObject response,ASObject request)
	{
		ResultCollectionRewardValue data = response["data"] as ResultCollectionRewardValue;
		if(ActionResult.Check(data.actionResult,false,true))
		{
			collectionValue = data.value;
			// isGetStarNum starts true, so the first successful reply refreshes the collection
			// view and later replies open it.
			if(isGetStarNum)
			{
				isGetStarNum = false;
				NotifyAnObserver("refreshCollection",data.value);
			}
			else
			{
				NotifyAnObserver("openCollection",data.value);
			}
		}
	}

	public void RequestGetCollectionAward(int id,int Diamond)
	{
		// hasID and isDiamond are read back in the callback to pick the reward text.
		hasID = id;
		isDiamond = Diamond;
		ASObject param = new ASObject();
		
		param["starid"] = id;
		param["is_gold"] = Diamond;
		
		mSocketManager.PushMessage (4,10,param);
	}
	private void GetCollectionAwardCallback(ASObject response,ASObject request)
	{
		ResultCollectionRewardValue data = response["data"] as ResultCollectionRewardValue;
		if(ActionResult.Check(data.actionResult,false,true))
		{
			XmlCollectStar star = XmlModel.Get<XmlCollectStar>(hasID);
			string item = string.Empty;
			// is_gold 0 shows rewards_1, and any other value shows rewards_2.
			if(isDiamond == 0)
			{
				item = star.rewards_1;
			}
			else
			{
				item = star.rewards_2;
			}
			RewardPopup.Show(item);
			collectionValue = data.value;
			NotifyAnObserver("openCollection",data.value);
			NotifyAnObserver("refreshCollection",data.value);

		}
	}
	#endregion

	#region Report
	public void RequestGetReport()
	{
		ASObject param = new ASObject();
		
		param["map_id"] = nowMapID;
		param["npc_id"] = nowNpcValue.npc_id;
		param["type_army"] = Difficulty;
		
		mSocketManager.PushMessage (4,11,param);
	}
	private void GetReportCallback(ASObject response,ASObject request)
	{
		ResultVideoValue data = response["data"] as ResultVideoValue;
		if(ActionResult.Check(data.actionResult,false,true))
		{
			NotifyAnObserver("openReport",data.listVO);
		}
	}
	#endregion

	#region Statistics
	private void ChangeBox()
	{
		// The XmlChapterStarRewards key is nowMapID minus a fixed base. When the requested star
		// count equals a threshold, the matching box flag of the cached map becomes 2 and
		// refreshBox is sent. With thresholds 10, 20 and 30, starNum 20 sets change[1]; if two
		// thresholds are equal, only the first is marked.
		XmlChapterStarRewards box = XmlModel.Get<XmlChapterStarRewards>(nowMapID - 24000000);
		if(starNum == box.first_need_star || starNum == box.second_need_star || starNum == box.third_need_star)
		{
			for(int i=0;i<mapList.Count;i++)
			{
				if(mapList[i].listVO.map_id == nowMapID)
				{
					if(starNum == box.first_need_star)
					{
						mapList[i].listVO.change[0] = 2;
					}
					else if(starNum == box.second_need_star)
					{
						mapList[i].listVO.change[1] = 2;
					}
					else if(starNum == box.third_need_star)
					{
						mapList[i].listVO.change[2] = 2;
					}
					NotifyAnObserver("refreshBox",mapList[i].listVO);
				}
			}
		}
	}

	public void ChangeMap(int mapID)
	{
		// a counts the cached maps that do not match. If it reaches mapList.Count, including for
		// an empty list, the map is requested with isSocketData set. Otherwise the cached entry is
		// replayed through OpenMapCallback with a null request.
		int a = 0;
		for(int i=0;i<mapList.Count;i++)
		{
			if(mapList[i].listVO.map_id == mapID)
			{
				ASObject response = new ASObject();
				response["data"] = mapList[i];
				OpenMapCallback(response,null);
			}
			else
			{
				a ++;
			}
		}
		if(a >= mapList.Count)
		{
			isSocketData = true;
			RequestOpenMap(mapID);
		}
	}

	public void ChangeNpc()
	{
		// All changes go through FindNpc, which edits the NPC objects inside mapValue. The cached
		// mapList entry for nowMapID is then set to mapValue, so later ChangeMap replays see the
		// changes.
		XmlExpeditionMapPos npcxml = XmlModel.Get<XmlExpeditionMapPos>(nowNpcValue.npc_id);

		// mission_type 3 NPCs are marked beaten at the current difficulty; the method returns
		// after syncing the cache and arrows.
		if(npcxml.mission_type == 3)
		{
			FindNpc(nowNpcValue.npc_id).is_beat = 1;
			FindNpc(nowNpcValue.npc_id).degree = Difficulty;
			FindNpc(nowNpcValue.npc_id).fight = FindNpc(nowNpcValue.npc_id).fight + 1;
			NotifyAnObserver("changeBuildStar",FindNpc(nowNpcValue.npc_id));
			for(int i=0;i<mapList.Count;i++)
			{
				if(mapList[i].listVO.map_id == nowMapID)
				{
					mapList[i] = mapValue;
				}
			}
			changeBuildArrow(mapValue);
			return;
		}
		else if(npcxml.open_mission_client != "0")
		{ 
			// open_mission_client is split on '|': part 0 is a difficulty, part 1 an NPC revealed
			// only when Difficulty equals it, and an optional part 2 an NPC revealed on any win.
			// With "2|105|106" and Difficulty 2, both 105 and 106 get show = 1. showNewBuild is
			// sent only for one that was hidden and unbeaten.
			FindNpc(nowNpcValue.npc_id).is_beat = 1;
			FindNpc(nowNpcValue.npc_id).fight = FindNpc(nowNpcValue.npc_id).fight + 1;
			// degree only rises, and changeBuildStar is sent only when it does.
			if(Difficulty > nowNpcValue.degree)
			{
				FindNpc(nowNpcValue.npc_id).degree = Difficulty;
				NotifyAnObserver("changeBuildStar",FindNpc(nowNpcValue.npc_id));
			}
			string[] arrMission = npcxml.open_mission_client.Split('|');
			if(arrMission.Length == 3)
			{
				if(FindNpc(int.Parse(arrMission[2])).is_beat == 0 && FindNpc(int.Parse(arrMission[2])).show == 0)
				{
					NotifyAnObserver("showNewBuild",FindNpc(int.Parse(arrMission[2])));	
				}
				FindNpc(int.Parse(arrMission[2])).show = 1;
				NotifyAnObserver("changeBuildFightNum",FindNpc(int.Parse(arrMission[2])));
			}
			if(Difficulty == int.Parse(arrMission[0]))
			{
				if(FindNpc(int.Parse(arrMission[1])).is_beat == 0 && FindNpc(int.Parse(arrMission[1])).show == 0)
				{
					NotifyAnObserver("showNewBuild",FindNpc(int.Parse(arrMission[1])));	
				}
				FindNpc(int.Parse(arrMission[1])).show = 1;
				NotifyAnObserver("changeBuildFightNum",FindNpc(int.Parse(arrMission[1])));
			}
		}
		else
		{
			// On a first win, the next NPC, by id npc_id + 1, is revealed unless this one is the
			// last.
			if(nowNpcValue.is_beat == 0)
			{
				FindNpc(nowNpcValue.npc_id).is_beat = 1;
				FindNpc(nowNpcValue.npc_id).degree = Difficulty;
				FindNpc(nowNpcValue.npc_id).fight = FindNpc(nowNpcValue.npc_id).fight + 1;
				NotifyAnObserver("changeBuildStar",FindNpc(nowNpcValue.npc_id));
				if(npcxml.isLast != 1)
				{
					FindNpc(nowNpcValue.npc_id + 1).show = 1;
					NotifyAnObserver("changeBuildFightNum",FindNpc(nowNpcValue.npc_id + 1));
					NotifyAnObserver("showNewBuild",FindNpc(nowNpcValue.npc_id + 1));
				}
			}
			else if(Difficulty > nowNpcValue.degree)
			{
				// A replay at a higher difficulty raises degree; a replay at the same or a lower
				// one only counts the fight.
				FindNpc(nowNpcValue.npc_id).degree = Difficulty;
				FindNpc(nowNpcValue.npc_id).fight = FindNpc(nowNpcValue.npc_id).fight + 1;
				NotifyAnObserver("changeBuildStar",FindNpc(nowNpcValue.npc_id));
			}
			else
			{
				NpcListValue npcValue = FindNpc (nowNpcValue.npc_id);
				npcValue.fight = npcValue.fight + 1;
			}
		}
		// Keeps the cached copy of the current map in step with mapValue.
		for(int i=0;i<mapList.Count;i++)
		{
			if(mapList[i].listVO.map_id == nowMapID)
			{
				this.mapList[i] = mapValue;
			}
		}
		changeBuildArrow(mapValue);
	}

	public void ChangeStar()
	{
		// Only wins at or above the NPC's recorded degree add a star. A box flag goes from 0 to 1
		// once cur_star reaches its threshold: cur_star 9 to 10 with first_need_star 10 sets
		// change[0] to 1. ChangeBox later sets claimed flags to 2.
		if(Difficulty >= nowNpcValue.degree)
		{
			for(int i=0;i<mapList.Count;i++)
			{
				if(mapList[i].listVO.map_id == nowMapID)
				{
					mapList[i].listVO.cur_star ++;
					XmlChapterStarRewards box = XmlModel.Get<XmlChapterStarRewards>(nowMapID - 24000000);
					if(mapList[i].listVO.cur_star >= box.first_need_star && mapList[i].listVO.change[0] == 0)
					{
						mapList[i].listVO.change[0] = 1;
					}
					if(mapList[i].listVO.cur_star >= box.second_need_star && mapList[i].listVO.change[1] == 0)
					{
						mapList[i].listVO.change[1] = 1;
					}
					if(mapList[i].listVO.cur_star >= box.third_need_star && mapList[i].listVO.change[2] == 0)
					{
						mapList[i].listVO.change[2] = 1;
					}
				}
			}
			// collectionValue is set by a collection callback and must exist before this runs.
			collectionValue.num += 1;
		}
	}

	public void RefreshStar()
	{
		// Sends the current map's box state and the collection value, once per matching cache
		// entry.
		for(int i=0;i<mapList.Count;i++)
		{
			if(mapList[i].listVO.map_id == nowMapID)
			{
				NotifyAnObserver("refreshBox",mapList[i].listVO);
				NotifyAnObserver("refreshCollection",collectionValue);
			}
		}
	}
	#endregion

	private NpcListValue FindNpc(int id)
	{
		// A linear search of the current map's NPCs by id; it returns null when none match.
		for(int i=0;i<mapValue.listVO.npc_info.Length;i++)
		{
			if(mapValue.listVO.npc_info[i].npc_id == id)
			{
				return mapValue.listVO.npc_info[i];
			}
		}
		return null;
	}

	public bool CheckArmy()
	{
		return true;
	}
}
