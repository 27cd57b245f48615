using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Player toggles stored in PlayerPrefs as ints: 1 means on, 0 means off, and a missing key reads
/// as -1 (NoSet), which falls back to the XmlSetConfig default.
/// </summary>
public class SettingConfig {
	/// <summary>
	/// -1 marks a key never written to PlayerPrefs; it must not collide with the stored values 0
	/// and 1.
	/// </summary>
	private const int NoSet = -1;
	/// <summary>
	/// PUSH doubles as the "on" value and as the XmlSetConfig type for notification toggles; GOLD
	/// is the type for premium-currency toggles.
	/// </summary>
	private const int PUSH = 1;
	private const int GOLD = 2;

    /// <summary>
    /// The last isGold* key whose getter ran; reading any isGold* property overwrites it, so it
    /// reflects read order, not setter calls.
    /// </summary>
    private static string mGoldKey = string.Empty;
    public static string CurGoldKey
    {
        get { return mGoldKey; }
    }

	/// <summary>
	/// Returns true only when the stored value equals 1. An unset key defaults to on unless
	/// XmlSetConfig has an entry for the key, in which case that entry's open_state is persisted
	/// and used.
	/// </summary>
	public static bool GetSetting(string key)
	{
		int value = PlayerPrefs.GetInt (key, NoSet);
		if(value == NoSet)
		{
			// Loads the whole config list on every first read of an unset key; a key with no entry
			// there keeps the default of on without being saved, so the lookup repeats on each
			// call.
			ArrayList list = XmlModel.GetAll ("XmlSetConfig");
			value = PUSH;
			foreach (XmlSetConfig item in list) 
			{
				if(item.key.Equals(key))
				{
					// Saves immediately so the config default is written only once per key.
					PlayerPrefs.SetInt(key,item.open_state);
					value = item.open_state;
					PlayerPrefs.Save();
					break;
				}
			}
		}
		
		// Any stored value other than 1, including an out-of-range config open_state, reads as
		// off.
		return (PUSH == value);
	}


	/// <summary>
	/// Writes 1 or 0, then calls GetSetting, which only reloads defaults for unset keys. Because
	/// the key was just written, that call never changes the stored value and does not flush to
	/// disk.
	/// </summary>
	public static void changeSet(string key,bool open_state)
	{
		PlayerPrefs.SetInt(key,open_state? 1:0);
		
		GetSetting(key);
	}

	/// <summary>
	/// Property setters only call SetInt, so call this to flush their changes to disk.
	/// </summary>
	public static void SaveAll()
	{
		PlayerPrefs.Save ();
	}


	/// <summary>
	/// 开启音乐
	/// </summary>
	public static bool isOpenMusic
	{
		get{
			bool value = GetSetting("isOpenMusic");
			return value;
		}
		// The AudioManager is updated before the preference is stored, so playback changes even if
		// no save follows.
		set{
			int _value = value? 1:0;
			
			AudioManager.GetInstance().IsMusic = value;
			
			PlayerPrefs.SetInt ("isOpenMusic", _value);
		}
	}

	/// <summary>
	/// 开启音效
	/// </summary>
	public static bool isOpenSound
	{
		get{
			bool value = GetSetting("isOpenSound");
			return value;
		}
		set{
			int _value = value? 1:0;
			AudioManager.GetInstance().IsSound = value;
			PlayerPrefs.SetInt ("isOpenSound", _value);
		}
	}

	/// <summary>
	/// 开启任务引导
	/// </summary>
	public static bool isOpenHelper
	{
		get{
			bool value = GetSetting("isOpenHelper");
			return value;
		}
		set{
			int _value = value? 1:0;

			PlayerPrefs.SetInt ("isOpenHelper", _value);
		}
	}

	/// <summary>
	/// 任务是否示快捷
	/// </summary>
	public static bool isTaskShotcut
	{
		get{
			bool value = GetSetting("isTaskShotcut");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isTaskShotcut", _value);
		}
	}

	/// <summary>
	/// 开启消耗钻石
	/// </summary>
	public static bool isOpenGold
	{
		get{
            // The key is recorded before the read, so CurGoldKey changes even when the getter is
            // called only to query the value.
            mGoldKey = "isOpenGold";
			bool value = GetSetting("isOpenGold");
			return value;
		}
		set{
			int _value = value? 1:0;

			PlayerPrefs.SetInt ("isOpenGold", _value);

			// Also applies the new value to every config entry of type GOLD. Each entry is written
			// through changeSet, which is a no-op if that entry is "isOpenGold" itself.
			ArrayList list = XmlModel.GetAll ("XmlSetConfig");
			foreach (XmlSetConfig item in list) 
			{
				if(item.type == GOLD)
				{
					changeSet(item.key,value);
				}
			}
		}
	}

