/*
 * Stores on/off player settings in PlayerPrefs as integers and exposes each one as a static bool
 * property. GetSetting reads a key; when nothing is stored yet, it falls back to the matching
 * XmlSetConfig row and writes that default back, so later reads skip the XML scan. Setters write 1
 * or 0 without saving, and SaveAll flushes them. The isOpenGold and isOpenPush setters also push
 * their value to every XmlSetConfig row of the gold or push type. Each gold getter records its key
 * in mGoldKey, which CurGoldKey exposes.
 */
using UnityEngine;
using System;
using System.Collections;

public class SettingConfig {
	/// <summary>
	/// Sentinel that PlayerPrefs.GetInt returns for an absent key; the setters store only 0 or 1,
	/// so it cannot be confused with their values.
	/// </summary>
	private const int NoSet = -1;
	/// <summary>
	/// Serves twice: as the XmlSetConfig type id for push settings and as the stored value that
	/// GetSetting treats as on.
	/// </summary>
	private const int PUSH = 1;
	/// <summary>
	/// XmlSetConfig type id for the settings that the isOpenGold setter switches together.
	/// </summary>
	private const int GOLD = 2;

    /// <summary>
    /// Key of the gold setting whose getter ran most recently. It stays empty until one is read,
    /// and non-gold getters leave it unchanged.
    /// </summary>
    private static string mGoldKey = string.Empty;
    public static string CurGoldKey
    {
        get { return mGoldKey; }
    }

	/// <summary>
	/// Returns the stored flag for key, filling in a default from XmlSetConfig on first use, so the
	/// XML is consulted at most once for any key that has a row.
	/// </summary>
	public static bool GetSetting(string key)
	{
		// Only a missing key triggers the XML lookup; a stored 0 is returned as false without
		// consulting the rows.
		int value = PlayerPrefs.GetInt (key, NoSet);
		if(value == NoSet)
		{
			ArrayList list = XmlModel.GetAll ("XmlSetConfig");
			// Default when no row matches: the setting reads as on, nothing is written, and the
			// scan repeats on every call.
			value = PUSH;
			foreach (XmlSetConfig item in list) 
			{
				// The first row with an equal key wins; because of the break, duplicate keys later
				// in the list are never reached.
				if(item.key.Equals(key))
				{
					PlayerPrefs.SetInt(key,item.open_state);
					value = item.open_state;
					// Saved at once, unlike the setters, so the default is written out right away.
					PlayerPrefs.Save();
					break;
				}
			}
		}
		
		// Only exactly 1 counts as on, so an open_state of 2 from the XML would read as off.
		// Example: with no stored key and a row whose open_state is 0, GetSetting stores 0 and
		// returns false.
		return (PUSH == value);
	}


	/// <summary>
	/// Writes 1 or 0 for key without saving; the cascading setters below use it for each matching
	/// row.
	/// </summary>
	public static void changeSet(string key,bool open_state)
	{
		PlayerPrefs.SetInt(key,open_state? 1:0);
		
		// A value was just stored, so this call reads it back and never reaches the XML fallback.
		GetSetting(key);
	}

	public static void SaveAll()
	{
		// Setters and changeSet only call SetInt, so their values are flushed when this or the
		// Save inside GetSetting runs.
		PlayerPrefs.Save ();
	}


