/*
 * Drives the generals screens: formation slots, counsellor seats, hero training and upgrades,
 * equipment, medicaments and stone runes, all over socket messages. The constructor registers a
 * decode type and a callback for each protocol/sub-command pair. Public request methods build an
 * ASObject payload and push it. The matching callback checks the result, updates shared state in
 * GlobalModel and raises a named observer event, or shows an alert. Several request methods store
 * values in fields (args, equip, curDownNum, deleteColdPos, changeFormId, junData) that their
 * callbacks read instead of the echoed request, so each callback assumes its request was sent from
 * this instance first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Views follow this model through the string event names passed to NotifyAnObserver, and the
/// payload type differs from event to event.
/// </summary>
public class GeneralsModel : Model{
	private SocketManager mSocketManager;
	private GlobalModel mGlobalModel;

	public List<ItemValue> mAllItem;
	public List<ItemValue> mCurHeroItem;
	/// <summary>
	/// ChooseHeroUp replaces this with the last payload it sent.
	/// </summary>
	public ASObject traingHero;
	/// <summary>
	/// RequestDeleteTime stores the training position here, and onDleteCDCallBack reports it in the
	/// DeleteColdTime event.
	/// </summary>
	public int deleteColdPos;
	/// <summary>
	/// Holds the item id and slot of the last TurnOnMedicament request; both are reset to 0 when a
	/// reset succeeds.
	/// </summary>
	public GeneralsCultureData mCurUseCulture;
	public int TraningHeroUpLevel;
	/// <summary>
	/// The tid last sent by RequestTakeDown; ChangeDownItemCallBack reports it in TakeDownItem.
	/// </summary>
	private int curDownNum;
	private string mSellItem;
	/// <summary>
	/// Two slots: [0] holds the tid last put on by RequestTakeOn, [1] the tid last taken down by
	/// RequestTakeDown. The whole array is the requestUpdateItemData payload.
	/// </summary>
	private int[] equip;
	public int formationSelectedHeroId;
	public GeneralsItemValue formationSelectedHeroValue;
	/// <summary>
	/// Starts as an empty HeroValue, so SelecetedHero returns an object even before any hero is
	/// picked.
	/// </summary>
	private HeroValue mSelectedHero;

	public GeneralsModel()
	{
		mSocketManager = SocketManager.GetInstance();
		// Each message is first registered with the type its data decodes into and then with its
		// handler, both keyed by protocol and sub-command.
		mSocketManager.RegisterProtocol(Protocol.FORMATION,Formation.CHANGE_FOEMATION_POSITION,typeof(ActionResult)); 
		mSocketManager.RegisterCallback(Protocol.FORMATION,Formation.CHANGE_FOEMATION_POSITION,onChangePositionCallBack);

		mSocketManager.RegisterProtocol(Protocol.FORMATION,Formation.CHANGE_FORMATION,typeof(ActionResult)); 
		mSocketManager.RegisterCallback(Protocol.FORMATION,Formation.CHANGE_FORMATION,onChangeFormCallBack);

		mSocketManager.RegisterProtocol(Protocol.FORMATION,Formation.UPDATE_FORMATION,typeof(ActionResult)); 
		mSocketManager.RegisterCallback(Protocol.FORMATION,Formation.UPDATE_FORMATION,onUpdateFormCallBack);


		mSocketManager.RegisterProtocol(Protocol.FORMATION,Formation.AUTO_LINEUP,typeof(FormationAutoLineupValue)); 
		mSocketManager.RegisterCallback(Protocol.FORMATION,Formation.AUTO_LINEUP,onAutoLineupCallback);


		//千锤百炼更新回调
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.HERO_QCBL,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.HERO_QCBL,onUpdateTalentCallBack);

		//武将谱升级回调
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.HERO_WJPSJLOOK,typeof(GeneralsTalentValue)); 
		// HERO_WJPSJLOOK and HERO_WJPSJL, registered below, share onHeroUpCallBack, so the upgrade
		// request and the item-learn request raise the same SkillTuFei event.
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.HERO_WJPSJLOOK,onHeroUpCallBack);


		//武将谱升星回调
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.HERO_WJPSJL,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.HERO_WJPSJL,onHeroUpCallBack);

		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.HERO_XJSJLOOK,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.HERO_XJSJLOOK,onLearnSkillCallBack);

		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.HERO_HERO_ACT_SKILL,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.HERO_HERO_ACT_SKILL,onResquestTranningCallBack);

		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.HERO_ACT_SKILL,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.HERO_ACT_SKILL,onOpenSkillViewCallBack);

		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.HERO_HERO_CLEAR_HOT,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.HERO_HERO_CLEAR_HOT,onDleteCDCallBack);


		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.HERO_FIRE_HERO,typeof(GeneralsTalentValue)); 
		// HERO_FIRE_HERO is the counsellor seat message sent by RequestCounsellor. It is a
		// separate command from Hero.FIRE_HERO, which FireHero sends.
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.HERO_FIRE_HERO,onRequstHeroCallBack);

		//更换武将装备			
		mSocketManager.RegisterProtocol(Protocol.ITEM,Item.CHANGE_UP_ITEM,typeof(OpenItemListValue)); 
		mSocketManager.RegisterCallback(Protocol.ITEM,Item.CHANGE_UP_ITEM,ChangeUpItemCallBack);

		//卸下武将装备
		mSocketManager.RegisterProtocol(Protocol.ITEM,Item.CHANGE_DOWN_ITEM,typeof(OpenItemListValue)); 
		mSocketManager.RegisterCallback(Protocol.ITEM,Item.CHANGE_DOWN_ITEM,ChangeDownItemCallBack);

		//请求一键领取
		mSocketManager.RegisterProtocol(Protocol.ITEM,Item.AUTO_ITEM,typeof(AutoPutItemValue)); 
		mSocketManager.RegisterCallback(Protocol.ITEM,Item.AUTO_ITEM,AutoPutOnCallBack);

		//打开武将灵药
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.OPEN_HERO_MEDICAMENT,typeof(ResultHeroMedicamentListValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.OPEN_HERO_MEDICAMENT,TurnOnMedicamentCallBack);

		//重置武将灵药
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.RESET_HERO_MEDICAMENT,typeof(ResultHeroMedicamentListValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.RESET_HERO_MEDICAMENT,ResetHeroMedicamentCallBack);

		//武将灵药合成
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.COMPOUND_MEDICAMENT,typeof(ResultOpenItemListValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.COMPOUND_MEDICAMENT,CompoundHeroMedicamentCallBack);

		//英雄坑位激活
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.TRAINING_BY_ACTIVATE,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.TRAINING_BY_ACTIVATE,TrainingByActivateCallBack);

		//请求武将脱下回调
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.FIRE_HERO,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.FIRE_HERO,FireHeroCallBack);

		//进阶英雄
		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.RAPID_UPGRADE,typeof(GeneralsTalentValue)); 
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.RAPID_UPGRADE,onResquestUpHeroCallBack);

		mSocketManager.RegisterProtocol(Protocol.HERO,Hero.RESQUEST_OTHER_HERO_DATA,typeof(CheckHeroDataValue));
		mSocketManager.RegisterCallback(Protocol.HERO,Hero.RESQUEST_OTHER_HERO_DATA,onResquestHeroGearCallBack);

		/*****************符石相关***********/
		//请求卸下符石回调
		mSocketManager.RegisterProtocol(Protocol.STONEFU,Fu.STONEFU_UPLOAD,typeof(ActionResult)); 
		mSocketManager.RegisterCallback(Protocol.STONEFU,Fu.STONEFU_UPLOAD,GetUnloadRunesInfo);

		//请求强化符石回调
		mSocketManager.RegisterProtocol(Protocol.STONEFU,Fu.STONEFU_INTENSIFY,typeof(StoneFuIntensifyInfoValue)); 
		mSocketManager.RegisterCallback(Protocol.STONEFU,Fu.STONEFU_INTENSIFY,GetStrengthenRunesInfo);

		//请求装备符石回调
		mSocketManager.RegisterProtocol(Protocol.STONEFU,Fu.STONEFU_EQUIP,typeof(ActionResult)); 
		mSocketManager.RegisterCallback(Protocol.STONEFU,Fu.STONEFU_EQUIP,GetEquipRunesInfo);

		//请求出售符石回调
		mSocketManager.RegisterProtocol(Protocol.STONEFU,Fu.STONEFU_SALE,typeof(ActionResult)); 
		mSocketManager.RegisterCallback(Protocol.STONEFU,Fu.STONEFU_SALE,GetSaleRunesInfo);

		//请求武将界面 一键强化
		mSocketManager.RegisterProtocol(Protocol.ITEM,Item.GENERALS_STRENGTH_ONEKEY_ITEM_UP,typeof(PresultStrengthenListValue));
		mSocketManager.RegisterCallback(Protocol.ITEM,Item.GENERALS_STRENGTH_ONEKEY_ITEM_UP,GetGeneralsStrengthOnekeyItemUpCallback);



		// The hero list in GlobalModel is refreshed whenever it raises heroUpdate; OnDestroy
		// removes this observer.
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("heroUpdate",updateHeroData);

		mAllItem = new List<ItemValue>();
		// Three running totals that GetCurHeroCultureData reuses on every call.
		cultureNums = new int[3];
		mCurHeroItem = new List<ItemValue>();
		traingHero = new ASObject();
		junData = new Queue<ASObject>();
		mCurUseCulture = new GeneralsCultureData();
		mHasTraningPos = new List<int>();
		mGoOnJunshi = new List<int>();
		equip = new int[2];

		// Pushes the hero list GlobalModel already holds through setHeroListData once at
		// construction.
		mGlobalModel.setHeroListData(mGlobalModel.Heros);

		List<XmlRapidupgrade> staten=XmlModel.GetAll<XmlRapidupgrade>();
		// Takes up_times from the last XmlRapidupgrade row. The table must have at least one row,
		// because with none the index is -1 and the access throws.
		mMaxUpHeroNums = staten[staten.Count-1].up_times;

		mSelectedHero = new HeroValue ();
	}

	private void updateHeroData (object data)
	{
		// The payload is cast with as, so anything other than a List<HeroValue> arrives as null.
		mGlobalModel.setHeroListData(data as List<HeroValue>);
	}

	public int mBag_num=0;
	/// <summary>
	/// UnloadRunes refuses to unload when the bag count plus one exceeds this cap.
	/// </summary>
	public int mBag_num_max=200;
	public List<StoneFuInfoVOListValue> mListAllRunes;		 // 所有符石信息
	public List<StoneFuInfoVOListValue> mListAllEquipRunes;	// 人物身上佩戴的符石信息
	public List<StoneFuInfoVOListValue> mListHeroEquipRunes;

	public int mRunesId;
	public bool mIsEquipPopup = false;
	public int chongXiuTalentTimes =0 ;

	public int[] cultureNums;
	public int maxNum;
	public List<int> mHasTraningPos;

	/// <summary>
	/// Sums the medicament bonuses of curValue's hero into three totals by type and returns the
	/// shared cultureNums array. Every caller therefore gets the same instance, and the next call
	/// overwrites it.
	/// </summary>
	public int[] GetCurHeroCultureData(GeneralsItemValue curValue)
	{
		// Zeroed first so totals do not pile up across calls. When MedicamentValue is null the
		// result is {0,0,0}.
		cultureNums[0]=0;
		cultureNums[1]=0;
		cultureNums[2]=0;

		if(mGlobalModel.MedicamentValue!=null){
			for(int i=0;i<mGlobalModel.MedicamentValue.Length;i++)
			{
				// Every entry with a matching hero_id is added, not only the first one.
				if(mGlobalModel.MedicamentValue[i].hero_id==curValue.hero.hero_id)
				{
					GeneralsCultureData[] cultData=mGlobalModel.MedicamentValue[i].array;
					for(int j=0;j<cultData.Length;j++)
					{
						// Slots with itemId 0 or less are skipped.
						if(cultData[j].itemId>0)
						{
							XmlEquip equip = XmlModel.Get<XmlEquip>(cultData[j].itemId);
							// contains_content is split on '_'. Part [1] selects the total and
							// part [2] is the amount, so "a_2_30" adds 30 to cultureNums[1]. Types
							// other than "1" to "3" are ignored, and int.Parse throws if part [2]
							// is not numeric.
							string[] val = equip.contains_content.Split('_');
							string type = val[1];
							switch(type)
							{
							case "1":  // 千锤百炼
								cultureNums[0]+=int.Parse(val[2]);
								break;
							case "2": // 武将培养术
								cultureNums[1]+=int.Parse(val[2]);
								break;
							case "3":  // 洗精伐髓液
								cultureNums[2]+=int.Parse(val[2]);
								break;
							}
						}
					}
				}
			}
		}
		return cultureNums;
	}

	private const string PARAMS_HERO_ID = "hero_id";
	/// 请求武将上下阵
	/// <summary>
	/// 武将上下阵
	/// </summary>
	/// <param name="id">武将ID</param>
	/// <param name="pos">位置ID</param>
	/// <param name="add">==0:向上添加 ==1 : 向下减少</param>
	public void DoChangePosition(int id,int pos,int add,int formId)
	{
		// Written to the field, not a local, because onChangePositionCallBack reads args instead
		// of its request. A second call before the response overwrites what the callback will use.
		args = new ASObject();
		args[PARAMS_HERO_ID] = id;
		args["pos"] = pos;
		// Passing -1 leaves isAdd out of the payload.
		if(add!=-1)
		{
			args["isAdd"] = add;
		}
		args["form_id"] = formId;
		mSocketManager.PushMessage(Protocol.FORMATION,Formation.CHANGE_FOEMATION_POSITION,args);
	}

	public void DoAutoLineup(int formId)
	{
		// The server's lineup is applied in onAutoLineupCallback.
		ASObject args=new ASObject();
		args["form_id"]=formId;
		mSocketManager.PushMessage(Protocol.FORMATION,Formation.AUTO_LINEUP,args);
		
	}
	/// <summary>
	/// 请求千锤百炼更新
	/// </summary>
	public void ReHeroUp(int heroId,int lockTalentId1,int lockTalentId2)
	{
		ASObject send = new ASObject();
		send["hero_id"] = heroId;
		// The second locked talent is sent only when a first one is set. lockTalentId2 alone is ignored.
		if(lockTalentId1!=0)
		{
			if(lockTalentId2==0)
			{
				send["lock_talentId1"] = lockTalentId1;
			}else
			{
				send["lock_talentId1"] = lockTalentId1;
				send["lock_talentId2"] = lockTalentId2;			
			}
		}
		mSocketManager.PushMessage(Protocol.HERO,Hero.HERO_QCBL,send);
	}


	/// <summary>
	/// 武将谱升级请求
	/// </summary>
	public void HeroUp(int id)
	{
		ASObject send = new ASObject();
		send["hero_id"] = id;
		mSocketManager.PushMessage(Protocol.HERO,Hero.HERO_WJPSJLOOK,send);
	}



	/// <summary>
	/// 武将谱学习道具
	/// </summary>
	public void ItemLearn(int hero_id,int currentId)
	{
		ASObject send = new ASObject ();
		send["hero_id"] = hero_id;
		send["item_id"] = currentId;
		mSocketManager.PushMessage(Protocol.HERO,Hero.HERO_WJPSJL,send);
	}

	/// <summary>
	/// 请求将领坑位升星
	/// </summary>
	public void TraningStarUp(int posId)
	{
		ASObject send = new ASObject();
		send["training_pos_id"] = posId;
		mSocketManager.PushMessage(Protocol.HERO,Hero.HERO_XJSJLOOK,send);
	}

	/// <summary>
	/// 选择英雄升星
	/// </summary>
	public void ChooseHeroUp(int id,int pos,int type)
	{
		ASObject send = new ASObject();
		send["hero_id"] = id;
		send["training_pos_id"] = pos;
		send["type"] = type;
		traingHero = send;
		mSocketManager.PushMessage(Protocol.HERO,Hero.HERO_HERO_ACT_SKILL,send);
	}

	/// <summary>
	/// 请求英雄技
	/// </summary>
	public void OpenSkillView()
	{
		// Sent with no payload; the reply fills SkillViewData.
		mSocketManager.PushMessage(Protocol.HERO,Hero.HERO_ACT_SKILL,null);
	}

	/// <summary>
	/// 移除英雄CD时间
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void RequestDeleteTime(int id)
	{
		ASObject send = new ASObject();
		send["training_pos_id"] = id;
		deleteColdPos=id;
		mSocketManager.PushMessage(Protocol.HERO,Hero.HERO_HERO_CLEAR_HOT,send);
	}

	/// <summary>
	/// Holds [heroId, pos] of the latest counsellor request only; it is cleared on every call.
	/// </summary>
	private List<int> mGoOnJunshi;
	/// <summary>
	/// One payload per counsellor request still waiting for a reply. onRequstHeroCallBack removes
	/// exactly one per response, on success or failure.
	/// </summary>
	private Queue<ASObject> junData;
	/// <summary>
	/// From the callback's handling, pos 1 to 3 seats the hero in that counsellor slot and pos 0 or
	/// below removes the hero from any slot.
	/// </summary>
	public void RequestCounsellor(int heroId,int pos)
	{
		ASObject send = new ASObject();
		send["hero_id"] = heroId;
		send["pos"] = pos;
		junData.Enqueue(send);
		mGoOnJunshi.Clear();
		mGoOnJunshi.Add(heroId);
		mGoOnJunshi.Add(pos);
		mSocketManager.PushMessage(Protocol.HERO,Hero.HERO_FIRE_HERO,send);
	}

	/// <summary>
	/// Only the tid is kept locally (equip[0]); hero_id and place go only to the server.
	/// </summary>
	public void RequestTakeOn(int tid,int hero_id,int place)
	{
		ASObject send = new ASObject ();
		send["tid"] = tid;
		send["hero_id"] = hero_id;
		send["place"] = place;
		equip[0] = tid;
		mSocketManager.PushMessage(Protocol.ITEM,Item.CHANGE_UP_ITEM,send);
	}

	public void RequestTakeDown(int id)
	{
		ASObject send = new ASObject ();
		send["tid"] = id;
		equip[1] = id;
		curDownNum = id;
		mSocketManager.PushMessage(Protocol.ITEM,Item.CHANGE_DOWN_ITEM,send);
	}

	#region	武将谱部分*************************************
	/// <summary>
	/// Shared by DoChangePosition and onChangePositionCallBack.
	/// </summary>
	private ASObject args;
	/// <summary>
	/// 武将谱请求回调
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void onRequstHeroCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			// Seat snapshot indexed by is_counsellor - 1. A flag above 3 would fall outside this
			// array.
			int[] oldArray = new int[3];
			for(int i=0;i<mGlobalModel.Heros.Count;i++)
			{
				if(mGlobalModel.Heros[i].is_counsellor>0)
				{
					oldArray[mGlobalModel.Heros[i].is_counsellor-1]=mGlobalModel.Heros[i].hero_id;
				}
			}
			
			if(junData.Count>0)
			{
				// Every queued payload is replayed over the snapshot in order, including ones
				// whose replies have not arrived yet.
				foreach(ASObject value in junData)
				{
					if((int)value["pos"]>0)
					{
						int ov = -1;
						int ext = 0;
						// Occupied target seat: if the hero already sits in another seat, the two
						// swap. For example, [7,0,9] with hero 9 to pos 1 gives ext=7 and ov=2,
						// then [9,0,7]. If the hero was not seated, ov stays -1 and the previous
						// occupant is dropped: hero 4 to pos 1 gives [4,0,9].
						if(oldArray[((int)value["pos"])-1]>0)
						{
							ext = oldArray[((int)value["pos"])-1];
							for(int i=0;i<oldArray.Length;i++)
							{
								if(oldArray[i]==(int)value["hero_id"])
								{
									ov = i;
								}
							}
						}else{
							// Empty target seat: the hero's old seat is cleared first, so [7,0,9]
							// with hero 7 to pos 2 becomes [0,7,9].
							for(int i=0;i<oldArray.Length;i++)
							{
								if(oldArray[i]==(int)value["hero_id"])
								{
									oldArray[i]=0;
								}
							}
						}
						oldArray[((int)value["pos"])-1]=(int)value["hero_id"];
						if(ov>=0)
						{
							oldArray[ov]=ext;
						}
					}
					else
					{
						for(int i=0;i<oldArray.Length;i++)
						{
							if(oldArray[i]==(int)value["hero_id"])
							{
								oldArray[i]=0;
							}
						}
					}
				}
			}

			// Called with null, so only items whose is_counsellor is still set from before this
			// update are refreshed. isOn is left alone.
			UpdateHeroOn(null);

			// Every hero's flag is rewritten from the snapshot: seat index j gives is_counsellor
			// j+1, and heroes not in any seat get 0.
			for(int i=0;i<mGlobalModel.Heros.Count;i++)
			{
				mGlobalModel.Heros[i].is_counsellor=0;
				for(int j=0;j<oldArray.Length;j++)
				{
					if(mGlobalModel.Heros[i].hero_id==oldArray[j])
					{
						mGlobalModel.Heros[i].is_counsellor=j+1;
						break;
					}
				}
			}

			mGlobalModel.SetJunShiArray(mGlobalModel.Heros);
			mGlobalModel.SetFormData(mGlobalModel.mFormImg);
			// Removes the oldest pending request and sends its pos as the JunshiOn payload.
			NotifyAnObserver("JunshiOn",(int)junData.Dequeue()["pos"]);

			LabelAlert.Show(XmlModel.GetLanguage("12_30"),null,1.5f,ViewLayer.DIALOG_LAYER);


			
		}else{
			if(junData.Count>0)
			{
				// A failed reply still uses up one pending request, so the queue stays aligned
				// with outstanding messages.
				junData.Dequeue();
			}
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);

		}
	}


	/// <summary>
	/// 更新千锤百炼回调
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void onUpdateTalentCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			NotifyAnObserver("updatetalent",val.resultIntArray);
		}else{
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
		}
	}

	public int AllExp(int level,int star)
	{
		// Returns 0 when there is no XmlHeroExp row for the level.
		XmlHeroExp herExp = XmlModel.Get<XmlHeroExp>(level);
		if(herExp!=null)
		{
			return herExp.GetExp(star);
		}
		return 0;
	}
	/// <summary>
	/// 武将升级、升星回调
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void onHeroUpCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			// The learn alert appears only when the server returns an int array. SkillTuFei is
			// raised on success either way, possibly with null.
			if(val.resultIntArray!=null)
			{
				LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_xuexi"),null,1.5f,ViewLayer.DIALOG_LAYER);
			}

			NotifyAnObserver("SkillTuFei",val.resultIntArray);
		}else{
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
		}
	}
	/// <summary>
	/// 将领学习技能回调
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void onLearnSkillCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			NotifyAnObserver("ShengXingSuc",null);

		}else{
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
		}
	}
	/// <summary>
	/// 将领进阶回调
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void onResquestTranningCallBack(ASObject response,ASObject request)
	{

		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			NotifyAnObserver("TranningSucusee",val);
		}else{
			// The failure message is split on '_'. Only a message with at least three parts is
			// checked for the gold or silver shortage codes; any other message falls through to
			// the generic alert.
			string[] result = val.msg.Split('_');
			if(result.Length>=3)
			{
				if(result[0]=="100"&&result[1]=="8")
				{
					// Choosing option 1 closes the resource popup and opens the Pay module.
					Alert.Show(XmlModel.GetLanguage("not_enough_gold"),XmlModel.GetLanguage("com_tips"),2, null, (int select) => {
						if(select == 1)
						{
							BigMapResourceUsePopup.Hide();
							ModuleManager.Show("Pay",false);
						}
						return;
					}, null, null, false);
				}else if(result[0]=="100"&&result[1]=="12"&&result[2]=="2")
				{
					// Choosing option 1 opens the resource popup with these fixed arguments.
					Alert.Show(XmlModel.GetLanguage("not_enough_silver"),XmlModel.GetLanguage("com_tips"),2, null, (int select) => {
						if(select == 1)
						{
							BigMapResourceUsePopup.Show(OpenType.Gold,null,55,0,5);
						}
						return;
					}, null, null, false);
				}else{
					LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
				}
			}else{
				LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
			}
		}
	}

	private void onOpenSkillViewCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{		
			// Cached so views opened later can read the skill data without another request.
			SkillViewData = val.resultIntArray;

			NotifyAnObserver("OpenSkillView",val.resultIntArray);

		}else{
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
		}
	}
	public int[] SkillViewData;
	private void onDleteCDCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			// The reply carries no position, so the one stored by RequestDeleteTime is reported.
			NotifyAnObserver("DeleteColdTime",deleteColdPos);
		}else{
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
		}
	}
	#endregion

	#region	队伍部分*************************************
	private int changeFormId;
	public void DoChangeForm(int formId)
	{
		ASObject args = new ASObject();
		args["form_id"] = formId;
		// Kept because onChangeFormCallBack marks the active form from this field, not from its
		// request.
		changeFormId = formId;
		mSocketManager.PushMessage(Protocol.FORMATION,Formation.CHANGE_FORMATION,args);
	}
	
	private void onChangeFormCallBack(ASObject response,ASObject request)
	{
		// Unlike most handlers, this one checks the whole response rather than a decoded
		// actionResult.
		if(ActionResult.Check(response))
		{
			mGlobalModel.isChangePos = true;
			// Exactly the forms whose form_id equals changeFormId get is_on=1 and all others get
			// 0. If no form matches, every form ends up off.
			for(int i=0;i<mGlobalModel.mFormImg.Length;i++)
			{
				if(mGlobalModel.mFormImg[i].form_id==changeFormId)
				{
					mGlobalModel.mFormImg[i].is_on=1;
				}else{
					mGlobalModel.mFormImg[i].is_on=0;
				}
			}

			mGlobalModel.SetFormData(mGlobalModel.mFormImg);
			NotifyAnObserver("ChangeFormCallBack",null);
			LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_zhensuc"),null,1.5f,ViewLayer.DIALOG_LAYER);
			mGlobalModel.CheckFormationFlag();

		}
	}
	/// <summary>
	/// 更新阵容
	/// </summary>
	public void UpdateForm(int formId)
	{
		ASObject args = new ASObject();
		args["form_id"] = formId;
		mSocketManager.PushMessage(Protocol.FORMATION,Formation.UPDATE_FORMATION,args);
	}
	private void onUpdateFormCallBack(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response))
		{
			NotifyAnObserver("Update_formation",null);
		}
	}

	private void onAutoLineupCallback(ASObject response,ASObject request)
	{
		FormationAutoLineupValue val = response["data"] as FormationAutoLineupValue;
		// The success check reads the actionResult nested in the decoded value.
		if(ActionResult.Check(val.actionResult))
		{
			mGlobalModel.isChangePos = true;
		
			for(int i=0;i<mGlobalModel.mFormImg.Length;i++)
			{
				// Replaces the first form with the same form_id with the server's copy. If none
				// matches, the array is unchanged but is still pushed and the event still fires.
				if(mGlobalModel.mFormImg[i].form_id==val.formValue.form_id)
				{
					mGlobalModel.mFormImg[i]=val.formValue;
					break;
				}
			}

			mGlobalModel.SetFormData(mGlobalModel.mFormImg);
			NotifyAnObserver("ChangeFormCallBack",null);

		}
	}

	public HeroValue SelecetedHero {
		get {
			return mSelectedHero;
		}
		set {
			mSelectedHero = value;
		}
	}

	/// <summary>
	/// 武将上下阵回调
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void onChangePositionCallBack(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response))
		{
			mGlobalModel.selectHero=null;
			// isAdd equal to 1 seats the hero at pos; any other value only empties that slot.
			if((int)args["isAdd"]==1)
			{
				int ov = -1;
				int ext = 0;
				// Same swap rule as counsellor seats. With mPos starting [3,0,5], hero 5 to pos 1
				// finds 3 there (ext=3, ov=2), giving [5,0,3]. If the target is empty, the hero's
				// old slot is cleared before seating.
				if(mGlobalModel.mPos[((int)args["pos"])-1]>0)
				{
					ext = mGlobalModel.mPos[((int)args["pos"])-1];
					//上阵
					for(int i=0;i<mGlobalModel.mPos.Count;i++)
					{
						if(mGlobalModel.mPos[i]==(int)args["hero_id"])
						{
							ov=i;
						}
					}
				}else{
					for(int i=0;i<mGlobalModel.mPos.Count;i++)
					{
						if(mGlobalModel.mPos[i]==(int)args["hero_id"])
						{
							mGlobalModel.mPos[i]=0;
						}
					}
				}
				mGlobalModel.mPos[(int)args["pos"]-1] = (int)args["hero_id"];

				if(ov>=0)
				{
					mGlobalModel.mPos[ov] = ext;
				}
				// Recomputes isOn for every hero against the new slots.
				UpdateHeroOn(mGlobalModel.mPos);
				
				//更新队伍阵容界面
				for(int i=0;i<mGlobalModel.mFormImg.Length;i++)
				{
					if(mGlobalModel.mFormImg[i].form_id==mGlobalModel.currentFormId)
					{
						SetFormData(mGlobalModel.mPos,mGlobalModel.mFormImg[i]);
						break;
					}
				}

			

				mGlobalModel.CheckFormationFlag();
			}else{
				mGlobalModel.mPos[(int)args["pos"]-1] = 0;
				//更新队伍阵容界面
				for(int i=0;i<mGlobalModel.mFormImg.Length;i++)
				{
					if(mGlobalModel.mFormImg[i].form_id==mGlobalModel.currentFormId)
					{
						SetFormData(mGlobalModel.mPos,mGlobalModel.mFormImg[i]);
						break;
					}
				}
			}

			// Pushed after either branch so GlobalModel's form data matches mPos.
			mGlobalModel.SetFormData(mGlobalModel.mFormImg);
			LabelAlert.Show(XmlModel.GetLanguage("12_30"),null,1.5f,ViewLayer.DIALOG_LAYER);
			// The event payload is the isAdd value that was applied.
			NotifyAnObserver("UpdateFrame",(int)args["isAdd"]);
			mGlobalModel.CheckGeneralsEquipFlag();
			mGlobalModel.CheckGeneralFlag();
			mGlobalModel.CheckGeneralsCultureFlag();
		}
	}
	
	
	/// <summary>
	/// Refreshes hero list items. Counsellors are always re-pushed. When formPos is given, each
	/// item's isOn is recomputed from whether its hero_id appears there. UpdateItem is called only
	/// for counsellors and for heroes found in formPos, once per matching slot.
	/// </summary>
	private void UpdateHeroOn(List<int> formPos)
	{
		for(int i=0;i<mGlobalModel.mHeroCollection.Count;i++)
		{
			GeneralsItemValue curValue = mGlobalModel.mHeroCollection[i] as GeneralsItemValue;
			if(curValue.hero.is_counsellor>0)
			{
				mGlobalModel.mHeroCollection.UpdateItem(curValue);
			}
			if(formPos!=null)
			{
				curValue.isOn=false;
				for(int j=0;j<formPos.Count;j++)
				{
					if(curValue.hero.hero_id==formPos[j])
					{
						curValue.isOn=true;
						mGlobalModel.mHeroCollection.UpdateItem(curValue);
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies allPos[0..8] into pos1..pos9. A list shorter than nine entries throws.
	/// </summary>
	private void SetFormData(List<int> allPos,FormValue mCurForm)
	{
		mCurForm.pos1 = allPos[0];
		mCurForm.pos2 = allPos[1];
		mCurForm.pos3 = allPos[2];
		mCurForm.pos4 = allPos[3];
		mCurForm.pos5 = allPos[4];
		mCurForm.pos6 = allPos[5];
		mCurForm.pos7 = allPos[6];
		mCurForm.pos8 = allPos[7];
		mCurForm.pos9 = allPos[8];
	
	}
	#endregion

	#region	更换装备*************************************
	private void ChangeUpItemCallBack(ASObject response,ASObject request)
	{
		OpenItemListValue val = response["data"] as OpenItemListValue;
		if(ActionResult.Check(val.actionResult))
		{
			LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_on"),null,1.5f,ViewLayer.DIALOG_LAYER);
			// Both equip slots are sent, so observers see the last put-on and last taken-down tids
			// together.
			NotifyAnObserver("requestUpdateItemData",equip);
		}
	}

	private void ChangeDownItemCallBack(ASObject response,ASObject request)
	{
		OpenItemListValue val = response["data"] as OpenItemListValue;
		if(ActionResult.Check(val.actionResult))
		{
			LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_down"),null,1.5f,ViewLayer.DIALOG_LAYER);
			NotifyAnObserver("TakeDownItem",curDownNum);
		}
	}

	#endregion

	#region	一键装备*************************************
	public void ResquestAutoPut(int heroId)
	{
		ASObject send = new ASObject ();
		send["hero_id"] = heroId;
		mSocketManager.PushMessage(Protocol.ITEM,Item.AUTO_ITEM,send);
	}

	private void AutoPutOnCallBack(ASObject response,ASObject request)
	{
		AutoPutItemValue val = response["data"] as AutoPutItemValue;
		if(ActionResult.Check(val.actionResult))
		{
			NotifyAnObserver("AutoPutOn",val);
		}
	}
	#endregion

	#region	武将灵药*************************************
	private void TurnOnMedicamentCallBack(ASObject response,ASObject request)
	{
		ResultHeroMedicamentListValue val = response["data"] as ResultHeroMedicamentListValue;
		if(ActionResult.Check(val.actionResult))
		{
			// Replaces the medicament list that GetCurHeroCultureData reads, then re-checks the
			// culture flag.
			mGlobalModel.MedicamentValue=val.listValue;
			mGlobalModel.CheckGeneralsCultureFlag();
			NotifyAnObserver("TurnOnMedicamentCallBack",val.listValue);
		}
	}
	
	public void TurnOnMedicament(int heroId,int itemId,int pos)
	{
		ASObject send = new ASObject ();
		send["hero_id"] = heroId;
		send["item_id"] = itemId;
		send["pos"] = pos;
		// Recorded before the reply arrives and not cleared if the request fails.
		mCurUseCulture.pos=pos;
		mCurUseCulture.itemId=itemId;
		mSocketManager.PushMessage(Protocol.HERO,Hero.OPEN_HERO_MEDICAMENT,send);
	}
	
	private void ResetHeroMedicamentCallBack(ASObject response,ASObject request)
	{
		ResultHeroMedicamentListValue val = response["data"] as ResultHeroMedicamentListValue;
		if(ActionResult.Check(val.actionResult))
		{
			// A successful reset clears the record of the last used medicament.
			mCurUseCulture.itemId=0;
			mCurUseCulture.pos=0;
			mGlobalModel.MedicamentValue=val.listValue;
			mGlobalModel.CheckGeneralsCultureFlag();
			NotifyAnObserver("ResetMedicamentCallBack",val.listValue);
		}
	}
	
	public void ResetMedicament(int heroId,int pos)
	{
		ASObject send = new ASObject ();
		send["hero_id"] = heroId;
		send["pos"] = pos;
		mSocketManager.PushMessage(Protocol.HERO,Hero.RESET_HERO_MEDICAMENT,send);
	}
	
	private void CompoundHeroMedicamentCallBack(ASObject response,ASObject request)
	{
		ResultOpenItemListValue val = response["data"] as ResultOpenItemListValue;
		if(ActionResult.Check(val.actionResult))
		{
			NotifyAnObserver("CombaindMedicamentCallBack",val.listValue);
		}
	}
	
	public int productNum;
	public void compoundMedicament(int itemId,int num)
	{
		ASObject send = new ASObject ();
		send["item_id"] = itemId;
		send["num"] = num;
		// Remembered for observers of the compound result; the reply does not carry it here.
		productNum = num;
		mSocketManager.PushMessage(Protocol.HERO,Hero.COMPOUND_MEDICAMENT,send);
	}
	#endregion

	#region	英雄激活*************************************
	private void TrainingByActivateCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			NotifyAnObserver("ActivitePos",null);
		}else{
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
		}
	}

	public void ActiviteTrainingPos(int posId)
	{
		ASObject send = new ASObject ();
		send["training_pos_id"] = posId;
		mSocketManager.PushMessage(Protocol.HERO,Hero.TRAINING_BY_ACTIVATE,send);
	}
	
	/// <summary>
	/// Answers FireHero on Hero.FIRE_HERO.
	/// </summary>
	private void FireHeroCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			NotifyAnObserver("DownHero",null);
		}else{
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
		}
	}

	#endregion

	#region	历阶

	public int upHeroPos;
	public int upHeroId;
	/// <summary>
	/// num defaults to 1 and is sent as is.
	/// </summary>
	public void RequestUpHero(int heroId,int posId,int num=1)
	{
		ASObject send = new ASObject();
		send["hero_id"] = heroId;
		send["training_pos_id"] = posId;
		send["num"] = num;
		upHeroPos = posId;
		upHeroId = heroId;
		mSocketManager.PushMessage(Protocol.HERO,Hero.RAPID_UPGRADE,send);
	}

	private void onResquestUpHeroCallBack(ASObject response,ASObject request)
	{
		GeneralsTalentValue val = response["data"] as GeneralsTalentValue;
		if(val.result==1)
		{
			// The counter grows by one per successful reply, whatever num was requested.
			mGlobalModel.upHeroNums++;
			NotifyAnObserver("UPHeroExpData",val);
		}else{
			LabelAlert.Show(ActionResult.PrintMsg(val.msg),null,1.5f,ViewLayer.DIALOG_LAYER);
		}
	}

	private int mMaxUpHeroNums;

	public HeroBattleRealValue CheckHeroData;
	public void RequestHeroGear(int userId, int heroId)
	{
		ASObject send = new ASObject();
		send["user_id"] = userId;
		send["hero_id"] = heroId;
		// The user id is sent twice, under user_id and playerId.
		send["playerId"] = userId;
		mSocketManager.PushMessage(Protocol.HERO,Hero.RESQUEST_OTHER_HERO_DATA,send);
	}

	private void onResquestHeroGearCallBack(ASObject response,ASObject request)
	{
		CheckHeroDataValue val = response["data"] as CheckHeroDataValue;
		if(val.actionResult.result==1)
		{
			// Replaced only on success; on failure the previous CheckHeroData stays and
			// CheckOtherHeroFail is raised.
			CheckHeroData = val.data;
			NotifyAnObserver("CheckOtherHero",null);
		}else{
			NotifyAnObserver("CheckOtherHeroFail",null);
		}
	}
	#endregion

	#region	解雇**************************
	public int fireHeroId;
	public void FireHero(int heroId)
	{
		ASObject send = new ASObject();
		send["hero_id"] = heroId;
		// Kept for observers of the DownHero event raised by FireHeroCallBack.
		fireHeroId = heroId;
		mSocketManager.PushMessage(Protocol.HERO,Hero.FIRE_HERO,send);
	}
	#endregion

	#region 符石相关

	/// <summary>
	/// Removes the heroUpdate observer added in the constructor, if GlobalModel was obtained.
	/// </summary>
	protected void OnDestroy()
	{
		if(mGlobalModel!=null)
		{
			mGlobalModel.RemoveObserver("heroUpdate",updateHeroData);
		}
	}

	// 卸下符石
	public void UnloadRunes(int id)
	{
		// With mBag_num 200 and max 200, 201 > 200 shows the bag-full alert and sends nothing. At
		// 199 the request goes out.
		if(mBag_num + 1 > mBag_num_max)
		{		
			LabelAlert.Show( XmlModel.GetLanguage("generalsHeroPopu_no_unload_runes"),null,1.5f,ViewLayer.DIALOG_LAYER);
			return;
		}

		mRunesId=id;
		ASObject send=new ASObject();
		send["id"]=id;
		mSocketManager.PushMessage(Protocol.STONEFU,Fu.STONEFU_UPLOAD,send);
	}

	private void GetUnloadRunesInfo(ASObject response,ASObject request)
	{
		ActionResult val = response["data"] as ActionResult;
		if(ActionResult.Check(val))
		{
			NotifyAnObserver("Unload_runes_success",null);
		}
	}

	//强化符石
	public void StrengthenRunes(int id,bool isEquipPopup)
	{
		// Observers of Strengthen_runes_success can read this to tell which popup asked.
		mIsEquipPopup = isEquipPopup;
		ASObject send=new ASObject();
		send["id"]=id;
		mRunesId=id;
		mSocketManager.PushMessage(Protocol.STONEFU,Fu.STONEFU_INTENSIFY,send);
	}


	private void GetStrengthenRunesInfo(ASObject response,ASObject request)
	{
		StoneFuIntensifyInfoValue val = response["data"] as StoneFuIntensifyInfoValue;
		if(ActionResult.Check(val.actionResult))
		{
			NotifyAnObserver("Strengthen_runes_success",val);
		}
	}

	//装备符石
	public void EquipRunes(int id,int heroId,int pos)
	{
		mRunesId=id;
		ASObject send=new ASObject();
		send["id"]=id;
		// The hero id goes under the key "heroid", not hero_id as in other payloads.
		send["heroid"]=heroId;
		send["pos"]=pos;
		mSocketManager.PushMessage(Protocol.STONEFU,Fu.STONEFU_EQUIP,send);
	}
	
	private void GetEquipRunesInfo(ASObject response,ASObject request)
	{
		ActionResult val = response["data"] as ActionResult;
		if(ActionResult.Check(val))
		{
			NotifyAnObserver("Equip_runes_success",null);
		}
	}
	

	//出售符石
	public void SaleRunes(int id)
	{
		mRunesId=id;
		ASObject send=new ASObject();
		send["id"]=id;
		mSocketManager.PushMessage(Protocol.STONEFU,Fu.STONEFU_SALE,send);
	}
	
	private void GetSaleRunesInfo(ASObject response,ASObject request)
	{
		ActionResult val = response["data"] as ActionResult;
		if(ActionResult.Check(val))
		{
			NotifyAnObserver("Sale_runes_success",null);
		}
	}

	public void DoOnekeyItemUp(int heroid)
	{
		ASObject args = new ASObject();
		args["hero_id"]= heroid;
		mSocketManager.PushMessage(Protocol.ITEM,Item.GENERALS_STRENGTH_ONEKEY_ITEM_UP,args);
	}

	private void GetGeneralsStrengthOnekeyItemUpCallback(ASObject response,ASObject request)
	{
		PresultStrengthenListValue val = response["data"] as PresultStrengthenListValue;
		if(ActionResult.Check(val.actionResult))
		{
			NotifyAnObserver("GENERALS_STRENGTH_ONEKEY_ITEM_UP_SUCCEED",val);
		}
	}

	/// <summary>
	/// Raises the event locally without any network request.
	/// </summary>
	public void UpdataHeroInfo()
	{
		NotifyAnObserver("Update_hero_runes_info",null);
	}

	#endregion
	
	
	/// <summary>
	/// Copies new_star onto the first collection item with the same hero_id and refreshes that item
	/// only.
	/// </summary>
	public void UpdateHeroNewStar(HeroValue val)
	{
		for(int i=0;i<mGlobalModel.mHeroCollection.Count;i++)
		{
			if(val.hero_id == (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.hero_id)
			{
				(mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.new_star = val.new_star;
				mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Selects a hero in the list. The first item may be preselected and is deselected when another
	/// one is chosen. Choosing a new hero swaps the isSelected flags and raises HasSelectHero.
	/// Choosing the current one raises OpenHeroDetail, except during the guide. The hero collection
	/// must not be empty.
	/// </summary>
	public void UpdateSelected(GeneralsItemValue value)
	{

		mSelectedHero = value.hero;
		if(value!=(mGlobalModel.mHeroCollection[0] as GeneralsItemValue)&&(mGlobalModel.mHeroCollection[0] as GeneralsItemValue).isSelected)
		{
			(mGlobalModel.mHeroCollection[0] as GeneralsItemValue).isSelected=false;
			mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[0]);
		}
		if(mGlobalModel.selectHero!=value)
		{
			if(mGlobalModel.selectHero!=null)
			{
				mGlobalModel.selectHero.isSelected=false;
				mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.selectHero);
			}
			mGlobalModel.selectHero=value;
			mGlobalModel.selectHero.isSelected=true;
			mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.selectHero);
			NotifyAnObserver("HasSelectHero",null);
		}else{
			if(!mGlobalModel.isInGuide)
			{
				NotifyAnObserver("OpenHeroDetail",null);
			}
		}
		// The highlight is cleared on every item only when the first item is lit; otherwise the
		// method returns.
		if(!(mGlobalModel.mHeroCollection[0] as GeneralsItemValue).isLight)
		{
			return ;
		}
		for(int i=0;i<mGlobalModel.mHeroCollection.Count;i++)
		{
			(mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight=false;
			mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[i]);
		}
	}

	/// <summary>
	/// For each talent combination row, the ids from its '_'-split talentId that appear in str are
	/// collected. When all of them are present, they are appended to the result. For example, row
	/// "11_12" with str ["12","11","30"] adds 11 and 12, while row "11_40" adds nothing. Ids
	/// matching several rows are added once per row.
	/// </summary>
	public List<int> SpecailTalentIds(string[] str)
	{
		List<XmlTalentCombination> allTts = XmlModel.GetAll<XmlTalentCombination>();
		string[] types = str;
		List<int> res = new List<int>();
		for(int i=0;i<allTts.Count;i++)
		{
			string[] mType = allTts[i].talentId.Split('_');
			List<int> curType = new List<int>();
			
			for(int j=0;j<mType.Length;j++)
			{
				for(int k=0;k<types.Length;k++)
				{
					if(mType[j]==types[k])
					{
						// Parsing the matched entry of str throws if it is not numeric.
						curType.Add(int.Parse(types[k]));
						break;
					}
				}
			}
			
			if(curType.Count==mType.Length)
			{
				for(int j=0;j<curType.Count;j++)
				{
					res.Add(curType[j]);
				}
			}
		}

		return res;
	}
	
	/// <summary>
	/// Same full-match test as SpecailTalentIds, but each fully matched row adds its own id instead
	/// of the talent ids.
	/// </summary>
	public List<int> SpecailTalentCombaindId(string[] str)
	{
		List<XmlTalentCombination> allTts = XmlModel.GetAll<XmlTalentCombination>();
		string[] types = str;
		List<int> res = new List<int>();
		for(int i=0;i<allTts.Count;i++)
		{
			string[] mType = allTts[i].talentId.Split('_');
			List<int> curType = new List<int>();
			
			for(int j=0;j<mType.Length;j++)
			{
				for(int k=0;k<types.Length;k++)
				{
					if(mType[j]==types[k])
					{
						curType.Add(int.Parse(types[k]));
						break;
					}
				}
			}
			
			if(curType.Count==mType.Length)
			{
				res.Add(allTts[i].id);
			}
		}
		
		return res;
	}

	/// <summary>
	/// Uses the selected hero, or the first collection item when none is selected. The result is
	/// true when the hero's skill quality is below the hero's quality and at least one non-temp
	/// item of type 2 fits the hero's arms and has a quality above the skill's and at most the
	/// hero's. For example, with skill quality 2 and hero quality 4, items of quality 3 or 4 count,
	/// while 2 or 5 do not.
	/// </summary>
	public bool CheckFlag(List<ItemValue> value)
	{
		bool flag = false;
		XmlHero xmlHero = XmlModel.Get<XmlHero>((mGlobalModel.selectHero!=null?mGlobalModel.selectHero:mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id);
		XmlSkill skill = XmlModel.Get<XmlSkill>((mGlobalModel.selectHero!=null?mGlobalModel.selectHero:mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.skill_id);
		if(skill!=null&&xmlHero!=null)
		{
			if(skill.quality_lv<(mGlobalModel.selectHero!=null?mGlobalModel.selectHero:mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.quality_id)
			{
				for(int i=0;i<value.Count;i++)
				{
					XmlEquip equip = XmlModel.Get<XmlEquip>(value[i].item_id);
					if(equip!=null)
					{
						// Only the first career entry of the equip row is compared with the hero's
						// arms_id as text.
						if(equip.careers[0]==xmlHero.arms_id.ToString()&&value[i].item_type==2&&!value[i].isTemp)
						{
							if(value[i].quality_id>skill.quality_lv&&value[i].quality_id<=(mGlobalModel.selectHero!=null?mGlobalModel.selectHero:mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.quality_id)
							{
								flag=true;
							}
						}
					}
				}
			}
		}
		return flag;
	}
	
}