	/// <summary>
	/// 消息通知开关
	/// </summary>
	public static bool isOpenPush
	{
		get{
			bool value = GetSetting("isOpenPush");
			return value;
		}
		set{
			int _value = value? 1:0;

			PlayerPrefs.SetInt ("isOpenPush", _value);
			
			// Also applies the value to every config entry of type PUSH; entries are matched by
			// type, not by key name.
			ArrayList list = XmlModel.GetAll ("XmlSetConfig");
			foreach (XmlSetConfig item in list) 
			{
				if(item.type == PUSH)
				{
					changeSet(item.key,value);
				}
			}

		}
	}


	/// <summary>
	/// 购买后补充招将出战队列
	/// </summary>
	public static bool isOpenOrder
	{
		get{
			bool value = GetSetting("isOpenOrder");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenOrder", _value);
		}
	}
	
	/// <summary>
	/// 显示BOSS
	/// </summary>
	public static bool isOpenBoss
	{
		get{
			bool value = GetSetting("isOpenBoss");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenBoss", _value);
		}
	}
	
	/// <summary>
	/// 显示竞技场
	/// </summary>
	public static bool isOpenArena
	{
		get{
			bool value = GetSetting("isOpenArena");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenArena", _value);
		}
	}
	
	/// <summary>
	/// 显示系统公告
	/// </summary>
	public static bool isOpenPlace
	{
		get{
			bool value = GetSetting("isOpenPlace");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenPlace", _value);
		}
	}
	
	/// <summary>
	/// 显示军情
	/// </summary>
	public static bool isOpenCity
	{
		get{
			bool value = GetSetting("isOpenCity");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenCity", _value);
		}
	}
	
	/// <summary>
	/// 是否显示组队邀请
	/// </summary>
	public static bool isOpenTeam
	{
		get{
			bool value = GetSetting("isOpenTeam");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenTeam", _value);
		}
	}

	/// <summary>
	/// 是否显示药道红点
	/// </summary>
	public static bool isOpenAlchemy
	{
		get{
			bool value = GetSetting("isOpenAlchemy");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenAlchemy", _value);
		}
	}

	/// <summary>
	/// 自动跨服匹配
	/// </summary>
	public static bool isOpenNation
	{
		get{
			bool value = GetSetting("isOpenNation");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenNation", _value);
		}
	}

	/// <summary>
	/// 神殿
	/// </summary>
	public static bool isOpenTemple
	{
		get{
			bool value = GetSetting("isOpenTemple");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenTemple", _value);
		}
	}
	