	/// <summary>
	/// 开启音乐
	/// </summary>
	public static bool isOpenMusic
	{
		get{
			return GetSetting("isOpenMusic");
		}
		set{
			int _value = value? 1:0;
			
			// The audio manager is switched before the value is stored, so the change takes effect
			// at once; the getter reads PlayerPrefs only and does not query AudioManager.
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
			return GetSetting("isOpenSound");
		}
		set{
			int _value = value? 1:0;
			// Same pattern as music: AudioManager.IsSound follows the new value right away.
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
			return GetSetting("isOpenHelper");
		}
		set{
			// Unlike music and sound, this setter touches only PlayerPrefs; no other object is
			// notified.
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
			return GetSetting("isTaskShotcut");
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
            // Every gold getter records its key before reading, so code that has just checked this
            // setting can find it afterwards through CurGoldKey.
            mGoldKey = "isOpenGold";
			return GetSetting("isOpenGold");
		}
		set{
			// The setter's own key is written first; if a row of type GOLD also names isOpenGold,
			// changeSet writes it again with the same value.
			int _value = value? 1:0;

			PlayerPrefs.SetInt ("isOpenGold", _value);

			// Cascade: every row of type GOLD (2) is set to the same value. Example: with rows
			// isGoldTrainCD of type 2 and isOpenMusic of type 1, setting false writes 0 to
			// isOpenGold and isGoldTrainCD and leaves isOpenMusic untouched.
			ArrayList list = XmlModel.GetAll ("XmlSetConfig");
			foreach (XmlSetConfig item in list) 
			{
				if(item.type == GOLD)
				{
					// changeSet also writes without saving, so the cascaded values need SaveAll as
					// well.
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
			return GetSetting("isOpenPush");
		}
		set{
			int _value = value? 1:0;

			PlayerPrefs.SetInt ("isOpenPush", _value);
			
			// Same cascade, over rows of type PUSH (1).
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
			return GetSetting("isOpenOrder");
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
			return GetSetting("isOpenBoss");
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
			return GetSetting("isOpenArena");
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
			return GetSetting("isOpenPlace");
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
			return GetSetting("isOpenCity");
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
			return GetSetting("isOpenTeam");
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
			return GetSetting("isOpenAlchemy");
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
			return GetSetting("isOpenNation");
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
			return GetSetting("isOpenTemple");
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
			return GetSetting("isOpenFamily");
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
            // Like every gold getter, it overwrites mGoldKey even when the caller only wants the
            // flag.
            mGoldKey = "isGoldTrainCD";
			return GetSetting("isGoldTrainCD");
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
			return GetSetting("isGoldBuildCD");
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
			return GetSetting("isGoldSkillUp");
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
			return GetSetting("isGoldReTalent");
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
			return GetSetting("isGoldUpdateBag");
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
			return GetSetting("isGoldBuyArena");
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
			return GetSetting("isGoldReUnderPalace");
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
			return GetSetting("isGoldOneKeyPass");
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
			return GetSetting("isGoldCallNPC");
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
			return GetSetting("isGoldFamilyParty");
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
		// There is no setter, so this key changes only through changeSet or a direct PlayerPrefs
		// write, for example via the isOpenGold cascade if a row of type 2 carries this key.
		get{
            mGoldKey = "isGoldReProduce";
			return GetSetting("isGoldReProduce");
		}
	}

	/// <summary>
	/// 消耗钻石 家族试炼清CD
	/// </summary>
	public static bool isGoldFamilyReMission
	{
		get{
            mGoldKey = "isGoldFamilyReMission";
			return GetSetting("isGoldFamilyReMission");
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
			return GetSetting("isGoldFamilyPassMission");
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
			return GetSetting("isGoldTemple");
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
			// Looked up under the key isGoldFamilyBoss; an XML row must use this exact string to
			// supply a default.
			return GetSetting("isGoldFamilyBoss");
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
			return GetSetting("isGoldRepairCity");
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
            // Each property uses the same key string in its getter and setter; a mismatch between
            // the two would split the setting into two separate PlayerPrefs entries.
            mGoldKey = "isGoldUpdateAlchemy";
			return GetSetting("isGoldUpdateAlchemy");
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
			return GetSetting("isGoldGetMaterial");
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
			return GetSetting("isGoldAlchemyRob");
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
			return GetSetting("isGoldMagicCall");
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
			return GetSetting("isGoldBuyResource");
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
			return GetSetting("isGoldOrder");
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
            // Keys match exactly and case-sensitively, so a row must read isGoldMine to supply
            // this default.
            mGoldKey = "isGoldMine";
			return GetSetting("isGoldMine");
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
			return GetSetting("isGoldPlace");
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
			return GetSetting("isGoldAlchemyGrass");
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
			return GetSetting("isGoldAlchemyPotion");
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
			return GetSetting("isGoldWorldBossReverse");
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
			return GetSetting("isGoldFamilyBossReverse");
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
			return GetSetting("isGoldGeneralUp");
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
			return GetSetting("isGoldQuest");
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
			return GetSetting("isGoldWorldBossBuyAttack");
		}
		set{
			// The stored value is 1 or 0, matching what GetSetting treats as on or off.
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
			return GetSetting("isGoldAlchemySlotCleanTime");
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
			return GetSetting("isGoldBuyAndUseCDItem");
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
			return GetSetting("isGoldClearCD");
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
			return GetSetting("isGoldTrainSoldier");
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
			// Reading this last gold getter leaves isGoldTreatSoldier in CurGoldKey until another
			// gold getter runs.
			return GetSetting("isGoldTreatSoldier");
		}
		set{
			int _value = value? 1:0;			
			PlayerPrefs.SetInt ("isGoldTreatSoldier", _value);
		}
	}



}
