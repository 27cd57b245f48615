/*
 * Fills a read-only stat panel for the hero held in GeneralsModel.CheckHeroData. Start looks up
 * ten caption/value label pairs on the right and the portrait, name, quality, job sprite and three
 * attribute labels on the left, and sets the localized captions. It then calls SetHeroBaseData
 * once. SetHeroBaseData copies the battle data into a new HeroValue for the body renderer and
 * writes the battle totals into the value labels. If no check data is present, it returns and only
 * the captions show. Clicking the job sprite opens a scroll popup that explains jobs.
 */
using UnityEngine;

public class CheckDetailView : Script
{
	private GlobalModel mGlobalModel;

	private GeneralsModel mModel;

	private UILabel mLblShow1;

	private UILabel mLblShow2;

	private UILabel mLblShow3;

	private UILabel mLblShow4;

	private UILabel mLblShow5;

	private UILabel mLblShow6;

	private UILabel mLblShow7;

	private UILabel mLblShow8;

	private UILabel mLblShow9;

	private UILabel mLblShow10;

	private UILabel mLblNum1;

	private UILabel mLblNum2;

	private UILabel mLblNum3;

	private UILabel mLblNum4;

	private UILabel mLblNum5;

	private UILabel mLblNum6;

	private UILabel mLblNum7;

	private UILabel mLblNum8;

	private UILabel mLblNum9;

	private UILabel mLblNum10;

	private UIHeroBodyItemRenderer mHeroBody;

	private UILabel mLblHeroName;

	private UILabel mLblQuality;

	private UILabel mLblCom;

	private UILabel mLblInt;

	private UILabel mLblStr;

	private UISprite mSpJobName;

	protected override void Start()
	{
		base.Start();
		mModel = ModelManager.GetModel<GeneralsModel>();
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mLblShow1 = UnityHelper.GetLabel(base.transform, "right/show1");
		mLblShow1.text = XmlModel.GetLanguage("generalsHeroPopu_physicalAttack");
		mLblShow2 = UnityHelper.GetLabel(base.transform, "right/show2");
		mLblShow2.text = XmlModel.GetLanguage("generalsHeroPopu_physicalDefense");
		mLblShow3 = UnityHelper.GetLabel(base.transform, "right/show3");
		mLblShow3.text = XmlModel.GetLanguage("generalsHeroPopu_spellAttack");
		mLblShow4 = UnityHelper.GetLabel(base.transform, "right/show4");
		mLblShow4.text = XmlModel.GetLanguage("generalsHeroPopu_spellDefense");
		mLblShow5 = UnityHelper.GetLabel(base.transform, "right/show5");
		// The show5 caption pairs with num5, which SetHeroBaseData fills from hpCur.
		mLblShow5.text = XmlModel.GetLanguage("generalsHeroPopu_soldiersMax");
		mLblShow6 = UnityHelper.GetLabel(base.transform, "right/show6");
		mLblShow6.text = XmlModel.GetLanguage("generalsHeroPopu_hit");
		mLblShow7 = UnityHelper.GetLabel(base.transform, "right/show7");
		mLblShow7.text = XmlModel.GetLanguage("generalsHeroPopu_dodge");
		mLblShow8 = UnityHelper.GetLabel(base.transform, "right/show8");
		mLblShow8.text = XmlModel.GetLanguage("generalsHeroPopu_crit");
		mLblShow9 = UnityHelper.GetLabel(base.transform, "right/show9");
		mLblShow9.text = XmlModel.GetLanguage("generalsHeroPopu_counterAttack");
		mLblShow10 = UnityHelper.GetLabel(base.transform, "right/show10");
		mLblShow10.text = XmlModel.GetLanguage("generals_daibingliang");
		mLblNum1 = UnityHelper.GetLabel(base.transform, "right/num1");
		mLblNum2 = UnityHelper.GetLabel(base.transform, "right/num2");
		mLblNum3 = UnityHelper.GetLabel(base.transform, "right/num3");
		mLblNum4 = UnityHelper.GetLabel(base.transform, "right/num4");
		mLblNum5 = UnityHelper.GetLabel(base.transform, "right/num5");
		mLblNum6 = UnityHelper.GetLabel(base.transform, "right/num6");
		mLblNum7 = UnityHelper.GetLabel(base.transform, "right/num7");
		mLblNum8 = UnityHelper.GetLabel(base.transform, "right/num8");
		mLblNum9 = UnityHelper.GetLabel(base.transform, "right/num9");
		mLblNum10 = UnityHelper.GetLabel(base.transform, "right/num10");
		mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(base.transform, "left/HeroBodyItemRender");
		mLblHeroName = UnityHelper.GetLabel(base.transform, "left/heroNameLbl");
		mLblQuality = UnityHelper.GetLabel(base.transform, "left/bottom/lbQuality");
		mLblCom = UnityHelper.GetLabel(base.transform, "left/bottom/heroInfo/CommanderLbl");
		mLblInt = UnityHelper.GetLabel(base.transform, "left/bottom/heroInfo/IntelligenceLbl");
		mLblStr = UnityHelper.GetLabel(base.transform, "left/bottom/heroInfo/StrengthLbl");
		// The [4e1000] prefix is an NGUI colour tag, so these three captions render in that hex
		// colour.
		UnityHelper.GetLabel(base.transform, "left/bottom/heroInfo/name1").text = "[4e1000]" + XmlModel.GetLanguage("generalsHeroPopu_commanders");
		UnityHelper.GetLabel(base.transform, "left/bottom/heroInfo/name2").text = "[4e1000]" + XmlModel.GetLanguage("generalsHeroPopu_strengths");
		UnityHelper.GetLabel(base.transform, "left/bottom/heroInfo/name3").text = "[4e1000]" + XmlModel.GetLanguage("generalsHeroPopu_intelligences");
		mSpJobName = UnityHelper.GetSprite(base.transform, "left/bottom/jobName");
		// Assigning onClick replaces any handler already on this listener instead of adding
		// another one.
		UIEventListener.Get(mSpJobName.gameObject).onClick = ClickSeeJob;
		// The hero data is read only here, during Start. Later changes to CheckHeroData do not
		// reach the labels unless SetHeroBaseData runs again.
		SetHeroBaseData();
	}

