/*
 * Holds the client-side state and server calls for the city wall: defending teams, friend
 * defenders, the repair countdown and the refuge camp. The constructor registers a response type
 * and a callback for each protocol pair on the socket manager. Each Resquet method pushes an
 * ASObject, and the matching callback receives the response together with that request, stores the
 * results in public fields and notifies observers by a string key. mWallDataInfoVO, filled by the
 * wall-info reply, feeds the team and hero queries, and mHeroes caches the hero list that
 * GetAllHeroes builds and ScreeningHeroes filters. Two one-second UpdateManager timers drive the
 * repair and refuge countdowns.
 */
using System;
using System.Collections.Generic;

public class WallModel : Model
{
	private SocketManager mSocketManager;
	
	/// <summary>
	/// Four entries with ids 1–4. They stay null until InitSoliderData runs.
	/// </summary>
	public WallSoliderData[] mSoliderDatas;
	public BigMapModel mBigMapModel;
	public TrainingModel mTrainingModel;

	public WallDataInfoVO mWallDataInfoVO;

	private ListCollection mHeroes;

	public int mRepairTimeUpper;
	public int mRepairTime;

	public float mRepairNum;

	public float durability;

	public float mWallSoliderPer = 100.0f;

	public int mCurrentGroupId = 1;

	/// <summary>
	/// One instance is kept for the model's lifetime and is cleared and refilled on each list
	/// reply, so a view bound to it keeps a valid reference.
	/// </summary>
	public ListCollection mWallFriendDefendInfo;

	/// <summary>
	/// The last friend-team reply is stored here before its result is checked, so it is set even
	/// when the request failed.
	/// </summary>
	public PresultWallFriendTeamVO WallFriendDefendData;

	//流亡兵营
	public StoreSoldierListVO[] mRefugeListVO;
	/// <summary>
	/// Remaining refuge countdown, reduced by one on each one-second tick and clamped at zero.
	/// </summary>
	public int mRefugeTime;
	public int mRefugeTimetype;

	public WallModel():base()
	{
		mSocketManager = SocketManager.GetInstance();
		
		mSocketManager.RegisterProtocol(34, 1, typeof(PresultWallListVO));
		mSocketManager.RegisterCallback(34, 1, GetWallInfoCallBack);
		
		mSocketManager.RegisterProtocol(34, 2, typeof(ActionResult));
		mSocketManager.RegisterCallback(34, 2, SetDefendWallSoldierCallBack);
		
		mSocketManager.RegisterProtocol(34, 3, typeof(ActionResult));
		mSocketManager.RegisterCallback(34, 3, SpeedWallRepairCallBack);

		mSocketManager.RegisterProtocol(34, 4, typeof(ActionResult));
		mSocketManager.RegisterCallback(34, 4, StartProtectCallBack);

		mSocketManager.RegisterProtocol(34, 5, typeof(PresultWallFriendTeamVO));
		mSocketManager.RegisterCallback(34, 5, GetFriendDefendInfoCallBack);

		mSocketManager.RegisterProtocol(34, 6, typeof(ActionResult));
		mSocketManager.RegisterCallback(34, 6, SetFriendDefendCallBack);

		mSocketManager.RegisterProtocol(8, 15, typeof(PresultStoreSoldierListVO));
		mSocketManager.RegisterCallback(8, 15, RefugeSoliderInfoCallBack);

		mSocketManager.RegisterProtocol(8, 16, typeof(PresultStoreSoldierListVO));
		mSocketManager.RegisterCallback(8, 16, RefugeSoliderCallBack);

		mSocketManager.RegisterProtocol(60, 30, typeof(ActionResult));
		mSocketManager.RegisterCallback(60, 30, ReturnDefendArmyCallBack);

		mTrainingModel = ModelManager.GetModel<TrainingModel>();
		
		mBigMapModel = ModelManager.GetModel<BigMapModel>();
		
		mSoliderDatas = new WallSoliderData[ 4 ];
		
		mWallFriendDefendInfo = new ListCollection();
	}
	
	public void InitSoliderData()
	{
		for( int i = 0; i < 4; i++)
		{
			mSoliderDatas[i] = new WallSoliderData();
			
			mSoliderDatas[i].id = i + 1;
			// The localized name key ends in the type number 1–4.
			mSoliderDatas[i].name = XmlModel.GetLanguage("city_queue_soldier_type_" +  (i+1));
			mSoliderDatas[i].useNum = 0;
		}
	}
	
