using System;
using UnityEngine;

/// <summary>
/// Read-only view of the checked hero's equipment, base attributes, power and army skills.
/// </summary>
public class CheckGearsView : Script
{
	private const int GEARS_NUM = 4;

	private HeroBattleDataValue mData;

	private HeroValue mHero;

	protected override void Start()
	{
		base.Start();
		GeneralsModel model = ModelManager.GetModel<GeneralsModel>();
		// Unlike CheckDetailView this does not check for missing data first.
		mData = model.CheckHeroData.heroBattleValue;
		UILabel label = UnityHelper.GetLabel(base.transform, "HeroBodyItemRender/Quality");
		label.text = XmlHero.QUALITY[mData.hero_quality];
		UIHeroBodyItemRenderer uIHeroBodyItemRenderer = UnityHelper.Get<UIHeroBodyItemRenderer>(base.transform, "HeroBodyItemRender");
		XmlHero xmlHero = XmlModel.Get<XmlHero>(mData.hero_id);
		// Stars are written onto the shared table entry, so other readers of that XmlHero see
		// these values too.
		xmlHero.star = mData.star;
		xmlHero.new_star = mData.new_star;
		uIHeroBodyItemRenderer.Data = xmlHero;
		UILabel label2 = UnityHelper.GetLabel(base.transform, "HeroBodyItemRender/Body/lbLv");
		label2.text = string.Format(XmlModel.GetLanguage("generalsHeroLevel"), mData.hero_lv);
		UILabel label3 = UnityHelper.GetLabel(base.transform, "Attribute/Lbl_job");
		label3.text = XmlModel.GetLanguage("generalsHeroPopu_shuailing");
		UILabel label4 = UnityHelper.GetLabel(base.transform, "Attribute/Lbl_job/lbSub");
		label4.text = xmlHero.arms;
		UILabel label5 = UnityHelper.GetLabel(base.transform, "Attribute/commander/Lbl_commander");
		label5.text = XmlModel.GetLanguage("generalsHeroPopu_commander");
		UILabel label6 = UnityHelper.GetLabel(base.transform, "Attribute/commander/Lbl_commanderNum");
		label6.text = mData.total_commander.ToString();
		UILabel label7 = UnityHelper.GetLabel(base.transform, "Attribute/power/Lbl_power");
		label7.text = XmlModel.GetLanguage("generalsHeroPopu_intelligence");
		UILabel label8 = UnityHelper.GetLabel(base.transform, "Attribute/power/Lbl_powerNum");
		label8.text = mData.total_strength.ToString();
		UILabel label9 = UnityHelper.GetLabel(base.transform, "Attribute/counsel/Lbl_counsel");
		label9.text = XmlModel.GetLanguage("generalsHeroPopu_strength");
		UILabel label10 = UnityHelper.GetLabel(base.transform, "Attribute/counsel/Lbl_counselNum");
		label10.text = mData.total_intelligence.ToString();
		// Slots are ordered weapon, armor, horse, shoes; an item's place value is 1 to 4 and maps
		// to index place minus 1.
		UIItemItemRenderer[] array = new UIItemItemRenderer[4];
		array[0] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "EquipGroup/EquipWeaponItem/icon");
		array[1] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "EquipGroup/EquipArmorItem/icon");
		array[2] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "EquipGroup/EquipHorseItem/icon");
		array[3] = UnityHelper.Get<UIItemItemRenderer>(base.transform, "EquipGroup/EquipshoesItem/icon");
		UIItemItemRenderer[] gearsIcon = array;
		if (model.CheckHeroData.ItemList != null)
		{
			foreach (ItemValue item in model.CheckHeroData.ItemList)
			{
				// num is declared inside the loop, so each click handler captures its own slot.
				int num = item.place - 1;
				XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(item.item_id);
				gearsIcon[num].gameObject.SetActive(true);
				gearsIcon[num].Data = item;
				if (xmlEquip != null)
				{
					// Quality text is coloured by the prefix for the quality id and closed with
					// [-].
					UnityHelper.GetLabel(gearsIcon[num], "lbQuality").text = ColorConfig.QulityStr[xmlEquip.quality_id] + xmlEquip.quality + "[-]";
				}
				UnityHelper.GetLabel(gearsIcon[num], "lbLevel").text = "[ffff00]Lv." + item.intensifyLv + "[-]";
				UIEventListener.Get(gearsIcon[num].transform.parent.gameObject).onClick = delegate
				{
					AudioManager.PlayButtonSound();
					ItemDescPopup.Show(gearsIcon[num].Data);
				};
			}
		}
		UILabel label11 = UnityHelper.GetLabel(base.transform, "power/Label");
		label11.text = mData.power.ToString();
		GameObject obj = UnityHelper.GetObject(base.transform, "ArmySkill");
		UnityHelper.GetLabel(obj, "Title").text = XmlModel.GetLanguage("arena_army_skill");
		UIGeneralsHeroArmySkillItemRenderer[] componentsInChildren = obj.GetComponentsInChildren<UIGeneralsHeroArmySkillItemRenderer>();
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

	/// <summary>
	/// Skill buttons send a 1-based index; the matching Army_skills entry is parsed as the effect
	/// type, and the index is passed on 0-based.
	/// </summary>
	private void handler(string type, object data)
	{
		int num = (int)data;
		XmlHero xmlHero = XmlModel.Get<XmlHero>(mHero.hero_id);
		for (int i = 0; i < xmlHero.Army_skills.Length; i++)
		{
			if (i + 1 == num)
			{
				GeneralsHeroArmySkillStarValueItemValue generalsHeroArmySkillStarValueItemValue = new GeneralsHeroArmySkillStarValueItemValue();
				generalsHeroArmySkillStarValueItemValue.hero = mHero;
				generalsHeroArmySkillStarValueItemValue.effect_type = int.Parse(xmlHero.Army_skills[i]);
				generalsHeroArmySkillStarValueItemValue.index = num - 1;
				GeneralsHeroArmySkillPreviewPopup.Show(generalsHeroArmySkillStarValueItemValue, base.gameObject.transform);
			}
		}
	}
}