	private void ClickSeeJob(GameObject go)
	{
		LabelScrollPopup.Show(XmlModel.GetLanguage("generalsHeroPopu_jobShow"), XmlModel.GetLanguage("generalsHeroPopu_job"));
	}

	private void SetHeroBaseData()
	{
		// With no check data or no battle value, every value label keeps its prefab text.
		if (mModel.CheckHeroData == null || mModel.CheckHeroData.heroBattleValue == null)
		{
			return;
		}
		HeroBattleDataValue heroBattleValue = mModel.CheckHeroData.heroBattleValue;
		// The body renderer is given a HeroValue, so one is assembled field by field from the
		// battle data. Its skill fields are read from skill_value.
		HeroValue heroValue = new HeroValue();
		heroValue.hero_id = heroBattleValue.hero_id;
		heroValue.star = heroBattleValue.star;
		heroValue.quality_id = heroBattleValue.hero_quality;
		heroValue.level = heroBattleValue.hero_lv;
		heroValue.commander_added = heroBattleValue.commander_added;
		heroValue.strength_added = heroBattleValue.strength_added;
		heroValue.intelligence_added = heroBattleValue.Intelligence_added;
		heroValue.skill_id = heroBattleValue.skill_value.skill_id;
		heroValue.skill_lv = heroBattleValue.skill_value.skill_lv;
		XmlHero xmlHero = XmlModel.Get<XmlHero>(heroBattleValue.hero_id);
		mLblNum1.text = heroBattleValue.total_physicalAttact.ToString();
		mLblNum2.text = heroBattleValue.total_physicalDefend.ToString();
		mLblNum3.text = heroBattleValue.total_magicAffect.ToString();
		mLblNum4.text = heroBattleValue.total_magicDefend.ToString();
		mLblNum5.text = heroBattleValue.hpCur.ToString();
		mLblNum6.text = heroBattleValue.total_hit.ToString();
		mLblNum7.text = heroBattleValue.total_dodge.ToString();
		mLblNum8.text = heroBattleValue.total_crit.ToString();
		mLblNum9.text = heroBattleValue.total_counterattack.ToString();
		// Row 1026 supplies a per-level factor. With a factor of 5 and hero_lv 20, the label shows
		// 100. If the row is missing, num10 keeps its prefab text.
		XmlHeroAdditionDesc xmlHeroAdditionDesc = XmlModel.Get<XmlHeroAdditionDesc>(1026);
		if (xmlHeroAdditionDesc != null)
		{
			mLblNum10.text = (xmlHeroAdditionDesc.factor * heroBattleValue.hero_lv).ToString();
		}
		mHeroBody.Data = heroValue;
		mLblHeroName.text = xmlHero.name;
		// QUALITY is indexed directly by hero_quality, so the quality id must be a valid index
		// into that array.
		mLblQuality.text = XmlHero.QUALITY[heroBattleValue.hero_quality];
		mLblCom.text = heroBattleValue.total_commander.ToString();
		mLblStr.text = heroBattleValue.total_strength.ToString();
		mLblInt.text = heroBattleValue.total_intelligence.ToString();
		// The job sprite is looked up by the arms id as text, so arms_id 3 selects the sprite
		// named "3".
		mSpJobName.spriteName = xmlHero.arms_id.ToString();
	}
}