	/// <summary>
	/// 家族
	/// </summary>
	public static bool isOpenFamily
	{
		get{
			bool value = GetSetting("isOpenFamily");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isOpenFamily", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 停止训练CD
	/// </summary>
	public static bool isGoldTrainCD
	{
		get{
            mGoldKey = "isGoldTrainCD";
			bool value = GetSetting("isGoldTrainCD");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldTrainCD", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 停止建筑CD
	/// </summary>
	public static bool isGoldBuildCD
	{
		get{
            mGoldKey = "isGoldBuildCD";
			bool value = GetSetting("isGoldBuildCD");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldBuildCD", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 立即完成武将升级
	/// </summary>
	public static bool isGoldSkillUp
	{
		get{
            mGoldKey = "isGoldSkillUp";
			bool value = GetSetting("isGoldSkillUp");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldSkillUp", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 重置天赋
	/// </summary>
	public static bool isGoldReTalent
	{
		get{
            mGoldKey = "isGoldReTalent";
			bool value = GetSetting("isGoldReTalent");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldReTalent", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 背包扩展
	/// </summary>
	public static bool isGoldUpdateBag
	{
		get{
            mGoldKey = "isGoldUpdateBag";
			bool value = GetSetting("isGoldUpdateBag");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldUpdateBag", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 重置竞技挑战上限
	/// </summary>
	public static bool isGoldBuyArena
	{
		get{
            mGoldKey = "isGoldBuyArena";
			bool value = GetSetting("isGoldBuyArena");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldBuyArena", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 重开矿场
	/// </summary>
	public static bool isGoldReUnderPalace
	{
		get{
            mGoldKey = "isGoldReUnderPalace";
			bool value = GetSetting("isGoldReUnderPalace");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldReUnderPalace", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 一键通关
	/// </summary>
	public static bool isGoldOneKeyPass
	{
		get{
            mGoldKey = "isGoldOneKeyPass";
			bool value = GetSetting("isGoldOneKeyPass");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldOneKeyPass", _value);
		}
	}
	

	/// <summary>
	/// 消耗钻石 召唤军师
	/// </summary>
	public static bool isGoldCallNPC
	{
		get{
            mGoldKey = "isGoldCallNPC";
			bool value = GetSetting("isGoldCallNPC");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldCallNPC", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 家族宴会
	/// </summary>
	public static bool isGoldFamilyParty
	{
		get{
            mGoldKey = "isGoldFamilyParty";
			bool value = GetSetting("isGoldFamilyParty");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldFamilyParty", _value);
		}
	}
	
	/// <summary>
	/// Gold spent to produce a hero's training items again.
	/// </summary>
	public static bool isGoldReProduce
	{
		get{
            mGoldKey = "isGoldReProduce";
			bool value = GetSetting("isGoldReProduce");
			return value;
		}
	}

	/// <summary>
	/// 消耗钻石 家族试炼清CD
	/// </summary>
	public static bool isGoldFamilyReMission
	{
		get{
            mGoldKey = "isGoldFamilyReMission";
			bool value = GetSetting("isGoldFamilyReMission");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldFamilyReMission", _value);
		}
	}
	
	
	/// <summary>
	/// 消耗钻石尝试家族试炼通关
	/// </summary>
	public static bool isGoldFamilyPassMission
	{
		get{
            mGoldKey = "isGoldFamilyPassMission";
			bool value = GetSetting("isGoldFamilyPassMission");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldFamilyPassMission", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 神殿
	/// </summary>
	public static bool isGoldTemple
	{
		get{
            mGoldKey = "isGoldTemple";
			bool value = GetSetting("isGoldTemple");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldTemple", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石神殿立即复活
	/// </summary>
	public static bool isGoldFamilyBoss
	{
		get{
            mGoldKey = "isGoldFamilyBoss";
			bool value = GetSetting("isGoldFamilyBoss");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldFamilyBoss", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石修复城防
	/// </summary>
	public static bool isGoldRepairCity
	{
		get{
            mGoldKey = "isGoldRepairCity";
			bool value = GetSetting("isGoldRepairCity");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldRepairCity", _value);
		}
	}

	/// <summary>
	/// 消耗钻石药厂自动升级
	/// </summary>
	public static bool isGoldUpdateAlchemy
	{
		get{
            mGoldKey = "isGoldUpdateAlchemy";
			bool value = GetSetting("isGoldUpdateAlchemy");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldUpdateAlchemy", _value);
		}
	}
	
	
	/// <summary>
	/// 消耗钻石药厂自动收获
	/// </summary>
	public static bool isGoldGetMaterial
	{
		get{
            mGoldKey = "isGoldGetMaterial";
			bool value = GetSetting("isGoldGetMaterial");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldGetMaterial", _value);
		}
	}

	/// <summary>
	/// 消耗钻石药道抢夺
	/// </summary>
	public static bool isGoldAlchemyRob
	{
		get{
            mGoldKey = "isGoldAlchemyRob";
			bool value = GetSetting("isGoldAlchemyRob");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldAlchemyRob", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 神田集市
	/// </summary>
	public static bool isGoldMagicCall
	{
		get{
            mGoldKey = "isGoldMagicCall";
			bool value = GetSetting("isGoldMagicCall");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldMagicCall", _value);
		}
	}
	
	/// <summary>
	/// 消耗钻石 神田自动购买
	/// </summary>
	public static bool isGoldBuyResource
	{
		get{
            mGoldKey = "isGoldBuyResource";
			bool value = GetSetting("isGoldBuyResource");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldBuyResource", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 购买军令
	/// </summary>
	public static bool isGoldOrder
	{
		get{
            mGoldKey = "isGoldOrder";
			bool value = GetSetting("isGoldOrder");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldOrder", _value);
		}
	}
	
	/// <summary>
	/// 照弱扩张
	/// </summary>
	public static bool isGoldMine
	{
		get{
            mGoldKey = "isGoldMine";
			bool value = GetSetting("isGoldMine");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldMine", _value);
		}
	}
	
	
	/// <summary>
	/// 消耗钻石 照弱避强
	/// </summary>
	public static bool isGoldPlace
	{
		get{
            mGoldKey = "isGoldPlace";
			bool value = GetSetting("isGoldPlace");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldPlace", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 药田秒收
	/// </summary>
	public static bool isGoldAlchemyGrass
	{
		get{
            mGoldKey = "isGoldAlchemyGrass";
			bool value = GetSetting("isGoldAlchemyGrass");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldAlchemyGrass", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 药窟秒收
	/// </summary>
	public static bool isGoldAlchemyPotion
	{
		get{
            mGoldKey = "isGoldAlchemyPotion";
			bool value = GetSetting("isGoldAlchemyPotion");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldAlchemyPotion", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 立即对伤害排名
	/// </summary>
	public static bool isGoldWorldBossReverse
	{
		get{
            mGoldKey = "isGoldWorldBossReverse";
			bool value = GetSetting("isGoldWorldBossReverse");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldWorldBossReverse", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 立即对家族undo
	/// </summary>
	public static bool isGoldFamilyBossReverse
	{
		get{
            mGoldKey = "isGoldFamilyBossReverse";
			bool value = GetSetting("isGoldFamilyBossReverse");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldFamilyBossReverse", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 批量升级武将
	/// </summary>
	public static bool isGoldGeneralUp
	{
		get{
            mGoldKey = "isGoldGeneralUp";
			bool value = GetSetting("isGoldGeneralUp");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldGeneralUp", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 自动领取任务
	/// </summary>
	public static bool isGoldQuest
	{
		get{
            mGoldKey = "isGoldQuest";
			bool value = GetSetting("isGoldQuest");
			return value;
		}
		set{
			int _value = value? 1:0;
			
			PlayerPrefs.SetInt ("isGoldQuest", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 购买世界boss挑战。
	/// </summary>
	public static bool isGoldWorldBossBuyAttack
	{
		get{
            mGoldKey = "isGoldWorldBossBuyAttack";
			bool value = GetSetting("isGoldWorldBossBuyAttack");
			return value;
		}
		set{
			int _value = value? 1:0;			
			PlayerPrefs.SetInt ("isGoldWorldBossBuyAttack", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 药厂炉子
	/// </summary>
	public static bool isGoldAlchemySlotCleanTime
	{
		get{
            mGoldKey = "isGoldAlchemySlotCleanTime";
			bool value = GetSetting("isGoldAlchemySlotCleanTime");
			return value;
		}
		set{
			int _value = value? 1:0;			
			PlayerPrefs.SetInt ("isGoldAlchemySlotCleanTime", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 购买并使用CD物品
	/// </summary>
	public static bool isGoldBuyAndUseCDItem
	{
		get{
            mGoldKey = "isGoldBuyAndUseCDItem";
			bool value = GetSetting("isGoldBuyAndUseCDItem");
			return value;
		}
		set{
			int _value = value? 1:0;			
			PlayerPrefs.SetInt ("isGoldBuyAndUseCDItem", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 清理武将冷却
	/// </summary>
	public static bool isGoldClearCD
	{
		get{
            mGoldKey = "isGoldClearCD";
			bool value = GetSetting("isGoldClearCD");
			return value;
		}
		set{
			int _value = value? 1:0;			
			PlayerPrefs.SetInt ("isGoldClearCD", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 自动训练士兵
	/// </summary>
	public static bool isGoldTrainSoldier
	{
		get{
            mGoldKey = "isGoldTrainSoldier";
			bool value = GetSetting("isGoldTrainSoldier");
			return value;
		}
		set{
			int _value = value? 1:0;			
			PlayerPrefs.SetInt ("isGoldTrainSoldier", _value);
		}
	}

	/// <summary>
	/// 消耗钻石 自动治疗士兵
	/// </summary>
	public static bool isGoldTreatSoldier
	{
		get{
            mGoldKey = "isGoldTreatSoldier";
			bool value = GetSetting("isGoldTreatSoldier");
			return value;
		}
		set{
			int _value = value? 1:0;			
			PlayerPrefs.SetInt ("isGoldTreatSoldier", _value);
		}
	}



}
