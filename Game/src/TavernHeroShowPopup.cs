/*
 * Shows one hero's summary in a single shared popup: body art, quality, three attribute totals,
 * troop type, a combat power figure and a list of troop skill bonuses. It also has buttons for
 * details and for placing the hero in a formation. Show keeps one instance in a static field and
 * creates it only when none exists; it then swaps in the new hero and requests a refresh.
 * CommitData reads that hero along with the GlobalModel and GeneralsModel that Start fetches.
 * Close clears the static field and the model references before removing the popup, so the next
 * Show builds a new instance.
 */
using System;
using UnityEngine;

public class TavernHeroShowPopup : Popup
{

    static TavernHeroShowPopup mInstance;
    private GlobalModel mGlobalModel;
    private GeneralsModel mGeneralsModel;
    GeneralsItemValue mData = null;

    private UIHeroBodyItemRenderer mHeroBody;

    private UILabel mLblPowerName;
    private UILabel mLblZhan;
    private UILabel mLblQulityName;
    private UILabel mLblCommand;
    private UILabel mLblPower;
    private UILabel mLblCounsel;
    private UILabel mLblSub;
    private UILabel mLblSkill;

    private UILabel mLblHeroOn;

    

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGeneralsModel = ModelManager.GetModel<GeneralsModel>();

        mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "Middle/HeroBodyItemRender");

        mLblPowerName = UnityHelper.GetLabel(transform, "power/name");
        mLblPowerName.text = XmlModel.GetLanguage("generalsHeroPopu_fighting_force");
        mLblZhan = UnityHelper.GetLabel(transform, "power/Label");
        mLblQulityName = UnityHelper.GetLabel(transform, "Middle/Quality");
        mLblCommand = UnityHelper.GetLabel(transform, "Middle/Attribute/commander/Lbl_commanderNum");
        // Clicking the commander number opens the attribute detail popup for the hero held by the
        // body renderer.
        UIEventListener.Get(mLblCommand.gameObject).onClick = new UIEventListener.VoidDelegate(ClickShowText);
        mLblPower = UnityHelper.GetLabel(transform, "Middle/Attribute/power/Lbl_powerNum");
        mLblCounsel = UnityHelper.GetLabel(transform, "Middle/Attribute/counsel/Lbl_counselNum");
        mLblSub = UnityHelper.GetLabel(transform, "Middle/HeroBodyItemRender/Sub/Label");
        UILabel temLabel = UnityHelper.GetLabel(transform, "Middle/Attribute/Lbl_job");
        temLabel.text = XmlModel.GetLanguage("generalsHeroPopu_shuailing");
        UILabel temLabel1 = UnityHelper.GetLabel(transform, "Middle/Attribute/commander/Lbl_commander");
        temLabel1.text = XmlModel.GetLanguage("generalsHeroPopu_commander");
        UILabel temLabel2 = UnityHelper.GetLabel(transform, "Middle/Attribute/power/Lbl_power");
        temLabel2.text = XmlModel.GetLanguage("generalsHeroPopu_intelligence");
        UILabel temLabel3 = UnityHelper.GetLabel(transform, "Middle/Attribute/counsel/Lbl_counsel");
        temLabel3.text = XmlModel.GetLanguage("generalsHeroPopu_strength");
        UIButton btnClose = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(btnClose.onClick, Close);

        UIButton btn_detail = UnityHelper.GetButton(transform, "Middle/BtnGroup/Btn_Detail");
        EventDelegate.Add(btn_detail.onClick, OnClickDetail);
        UILabel lab_detail = UnityHelper.GetLabel(btn_detail.transform, "Label");
        lab_detail.text = XmlModel.GetLanguage("tavern_detail");  

        UIButton btn_heroOn = UnityHelper.GetButton(transform, "Middle/BtnGroup/Btn_HeroOn");
        EventDelegate.Add(btn_heroOn.onClick, OnClickHeroOn);
        mLblHeroOn = UnityHelper.GetLabel(btn_heroOn.transform, "Label");
        mLblHeroOn.text = XmlModel.GetLanguage("tavern_heroon");

        UILabel lab_skillName = UnityHelper.GetLabel(transform, "Middle/Skill/SkillName");
        lab_skillName.text = XmlModel.GetLanguage("tavern_juntuan_skill");
        mLblSkill = UnityHelper.GetLabel(transform, "Middle/Skill/SkillLbl");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }
        //英雄头像
        mHeroBody.Data = mData;
        mLblQulityName.text = XmlHero.QUALITY[mData.hero.quality_id];
        //英雄基础属性
        XmlHero heroXml = XmlModel.Get<XmlHero>(mData.hero.hero_id);
        // Each total is the XmlHero base attribute passed through SLGMath.Total with quality, star
        // and new star, plus the culture bonus at the same index (0 commander, 1 strength, 2
        // intelligence).
        int[] addNum = mGeneralsModel.GetCurHeroCultureData(mData);

        mLblCommand.text = (SLGMath.Total(heroXml.commander, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star)+addNum[0]).ToString();
        mLblPower.text = (SLGMath.Total(heroXml.strength, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star)+addNum[1]).ToString();
        mLblCounsel.text = (SLGMath.Total(heroXml.intelligence, mData.hero.quality_id, 0, mData.hero.star, mData.hero.new_star) + addNum[2]).ToString();
        //兵种

        mLblSub.text = heroXml.arms;
        //天赋技能
        string[] arrSpecialty = mData.hero.talent_id_arr.Split('_');
        //攻击技能
        XmlSkill skillAttack = XmlModel.Get<XmlSkill>(mData.hero.skill_id);
        //特功天赋技能阶技加成数量
        int specialTalentNum = mGlobalModel.SpecailTalentNum(mData);
        float[] runeAttribute = GeneralsRunesController.HeroRunesAttributeAdd(mData.hero.hero_id);

        // Splitting an empty string still yields one element, so the talent count is forced to 0
        // when talent_id_arr is empty. Otherwise it is the number of '_'-separated ids; for
        // example, "12_40_7" counts 3. Only element 9 of the rune bonus array enters the figure,
        // so that array needs at least ten entries.
        mLblZhan.text = MathSLG.Power(mGlobalModel.GetAllDataTypeNum(mData.hero), heroXml.att_typeid, skillAttack.quality_lv, mData.hero.skill_lv, mData.hero.talent_id_arr == string.Empty ? 0 : arrSpecialty.Length, specialTalentNum, runeAttribute[9]).ToString();

        //兵种技能
        for (int i = 0; i < heroXml.Army_skills.Length; i++)
        {
            XmlHeroAdditionDesc heroTypeXml = XmlModel.Get<XmlHeroAdditionDesc>(int.Parse(heroXml.Army_skills[i]));
            if (mLblSkill.text != string.Empty)
                mLblSkill.text += "\n";
            // The percentage is the skill value times the factor for the hero's new star, divided
            // by 10. For example, value 30 with factor 5 gives "+15%".
            mLblSkill.text += heroTypeXml.desc + "+" + float.Parse(heroXml.Armyskill_values[i]) * heroXml.Armyskill_star_values(mData.hero.new_star) / 10 + "%";
        }

        // The button caption follows the hero's isOn flag.
        if (mData.isOn)
        {
            mLblHeroOn.text = XmlModel.GetLanguage("tavern_herooff");
        }
        else
        {
            mLblHeroOn.text = XmlModel.GetLanguage("tavern_heroon");
        }


    }

    private void ClickShowText(GameObject go)
    {
        GeneralsHeroAttributeDetailPopup.Show(mHeroBody.Data as GeneralsItemValue);
    }


    private void OnClickDetail()
    {
        // Opens the full hero popup with the model's current hero item and the hero shown here.
        GeneralsHeroPopup.Show(mGeneralsModel.mCurHeroItem, mData);
    }
    private void OnClickHeroOn()
    {
        // The chosen hero id is stored on GeneralsModel before the Generals window opens with
        // argument 3, and then this popup closes.
        mGeneralsModel.formationSelectedHeroId = mData.hero.hero_id;

        Window.Show("Generals", 3);
        Close();
    }

    private void Close()
    {
        mInstance = null;
        mGlobalModel = null;
        mGeneralsModel = null;
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(GeneralsItemValue value)
    {
        // A second Show while the popup is open reuses the existing instance and only replaces its
        // hero.
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("TavernHeroShowPopup", "Tavern");
            GameObject content = GameObject.Instantiate(go) as GameObject;
            PopupManager.AddPopup(content, true, true);
            mInstance = content.GetComponent<TavernHeroShowPopup>();
        }
        mInstance.mData = value;
        mInstance.InvalidNow();
    }
}