	private void GetWallInfoCallBack( ASObject response, ASObject request)
	{
		PresultWallListVO resultVo = response["data"] as PresultWallListVO;
		
		if( ActionResult.Check( resultVo.actionResult))
		{
			mWallDataInfoVO = resultVo.listvo;

			durability = resultVo.listvo.durability;

			// A request type of 0, which is ResquetGetWallInfo's default, also restarts the repair
			// countdown from the new durability.
			if((int)request["type"] == 0)
			{
				WallRepair();
			}

			NotifyAnObserver("Get_Wall_Defend_List_Succ",mWallDataInfoVO);
		}
	}

	public void ResquetGetWallInfo( int type = 0)
	{
		ASObject request = new ASObject();
		request["type"] = type;

		mSocketManager.PushMessage(34, 1, request);
	}

	public void ResquetSetDefendWallSoldier(int teamid, string hero, string soldier)
	{
		// This one-shot observer shows the success message once the training model raises
		// "ArenaView". Every failure path in the callback removes it again.
		mTrainingModel.AddOnceObserver("ArenaView", OnGetSoldierSucced);

		ASObject data = new ASObject();
		data["teamid"] = teamid.ToString();
		data["herovo"] = hero;
		data["soldier"] = soldier;

		mSocketManager.PushMessage(34, 2, data);
	}

	private void SetDefendWallSoldierCallBack( ASObject response, ASObject request)
	{
		if(ActionResult.Check(response))
		{
			if(mWallDataInfoVO == null)
			{
				mTrainingModel.RemoveOnceObserver("ArenaView");
				LabelAlert.Show(XmlModel.GetLanguage("wall_defenderror"),null,  1.5F, 888);
				ResquetGetWallInfo( 0);

				return;
			}

			// The saved request strings are parsed back instead of reading the response. Heroes
			// use the form "id|id" and soldiers use "sid:num|sid:num". For example,
			// "101:50|102:20" gives two WallSoldierVO entries, (101, 50) and (102, 20). An empty
			// string gives a null array.
			int teamId = int.Parse((string)request["teamid"]);

			int[] heros = null;
			string herovo = (string)request["herovo"];

			if(!herovo.Equals(string.Empty))
			{
				string[] tempHeros = herovo.Split(new char[]{'|'});	

				heros = new int[tempHeros.Length];

				for(int i = 0; i < tempHeros.Length; i++)
				{
					heros[i] = int.Parse(tempHeros[i]);
				}
			}

			string soliderts = (string)request["soldier"];

			WallSoldierVO[] tempSoliderVo = null;

			if(!soliderts.Equals(string.Empty))
			{
				string[] soldiers = soliderts.Split(new char[]{'|'});


				tempSoliderVo = new WallSoldierVO[soldiers.Length];
				
				for(int i = 0; i < soldiers.Length; i++)
				{
					string[] soldiersitem = soldiers[i].Split(new char[]{':'});

					WallSoldierVO soldierVo = new WallSoldierVO();
					
					soldierVo.sid = int.Parse(soldiersitem[0]);
					soldierVo.num = int.Parse(soldiersitem[1]);
					
					tempSoliderVo[i] = soldierVo;
				}
			}

			// Matching teams get the new heroes and soldiers locally, so the cached wall data
			// matches the server without fetching it again.
			for(int i = 0; i < mWallDataInfoVO.team.Length; i++)
			{
				if(mWallDataInfoVO.team[i] != null && mWallDataInfoVO.team[i].teamid == teamId)
				{
					mWallDataInfoVO.team[i].herovo = heros;
					mWallDataInfoVO.team[i].soldier = tempSoliderVo;
				}
			}

			mBigMapModel.DoGetGoOutHero();

			// Opening the city arena view is what leads the training model to raise "ArenaView",
			// which in turn fires OnGetSoldierSucced.
			mTrainingModel.OpenArenaView( EArenaType.City);
		}
		else
		{
			mTrainingModel.RemoveOnceObserver("ArenaView");
		}
	}

	private void OnGetSoldierSucced(object data = null)
	{
		mTrainingModel.RemoveOnceObserver("ArenaView");
	
		LabelAlert.Show(XmlModel.GetLanguage("wall_defendsucc"), null,  1.5F, 888);


		NotifyAnObserver("Set_Wall_Defend_Soldier_Succ", null);
	}

