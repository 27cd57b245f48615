/*
 * Builds the equipment view for the hero in GeneralsModel.CheckHeroData. It shows the portrait,
 * level, three attributes, up to four gear slots, power and the army skills. Each equipped item
 * goes into the slot given by its place field, and a click on the slot opens that item's
 * description. The army-skill renderers all share one HeroValue and report clicks to handler,
 * which opens a preview for the chosen skill.
 */
using System;
using UnityEngine;

public class CheckGearsView : Script
{
	private const int GEARS_NUM = 4;

	private HeroBattleDataValue mData;

	private HeroValue mHero;

	protected override void Start()
	{
		base.Start();
		GeneralsModel model = ModelManager.GetModel<GeneralsModel>();
		// Start has no null check here, so CheckHeroData and its heroBattleValue must be set
		// before this view starts.
		mData = model.CheckHeroData.heroBattleValue;
		UILabel lblQuality = UnityHelper.GetLabel(base.transform, "HeroBodyItemRender/Quality");
		lblQuality.text = XmlHero.QUALITY[mData.hero_quality];
		UIHeroBodyItemRenderer uIHeroBodyItemRenderer = UnityHelper.Get<UIHeroBodyItemRenderer>(base.transform, "HeroBodyItemRender");
		XmlHero xmlHero = XmlModel.Get<XmlHero>(mData.hero_id);
		// The battle star values are written onto the XmlHero record before the renderer receives
		// it, so the portrait shows the checked hero's stars.
		xmlHero.star = mData.star;
		xmlHero.new_star = mData.new_star;
		uIHeroBodyItemRenderer.Data = xmlHero;
		UILabel lblLv = UnityHelper.GetLabel(base.transform, "HeroBodyItemRender/Body/lbLv");
		lblLv.text = string.Format(XmlModel.GetLanguage("generalsHeroLevel"), mData.hero_lv);
		UILabel lblJob = UnityHelper.GetLabel(base.transform, "Attribute/Lbl_job");
		lblJob.text = XmlModel.GetLanguage("generalsHeroPopu_shuailing");
		UILabel lblArms = UnityHelper.GetLabel(base.transform, "Attribute/Lbl_job/lbSub");
		lblArms.text = xmlHero.arms;
		UILabel lblCommander = UnityHelper.GetLabel(base.transform, "Attribute/commander/Lbl_commander");
		lblCommander.text = XmlModel.GetLanguage("generalsHeroPopu_commander");
		UILabel lblCommanderNum = UnityHelper.GetLabel(base.transform, "Attribute/commander/Lbl_commanderNum");
		lblCommanderNum.text = mData.total_commander.ToString();
		UILabel lblPower = UnityHelper.GetLabel(base.transform, "Attribute/power/Lbl_power");
		lblPower.text = XmlModel.GetLanguage("generalsHeroPopu_intelligence");
		UILabel lblPowerNum = UnityHelper.GetLabel(base.transform, "Attribute/power/Lbl_powerNum");
		lblPowerNum.text = mData.total_strength.ToString();
		UILabel lblCounsel = UnityHelper.GetLabel(base.transform, "Attribute/counsel/Lbl_counsel");
		lblCounsel.text = XmlModel.GetLanguage("generalsHeroPopu_strength");
		UILabel lblCounselNum = UnityHelper.GetLabel(base.transform, "Attribute/counsel/Lbl_counselNum");
		lblCounselNum.text = mData.total_intelligence.ToString();
		// The slot order is weapon, armor, horse, shoes. An item's place of 1 to 4 maps to index 0
		// to 3, and any other place falls outside the array.
		UIItemItemRenderer[] gearsIcon = new UIItemItemRenderer[GEARS_NUM];
		gearsIcon[0] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "EquipGroup/EquipWeaponItem/icon");
		gearsIcon[1] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "EquipGroup/EquipArmorItem/icon");
		gearsIcon[2] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "EquipGroup/EquipHorseItem/icon");
		gearsIcon[3] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "EquipGroup/EquipshoesItem/icon");
		if (model.CheckHeroData.ItemList != null)
		{
			foreach (ItemValue item in model.CheckHeroData.ItemList)
			{
				// slot is declared inside the loop, so each click handler captures its own slot.
				int slot = item.place - 1;
				XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(item.item_id);
				// Only slots that hold an item are activated. Empty slots keep whatever state the
				// prefab gives them.
				gearsIcon[slot].gameObject.SetActive(true);
				gearsIcon[slot].Data = item;
				if (xmlEquip != null)
				{
					// The colour tag from QulityStr wraps the quality name, and "[-]" closes it.
					// This label is skipped when the equip row is missing.
					UnityHelper.GetLabel(gearsIcon[slot], "lbQuality").text = ColorConfig.QulityStr[xmlEquip.quality_id] + xmlEquip.quality + "[-]";
				}
				UnityHelper.GetLabel(gearsIcon[slot], "lbLevel").text = "[ffff00]Lv." + item.intensifyLv + "[-]";
				// The click listener sits on the icon's parent object, and onClick is replaced
				// rather than added to.
				UIEventListener.Get(gearsIcon[slot].transform.parent.gameObject).onClick = delegate
				{
					AudioManager.PlayButtonSound();
					// The item is read from the renderer's Data when the click happens, which is
					// the value assigned just above.
					ItemDescPopup.Show(gearsIcon[slot].Data);
				};
			}
		}
		UILabel lblZhan = UnityHelper.GetLabel(base.transform, "power/Label");
		lblZhan.text = mData.power.ToString();
		GameObject armySkill = UnityHelper.GetObject(base.transform, "ArmySkill");
		UnityHelper.GetLabel(armySkill, "Title").text = XmlModel.GetLanguage("arena_army_skill");
		UIGeneralsHeroArmySkillItemRenderer[] componentsInChildren = armySkill.GetComponentsInChildren<UIGeneralsHeroArmySkillItemRenderer>();
		// The shared HeroValue carries only id, new_star and quality, which is all these renderers
		// and the preview are given.
		mHero = new HeroValue();
		mHero.hero_id = mData.hero_id;
		mHero.new_star = mData.new_star;
		mHero.quality_id = mData.hero_quality;
		foreach (UIGeneralsHeroArmySkillItemRenderer uIGeneralsHeroArmySkillItemRenderer in componentsInChildren)
		{
			uIGeneralsHeroArmySkillItemRenderer.Data = mHero;
			uIGeneralsHeroArmySkillItemRenderer.eventHandler = handler;
		}
	}

	private void handler(string type, object data)
	{
		// data is a 1-based skill index. The loop matches element index minus one, so index 2 uses
		// Army_skills[1] as the parsed effect type and passes index 1. An index with no matching
		// element opens nothing.
		int skillIndex = (int)data;
		XmlHero xmlHero = XmlModel.Get<XmlHero>(mHero.hero_id);
		for (int i = 0; i < xmlHero.Army_skills.Length; i++)
		{
			if (i + 1 == skillIndex)
			{
				GeneralsHeroArmySkillStarValueItemValue generalsHeroArmySkillStarValueItemValue = new GeneralsHeroArmySkillStarValueItemValue();
				generalsHeroArmySkillStarValueItemValue.hero = mHero;
				generalsHeroArmySkillStarValueItemValue.effect_type = int.Parse(xmlHero.Army_skills[i]);
				generalsHeroArmySkillStarValueItemValue.index = skillIndex - 1;
				GeneralsHeroArmySkillPreviewPopup.Show(generalsHeroArmySkillStarValueItemValue, base.gameObject.transform);
			}
		}
	}
}
