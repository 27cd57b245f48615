/*
 * Shows guild-boss reward tiers under two tabs: personal (type 1) and guild (type 2). CommitData
 * builds one FamilyBossRewardItemValue per XmlGuildBossReward row. Each item carries the player's
 * damage, the guild's damage, the boss level and an unlock level looked up in the XmlGuildBoss
 * rows loaded in Start. Switching tabs rewrites type and open_lv on the existing items in place
 * and updates each one instead of rebuilding the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyBossRewardDetailPopup : Popup
{
	private static FamilyBossRewardDetailPopup mInstance;

	private UIToggle mToggle1;

	private UIToggle mToggle2;

	private UIListContent mListContent;

	private ListCollection mListCollection;

	private PresultFamilyBossValue mData;

	private List<XmlGuildBoss> mListGuildBoss;

	protected override void Start()
	{
		UnityHelper.GetLabel(base.transform, "Background/Title/Label").text = XmlModel.GetLanguage("family_boss_check_reward");
		UnityHelper.GetLabel(base.transform, "Tips").text = XmlModel.GetLanguage("family_boss_reward_tips");
		mToggle1 = UnityHelper.Get<UIToggle>(base.transform, "Toggles/Toggle1");
		UnityHelper.GetLabel(mToggle1, "Label").text = XmlModel.GetLanguage("family_boss_person_reward");
		mToggle2 = UnityHelper.Get<UIToggle>(base.transform, "Toggles/Toggle2");
		UnityHelper.GetLabel(mToggle2, "Label").text = XmlModel.GetLanguage("family_boss_guild_reward");
		mListContent = UnityHelper.Get<UIListContent>(base.transform, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyBossRewardItemRender", "Family");
		EventDelegate.Add(mToggle1.onChange, OnChange);
		EventDelegate.Add(mToggle2.onChange, OnChange);
		EventDelegate.Add(UnityHelper.GetButton(base.transform, "Background/Close").onClick, OnClickClose);
		mListGuildBoss = XmlModel.GetAll<XmlGuildBoss>();
		base.Start();
	}

	private void OnClickClose()
	{
		PopupManager.RemovePopup(base.gameObject, true);
		mInstance = null;
	}

	/// <summary>
	/// If neither toggle is on, rewardType stays 0 and every open_lv becomes 0. The null check
	/// covers toggle events that fire before CommitData has set a DataProvider.
	/// </summary>
	private void OnChange()
	{
		int rewardType = 0;
		if (mToggle1.value)
		{
			rewardType = 1;
		}
		else if (mToggle2.value)
		{
			rewardType = 2;
		}
		if (mListContent.DataProvider == null)
		{
			return;
		}
		foreach (FamilyBossRewardItemValue item in mListContent.DataProvider)
		{
			item.type = rewardType;
			item.open_lv = GetBossRewardOpenLevel(item.type, item.xml.reward_id);
			mListContent.DataProvider.UpdateItem(item);
		}
	}

	/// <summary>
	/// The collection is reused and cleared on each commit. New items always start on the personal
	/// tab (type 1).
	/// </summary>
	protected override void CommitData()
	{
		if (mListCollection == null)
		{
			mListCollection = new ListCollection();
		}
		mListCollection.Clear();
		int p_damage = 0;
		int g_damage = 0;
		int boss_lv = 0;
		if (mData != null && mData.listvo != null && mData.listvo.showlist != null)
		{
			// p_damage comes from the showlist entry whose uid is the current user. It stays 0 if
			// none matches, and the last match wins if there are several.
			foreach (GuildSlefBossValue member in mData.listvo.showlist)
			{
				if (member.uid == GlobalModel.GetUser().id)
				{
					p_damage = member.hurt_hp;
				}
			}
			g_damage = mData.listvo.kill_hp;
		}
		if (mData != null && mData.listvo != null)
		{
			boss_lv = mData.listvo.level;
		}
		List<XmlGuildBossReward> rewards = XmlModel.GetAll<XmlGuildBossReward>();
		foreach (XmlGuildBossReward reward in rewards)
		{
			FamilyBossRewardItemValue familyBossRewardItemValue = new FamilyBossRewardItemValue();
			familyBossRewardItemValue.xml = reward;
			familyBossRewardItemValue.type = 1;
			familyBossRewardItemValue.p_damage = p_damage;
			familyBossRewardItemValue.g_damage = g_damage;
			familyBossRewardItemValue.boss_lv = boss_lv;
			familyBossRewardItemValue.open_lv = GetBossRewardOpenLevel(familyBossRewardItemValue.type, reward.reward_id);
			mListCollection.Add(familyBossRewardItemValue);
		}
		mListContent.DataProvider = mListCollection;
	}

	public static void Show(PresultFamilyBossValue data, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject original = AssetManager.LoadAtModule("FamilyBossRewardDetailPopup", "Family");
			GameObject go = UnityEngine.Object.Instantiate(original);
			PopupManager.AddPopup(go, true, true, parent);
			mInstance = go.GetComponent<FamilyBossRewardDetailPopup>();
		}
		mInstance.mData = data;
		mInstance.InvalidNow();
	}

	/// <summary>
	/// Returns the level of the first XmlGuildBoss row whose p_reward (type 1) or g_reward (type 2)
	/// equals rewardLv, or 0 if none matches. For example, rows {level 3, p_reward 7} with type 1
	/// and rewardLv 7 give 3.
	/// </summary>
	private int GetBossRewardOpenLevel(int type, int rewardLv)
	{
		int result = 0;
		foreach (XmlGuildBoss item in mListGuildBoss)
		{
			if (type == 1 && rewardLv == item.p_reward)
			{
				result = item.level;
				break;
			}
			if (type == 2 && rewardLv == item.g_reward)
			{
				result = item.level;
				break;
			}
		}
		return result;
	}
}