	public void ResquetSpeedWallRepair(int itemId, int num = 0, int type = 0)
	{
		ASObject data = new ASObject();
		data["item_id"] = itemId;
		data["num"] = num;
		data["type"] = type;

		mSocketManager.PushMessage(34, 3, data);
	}

	private void SpeedWallRepairCallBack( ASObject response, ASObject request)
	{   
		if(ActionResult.Check(response))
		{
			NotifyAnObserver("Wall_Speed_Repari_Succ", request);

			LabelAlert.Show(XmlModel.GetLanguage("wall_repairsucc"), null,  1.5F, 888);
		}
		else
		{
			LabelAlert.Show(XmlModel.GetLanguage("wall_speedfail"), null,  1.5F, 888);
		}
	}

	public void ResquetStartProtect(int itemId)
	{
		ASObject data = new ASObject();
		data["item_id"] = itemId;

		mSocketManager.PushMessage(34, 4, data);
	}

	private void StartProtectCallBack(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response))
		{
			LabelAlert.Show(XmlModel.GetLanguage("wall_startprotectsucc"), null,  1.5F, 888);

			NotifyAnObserver("Wall_Start_Protect_Succ", null);
		}
	}

	public void ResquetGetWallFriendDefendInfo()
	{
		mSocketManager.PushMessage(34, 5, null);
	}

	private void GetFriendDefendInfoCallBack(ASObject response, ASObject request)
	{
		PresultWallFriendTeamVO data = response["data"] as PresultWallFriendTeamVO;
		WallFriendDefendData = data;
		
		if(ActionResult.Check(data.actionResult))
		{
			// The list is cleared only on success. A failed reply leaves the old entries and sends
			// no notification.
			mWallFriendDefendInfo.Clear();
			
			if(data.listvo != null)
			{
				for(int i = 0; i < data.listvo.Length; i++)
				{
					mWallFriendDefendInfo.Add(data.listvo[i]);
				}
			}
			
			NotifyAnObserver("Get_Wall_Friend_Defend_List_Succ", null);
		}
	}

	public void ResquetSetFriendDefend(ASObject defendData)
	{
		mSocketManager.PushMessage(34, 6, defendData);
	}

	private void SetFriendDefendCallBack(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response))
		{
			NotifyAnObserver("Set_Wall_Friend_Defend_Succ", request);
		}
		else
		{
			LabelAlert.Show(XmlModel.GetLanguage("wall_frienddefenderror"), null,  1.5F, 888);
		}
	}

	public void ResquetGetRefugeInfo()
	{
		mSocketManager.PushMessage(8, 15, null);
	}

	private void RefugeSoliderInfoCallBack(ASObject response, ASObject request)
	{
		PresultStoreSoldierListVO data = response["data"] as PresultStoreSoldierListVO;
		
		if(ActionResult.Check(data.actionResult))
		{
			mRefugeListVO = data.listvo;
			mRefugeTime = data.ctime;
			mRefugeTimetype = data.ctype;

			NotifyAnObserver("UPDATE_WALL_SOLDIER_FLAG", data);

			// The refuge fields and the flag notification are always updated. The timer restart
			// and the info notification happen only when no module is current or the current
			// module is "Wall".
			if(ModuleManager.Current != null && ModuleManager.Current.name != "Wall")
			{
				return;
			}

			if(mRefugeTime > 0)
			{
				// The old handler is stopped before the new one starts, so only one countdown tick
				// is ever registered.
				StopRefugeUpdateTime();
				StartRefugeUpdateTime();
			}

			NotifyAnObserver("Wall_Refuge_Solider_Info_Succ", request);
		}
		else
		{
			LabelAlert.Show(XmlModel.GetLanguage("wall_frienddefenderror"), null,  1.5F, 888);
		}
	}
	
	public void ResquetSetRefuge(string solider, int type, int ctype)
	{
		ASObject data = new ASObject();
		data["soldier"] = solider;
		data["type"] = type.ToString();
		data["ctype"] = ctype.ToString();

		mSocketManager.PushMessage(8, 16, data);
	}

	private void RefugeSoliderCallBack(ASObject response, ASObject request)
	{
		PresultStoreSoldierListVO data = response["data"] as PresultStoreSoldierListVO;
		
		if(ActionResult.Check(data.actionResult))
		{
			mRefugeListVO = data.listvo;
			mRefugeTime = data.ctime;
			mRefugeTimetype = data.ctype;
			
			NotifyAnObserver("UPDATE_WALL_SOLDIER_FLAG", data);

			if(ModuleManager.Current != null && ModuleManager.Current.name != "Wall")
			{
				return;
			}

			if(mRefugeTime > 0)
			{
				StopRefugeUpdateTime();
				StartRefugeUpdateTime();
			}

			NotifyAnObserver("Set_Refuge_Solider_Succ", request);

			// type is read as a string because ResquetSetRefuge stores it with ToString; 1 picks
			// the send message and any other value picks the recall message.
			if(int.Parse(request["type"] as string) == 1)
			{
				TextAlert.Show(XmlModel.GetLanguage("wall_refugesuccess"), UnityEngine.Color.green, 45);
			}
			else
			{
				TextAlert.Show(XmlModel.GetLanguage("wall_refugecallbacksuccess"), UnityEngine.Color.green, 45);
			}
		}
		else
		{
			LabelAlert.Show(XmlModel.GetLanguage("wall_frienddefenderror"), null,  1.5F, 888);
		}
	}
	
	/// <summary>
	/// Refreshes the hero cache, drops heroes that belong to other teams, then marks the heroes of
	/// groupId as selected and returns them. For example, with team heroes [7] and cached heroes
	/// [3, 7, 9], hero 3 is unselected, hero 7 is selected and added, and the inner loop breaks, so
	/// hero 9 keeps whatever flag it had before.
	/// </summary>
	public List<BigMapHeroValue> GetDefendData(int groupId)
	{
		GetAllHeroes();
		
		mHeroes = ScreeningHeroes(groupId);

		List<BigMapHeroValue> defendHeros = new List<BigMapHeroValue>();
		
		for(int i = 0; i < mWallDataInfoVO.team.Length; i++)
		{
			if(mWallDataInfoVO.team[i] != null)
			{
				if(mWallDataInfoVO.team[i].herovo == null)
				{
					continue;
				}

				if(mWallDataInfoVO.team[i].teamid != groupId)
				{
					continue;
				}
				
				for(int j = 0; j < mWallDataInfoVO.team[i].herovo.Length; j++)
				{
					for(int h = 0; h < mHeroes.Count; h++)
					{
						BigMapHeroValue bigMapHero = mHeroes[h] as BigMapHeroValue;
						
						if(mWallDataInfoVO.team[i].herovo[j] == bigMapHero.hero.hero_id)
						{
							bigMapHero.isSelected = true;
							
							mHeroes.UpdateItem(bigMapHero);

							defendHeros.Add(bigMapHero);

							break;
						}
						else if(!defendHeros.Contains(bigMapHero))
						{
							bigMapHero.isSelected = false;
							
							mHeroes.UpdateItem(bigMapHero);
						}
					}
				}
			}
		}

		return defendHeros;
	}
	
	public int GetAllDefendSoilderNum()
	{
		int num = 0;
		
		if(mWallDataInfoVO != null)
		{
			foreach(var item in mWallDataInfoVO.team)
			{
				if(item != null)
				{
					if(item.soldier != null)
					{
						foreach(var child in item.soldier)
						{
							if(child != null)
							{
								num += child.num;
							}
						}
					}
				}
			}
		}
		
		
		return num;
	}
	
	public int GetDefendSoilderNumByGroup(int groupId)
	{
		int num = 0;
		
		// Returns -1 when there is no wall data or groupId is not positive, which differs from the
		// 0 returned for a team with no soldiers.
		if(mWallDataInfoVO != null && groupId > 0)
		{
			foreach(var item in mWallDataInfoVO.team)
			{
				if(item != null)
				{
					if(item.soldier != null && item.teamid == groupId)
					{
						foreach(var child in item.soldier)
						{
							if(child != null)
							{
								num += child.num;
							}
						}
					}
				}
			}
		}
		else
		{
			num = -1;
		}
		
		return num;
	}
	
	public ListCollection GetAllHeroes()
	{
		// An empty or null cache is rebuilt from the in-city heroes (status 1). Otherwise, only
		// in-city heroes that are missing from the cache are appended, and existing entries are
		// never removed here.
		if(mHeroes == null || mHeroes.Count == 0)
		{
			mHeroes = new ListCollection();
			
			List<HeroValue> heros = GlobalModel.GetInstance().Heros;
			
			for(int i = 0; i < heros.Count; i++)
			{
				//正常在城英雄
				if (heros[i].status == 1)
				{
					BigMapHeroValue item = new BigMapHeroValue();
					item.hero = heros[i];
					
					item.hero.gout = mBigMapModel.GetHeroStatus(item.hero.hero_id);
					
					mHeroes.Add(item);
				}
			}
			
			mHeroes.Sort(BigMapHelper.HeroValueComparer.Instance);
		}
		else
		{
			List<HeroValue> heros = GlobalModel.GetInstance().Heros;
			
			for(int i = 0; i < heros.Count; i++)
			{
				//正常在城英雄
				if (heros[i].status == 1)
				{
					int index = 0;
					
					foreach(var item in mHeroes)
					{
						if(heros[i].hero_id == (item as BigMapHeroValue).hero.hero_id)
						{
							break;
						}

						index++;
						
						// A hero is added only after it has been compared with every cached entry.
						// For example, with cache [3, 7] and hero 9, index reaches 2, which equals
						// Count, so 9 is appended.
						if(index == mHeroes.Count)
						{
							BigMapHeroValue addItem = new BigMapHeroValue();
							addItem.hero = heros[i];
							
							addItem.hero.gout = mBigMapModel.GetHeroStatus(addItem.hero.hero_id);
							
							mHeroes.Add(addItem);
							
							break;
						}
					}
				}
			}
			
			mHeroes.Sort(BigMapHelper.HeroValueComparer.Instance);
		}

		return mHeroes;
	}
	
	/// <summary>
	/// Returns true only when the hero is out on the map and is not assigned to any wall team;
	/// every other combination returns false.
	/// </summary>
	public bool IsDefendHero(int heroId)
	{
		bool isDefect = HasWallHero(heroId);
		bool isGoOut = mBigMapModel.IsGoOutHero(heroId);
		
		if(isDefect)
		{
			if(isGoOut)
			{
				return false;
			}
		}
		
		if(!isDefect)
		{
			if(isGoOut)
			{
				return true;
			}
		}
		
		if(isDefect && !isGoOut)
		{
			return false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Removes from the shared cache each hero assigned to a team other than groupId. Removed
	/// heroes come back the next time GetAllHeroes fills in missing in-city heroes.
	/// </summary>
	public ListCollection ScreeningHeroes(int groupId)
	{
		if(mHeroes != null)
		{
			if(mWallDataInfoVO.team.Length > 0)
			{
				foreach(var item in mWallDataInfoVO.team)
				{
					if(groupId != item.teamid)
					{
						if(item.herovo != null && item.herovo.Length > 0)
						{
							foreach(var herochild in item.herovo)
							{
								foreach(BigMapHeroValue child in mHeroes)
								{
									if(child.hero.hero_id == herochild)
									{
										mHeroes.Remove(child);
										
										break;
									}
								}
							}
						}
					}
				}
			}
			
			mHeroes.Sort(BigMapHelper.HeroValueComparer.Instance);
		}
		
		return mHeroes;
	}

	public int GetWallTeamHerosNum()
	{
		if(mWallDataInfoVO == null)
			return 0;

		int allHeroNum = 0;

		for(int i = 0; i < mWallDataInfoVO.team.Length; i++)
		{
			if(mWallDataInfoVO.team[i] != null)
			{
				if(mWallDataInfoVO.team[i].herovo != null)
				{
					allHeroNum += mWallDataInfoVO.team[i].herovo.Length;
				}
			}
		}

		return allHeroNum;
	}

	public bool HasWallHero(int heroId)
	{
		if(mWallDataInfoVO == null)
		{
			return false;
		}

		bool isHas = false;
		
		for(int i = 0; i < mWallDataInfoVO.team.Length; i++)
		{
			if(mWallDataInfoVO.team[i] != null)
			{
				if(mWallDataInfoVO.team[i].herovo != null)
				{
					foreach(var item in mWallDataInfoVO.team[i].herovo)
					{
						if(heroId == item)
						{
							isHas = true;

							break;
						}
					}
				}
			}
		}
		
		return isHas;
	}

	public void Clear()
	{
		StopUpdateTime();

		mHeroes = null;
		
		mCurrentGroupId = 1;
	}

	#region 修补墙壁

	/// <summary>
	/// Restarts the repair countdown from the current durability. Below the wall level's maximum,
	/// it sets the total ticks and the per-tick gain and starts the timer; at full durability, it
	/// only recomputes mRepairTime.
	/// </summary>
	public void WallRepair()
	{
		if(mWallDataInfoVO == null)
		{
			return;
		}
		
		StopUpdateTime();
		
		CityModel cityModel = ModelManager.GetModel<CityModel>();
		
		BuildingValue buildValue = cityModel.GetBuildDataById(22000013);
		
		if(buildValue == null)
		{
			return;
		}
		
		XmlWall xmlWall = XmlModel.Get<XmlWall>(buildValue.clv);
		
		if( durability < xmlWall.wall_durable)
		{
			//总共修补的时间
			mRepairTimeUpper = mRepairTime = (int)GetWallRepairTime();
			
			//1s时间修补的耐久
			mRepairNum= GetRepairSecond();
			
			StartUpdateTime();
		}
		else
		{
			mRepairTime = (int)GetWallRepairTime();
		}
	}
	
	/**
	 * 1s更新一次数据
	 * */
	public void StartUpdateTime()
	{
		UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1.0f);
	}

	public void StopUpdateTime()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
	}

	/// <summary>
	/// Each tick removes one from the countdown and adds mRepairNum to durability, truncated into
	/// the VO. At zero, durability snaps to the level maximum and the repair fields reset.
	/// </summary>
	private void UpdateTime()
	{
		mRepairTime -= 1;
		durability += mRepairNum;

		mWallDataInfoVO.durability = (int)durability;
		
		if(mRepairTime <= 0)
		{
			StopUpdateTime();
			
			mRepairTime = 0;
			mRepairTimeUpper = 0;
			mRepairNum = 0;
			
			CityModel cityModel = ModelManager.GetModel<CityModel>();
			
			BuildingValue buildValue = cityModel.GetBuildDataById(22000013);
			
			XmlWall xmlWall = XmlModel.Get<XmlWall>(buildValue.clv);
			
			mWallDataInfoVO.durability = xmlWall.wall_durable;

			durability = xmlWall.wall_durable;

		}
		
		NotifyAnObserver("Update_Wall_Repair_Data", null);
	}
	
	public double GetWallRepairTime()
	{
		CityModel cityModel = ModelManager.GetModel<CityModel>();
		
		BuildingValue buildValue = cityModel.GetBuildDataById(22000013);
		
		XmlWall xmlWall = XmlModel.Get<XmlWall>(buildValue.clv);
		
		// The full repair takes 2400 + 300 × level ticks, scaled by the missing fraction. For
		// example, at level 2 with 600 of 1000 durability, this gives 3000 × 0.4 = 1200.
		float minute = ( 2400  + 300 *buildValue.clv) * (1 -  (float)mWallDataInfoVO.durability / (float)xmlWall.wall_durable);
		
		return Math.Floor(minute); 
	}
	
	public float GetRepairSecond()
	{
		CityModel cityModel = ModelManager.GetModel<CityModel>();
		
		BuildingValue buildValue = cityModel.GetBuildDataById(22000013);
		
		XmlWall xmlWall = XmlModel.Get<XmlWall>(buildValue.clv);
		
		// The gain per tick is the maximum durability divided by the full repair length. For
		// example, 1000 / 3000 ≈ 0.333, and 1200 ticks × 0.333 restores the missing 400.
		float second = (float)xmlWall.wall_durable / (float)( 2400  + buildValue.clv * 300);
		
		return second;
	}

	#endregion
	
	#region 流亡兵营

	public void StartRefugeUpdateTime()
	{
		UpdateManager.GetInstance().AddTimerHandler(RefugeUpdateTime, 1.0f);
	}

	public void StopRefugeUpdateTime()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(RefugeUpdateTime);
	}

	private void RefugeUpdateTime()
	{
		// The observers are notified on every tick, including the final one that clamps the
		// countdown to zero.
		mRefugeTime = mRefugeTime - 1;
		
		if(mRefugeTime <= 0)
		{
			StopRefugeUpdateTime();
			
			mRefugeTime = 0;
		}
		
		NotifyAnObserver("Update_Wall_Refue_Time", null);
	}

	public void ReturnDefendArmy(int userId)
	{
		ASObject data = new ASObject();
		data["toUserId"] = userId;
		
		mSocketManager.PushMessage(60, 30, data);
	}

	private void ReturnDefendArmyCallBack(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response))
		{
			NotifyAnObserver("ReturnDefendArmySuccess", request);
		}
	}

	#endregion
}
