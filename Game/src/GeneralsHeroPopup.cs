/*
 * Shows a detail popup for one hero: its stats, skill, attributes, experience progress and action
 * buttons, with each button's visibility set from the hero's status and the current module. The
 * static Show instantiates the prefab, stores the hero, item list and flags, then calls
 * InvalidNow. Start caches every widget by path, sets the fixed localized captions and subscribes
 * to the "DownHero" and "updateHeroInfo" notifications. CommitData, the base-class override, reads
 * heroData and fills the widgets. Close must run to undo the subscriptions, notify the caller's
 * eventHandler and remove the popup from PopupManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GeneralsHeroPopup : UIAutoCommitBehaviour {

    /// <summary>
    /// The hero being shown, set by Show or UpdateHeroInfo through heroData; CommitData, the army
    /// skill handler and the fire and summon actions all read it.
    /// </summary>
    private GeneralsItemValue mHeroData;

    /// <summary>
    /// Gives experience totals, culture bonuses, the fire request, the "DownHero" notification and
    /// fireHeroId.
    /// </summary>
    private GeneralsModel mModel;

    /// <summary>
    /// Holds training data, formations and hero lists that the fire actions read and rewrite, and
    /// sends "updateHeroInfo".
    /// </summary>
    private GlobalModel mGlobalModel;

    /// <summary>
    /// Only used to open the summon view from the recruit, upgrade and recall buttons.
    /// </summary>
    private TavernModel mTavernModel;

    #region Model  模型

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton mBtnClose;

    /// <summary>
    /// 前往上阵按钮
    /// </summary>
    private UIButton mBtnAdd;

    /// <summary>
    /// 解雇按钮
    /// </summary>
    private UIButton mBtnFire;


    /// <summary>
    /// 召唤按钮
    /// </summary>
    private UIButton mBtnRecuilt;

    /// <summary>
    /// 查看按钮
    /// </summary>
    private UIButton mBtnLook;

    /// <summary>
    /// 升阶按钮
    /// </summary>
    private UIButton mBtnUp;

    /// <summary>
    /// 召回按钮
    /// </summary>
    private UIButton mBtnReCall;


    /// <summary>
    /// 兵种名字
    /// </summary>
    private UISprite mSpJobName;
    /// <summary>
    /// Equipment items passed to Show; OnAddPower sums their bonuses.
    /// </summary>
    private List<ItemValue> mCurHeroItem;
    /// <summary>
    /// Collects the property entries of the items in mCurHeroItem while OnAddPower runs.
    /// </summary>
    private List<BasepropertyValue> mCurHeroAdd;

    /// <summary>
    /// 进度条
    /// </summary>
    private UIProgressBar mProgress;

    /// <summary>
    /// 武将头像
    /// </summary>
    private UIHeroBodyItemRenderer mHeroBody;

    /// <summary>
    /// 武将特色文本
    /// </summary>
    private UILabel mLblCharacteristic;

    /// <summary>
    /// Speciality text and its caption; CommitData sizes the text label from the caption's width.
    /// </summary>
    private UILabel mLblExpertise;
    private UILabel mLblExpertiseName;
    /// <summary>
    /// Skill description and name, filled only when the skill config exists and skill_lv is 1 to 6.
    /// </summary>
    private UILabel mLblSkillInfo;
    private UILabel mLblSkillName;

    /// <summary>
    /// 物理攻击
    /// </summary>
    private UILabel mLblPhysicalAttack;
    /// <summary>
    /// 物理防御
    /// </summary>
    private UILabel mLblPhysicalDefense;
    /// <summary>
    /// 法术攻击
    /// </summary>
    private UILabel mLblSpellAttack;
    /// <summary>
    /// Value labels filled from the list returned by GetAllDataTypeNum, by fixed index.
    /// </summary>
    private UILabel mLblSpellDefense;
    private UILabel mLblSoldiersMax;
    private UILabel mLblHit;
    private UILabel mLblDodge;
    private UILabel mLblCrit;
    private UILabel mLblCounterAttack;
    private UILabel mLblBottomHeroName;
    private UILabel mLblHeroLv;
    private UILabel mLblNumber;
    /// <summary>
    /// The three attribute values, each computed by SLGMath.Total plus a culture bonus; clicking
    /// the commander value opens the attribute detail popup.
    /// </summary>
    private UILabel mLblCommander;
    private UILabel mLblStrength;
    private UILabel mLblIntelligence;
    private UILabel mLblCommanderName;
    private UILabel mLblStrengthName;
    private UILabel mLblIntelligenceName;

    /// <summary>
    /// 武将品质
    /// </summary>
    private UILabel mLblQuality;
    /// <summary>
    /// Static skill title, plus the troop-capacity caption and value; the value is a config number
    /// times quality_id.
    /// </summary>
    private UILabel mLblSkillBg;
    private UILabel mLblDaibingTitle;
    private UILabel mLblDaibing;

    #endregion
    /// <summary>
    /// Running totals of equipment bonuses; OnAddPower adds to them and never resets them.
    /// </summary>
    float hero_panel_phy_att;
    float hero_panel_phy_def;
    float hero_panel_magic_att;
    float hero_panel_magic_def;
    float hero_panel_hp;
    float hero_panel_miss;
    float hero_panel_hit;
    float hero_panel_crit;
    float hero_panel_cat;
    UILabel mLblTitle;

    /// <summary>
    /// Widget lookups use fixed child paths under this transform, so renaming a child in the prefab
    /// breaks the matching lookup. Observers registered here are removed again in Close.
    /// </summary>
    protected override void Start()
    {
        mModel = ModelManager.GetModel<GeneralsModel> ();
        mModel.AddObserver ("DownHero", FireHeroBack);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("updateHeroInfo", UpdateHeroInfo);


        mTavernModel = ModelManager.GetModel<TavernModel>();

        mBtnClose = UnityHelper.GetButton(transform, "close");
        EventDelegate.Add(mBtnClose.onClick, Close);

        mCurHeroAdd = new List<BasepropertyValue>();
        mSpJobName = UnityHelper.GetSprite(transform, "right/bottom/jobName");
        // Clicking the job sprite opens a scrollable text popup explaining jobs.
        UIEventListener.Get(mSpJobName.gameObject).onClick = ClickSeeJob;
        mLblCharacteristic = UnityHelper.GetLabel(transform, "left/CharacteristicLbl");
        
        mLblExpertise = UnityHelper.GetLabel(transform, "left/ExpertiseLbl");
        mLblExpertiseName = UnityHelper.GetLabel(transform, "left/ExpertiseName");
        mLblSkillInfo = UnityHelper.GetLabel(transform, "left/SkillInfoLbl");
        mLblSkillName = UnityHelper.GetLabel(transform, "left/skillName");
        mLblSkillBg = UnityHelper.GetLabel(transform, "left/skill");
        // Fixed captions are set once here; CommitData only sets values that depend on the hero.
        mLblSkillBg.text = XmlModel.GetLanguage("generalsHeroPopu_skilltitleBg");
        
        mLblPhysicalAttack = UnityHelper.GetLabel(transform, "left/PhysicalAttackLbl");
        mLblPhysicalDefense = UnityHelper.GetLabel(transform, "left/PhysicalDefenseLbl");
        mLblSpellAttack = UnityHelper.GetLabel(transform, "left/SpellAttackLbl");
        mLblSpellDefense = UnityHelper.GetLabel(transform, "left/SpellDefenseLbl");
        mLblSoldiersMax = UnityHelper.GetLabel(transform, "left/SoldiersMaxLbl");
        mLblHit = UnityHelper.GetLabel(transform, "left/HitLbl");
        mLblDodge = UnityHelper.GetLabel(transform, "left/DodgeLbl");
        mLblCrit = UnityHelper.GetLabel(transform, "left/CritLbl");
        mLblCounterAttack = UnityHelper.GetLabel(transform, "left/CounterattackLbl");

        mLblTitle = UnityHelper.GetLabel(transform, "title");
        mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_xiangxi");
        // Captions for the nine stats; CommitData shows either Type1 (physical attack) or Type3
        // (spell attack), never both.
        mLblType1 = UnityHelper.GetLabel(transform, "left/TextPhysicalAttackLbl");
        mLblType1.text = XmlModel.GetLanguage("generalsHeroPopu_physicalAttack");
        mLblType2 = UnityHelper.GetLabel(transform, "left/TextPhysicalDefenseLbl");
        mLblType2.text = XmlModel.GetLanguage("generalsHeroPopu_physicalDefense");
        mLblType3 = UnityHelper.GetLabel(transform, "left/TextSpellAttackLbl");
        mLblType3.text = XmlModel.GetLanguage("generalsHeroPopu_spellAttack");
        mLblType4 = UnityHelper.GetLabel(transform, "left/TextSpellDefenseLbl");
        mLblType4.text = XmlModel.GetLanguage("generalsHeroPopu_spellDefense");
        mLblType5 = UnityHelper.GetLabel(transform, "left/TextSoldiersMaxLbl");
        mLblType5.text = XmlModel.GetLanguage("generalsHeroPopu_soldiersMax");
        mLblType6 = UnityHelper.GetLabel(transform, "left/TextHitLbl");
        mLblType6.text = XmlModel.GetLanguage("generalsHeroPopu_hit");
        mLblType7 = UnityHelper.GetLabel(transform, "left/TextDodgeLbl");
        mLblType7.text = XmlModel.GetLanguage("generalsHeroPopu_dodge");
        mLblType8 = UnityHelper.GetLabel(transform, "left/TextCritLbl");
        mLblType8.text = XmlModel.GetLanguage("generalsHeroPopu_crit");
        mLblType9 = UnityHelper.GetLabel(transform, "left/TextCounterattackLbl");
        mLblType9.text = XmlModel.GetLanguage("generalsHeroPopu_counterAttack");
        mLblBottomHeroName = UnityHelper.GetLabel(transform, "right/heroNameLbl");
        mLblHeroLv = UnityHelper.GetLabel(transform, "right/bottom/HeroLvLbl");
        mLblNumber = UnityHelper.GetLabel(transform, "right/bottom/ProgressBar/numberLbl");

        mBtnAdd = UnityHelper.GetButton(transform, "right/bottom/Button");
        EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);

        mBtnFire = UnityHelper.GetButton(transform, "Btn_fire");
        EventDelegate.Add(mBtnFire.onClick, OnClickFire);

        UnityHelper.GetLabel(mBtnFire, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_fire");

        mBtnRecuilt = UnityHelper.GetButton(transform, "Btn_recuilt");
        // The recruit, upgrade and recall buttons share OnClickHeoControll, so all three open the
        // same summon view.
        EventDelegate.Add(mBtnRecuilt.onClick, OnClickHeoControll);
        UnityHelper.GetLabel(mBtnRecuilt,"Label").text = XmlModel.GetLanguage("tavern_summon");

        mBtnLook = UnityHelper.GetButton(transform, "Btn_look");
        EventDelegate.Add(mBtnLook.onClick, OnClickLook);
        UnityHelper.GetLabel(mBtnLook,"Label").text = XmlModel.GetLanguage("tavern_upLook");

        mBtnUp = UnityHelper.GetButton(transform, "Btn_up");
        EventDelegate.Add(mBtnUp.onClick, OnClickHeoControll);
        UnityHelper.GetLabel(mBtnUp, "Label").text = XmlModel.GetLanguage("tavern_up");

        mBtnReCall = UnityHelper.GetButton(transform, "Btn_recallcack");
        EventDelegate.Add(mBtnReCall.onClick, OnClickHeoControll);
        UnityHelper.GetLabel(mBtnReCall, "Label").text = XmlModel.GetLanguage("tavern_recall");

        mLblCommander = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/CommanderLbl");
        UIEventListener.Get(mLblCommander.gameObject).onClick = ClickShowText;
        mLblIntelligence = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/IntelligenceLbl");
        mLblStrength = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/StrengthLbl");

        mLblCommanderName = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/name1");
        mLblStrengthName = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/name2");
        mLblIntelligenceName = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/name3");

        mProgress = UnityHelper.Get<UIProgressBar>(transform, "right/bottom/ProgressBar/progressBar");

        mLblQuality = UnityHelper.GetLabel(transform, "right/bottom/lbQuality");

        mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "right/HeroBodyItemRender");

        // Assigns a fresh empty list, replacing whatever list the field held.
        mCurHeroItem = new List<ItemValue>();

        mLblArmySkillTitle = UnityHelper.GetLabel(transform, "left/ArmySkillTitle");
        mLblArmySkillTitle.text = XmlModel.GetLanguage("generals_hero_army_skill");
        mGridArmySkill = UnityHelper.Get<UIGrid>(transform, "left/ArmySkillGrid");
        // The army skill renderers are collected once; CommitData gives each one the hero and the
        // click handler.
        mHeroArmySkillItems = mGridArmySkill.GetComponentsInChildren<UIGeneralsHeroArmySkillItemRenderer>();

        mLblDaibingTitle = UnityHelper.GetLabel(transform, "left/TextDaibingLbl");
        mLblDaibing = UnityHelper.GetLabel(transform, "left/DaibingLbl");
        mLblDaibingTitle.text = XmlModel.GetLanguage("generals_daibingliang");
        // Calls the base Start only after every widget reference is ready.
        base.Start();
    }

    void ClickSeeJob(GameObject go)
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("generalsHeroPopu_jobShow"),XmlModel.GetLanguage("generalsHeroPopu_job"));
    }

    /// <summary>
    /// "as" gives null when the payload is not a GeneralsItemValue, and CommitData then fails on
    /// heroData.hero.
    /// </summary>
    public void UpdateHeroInfo(object data)
    {
        heroData = data as GeneralsItemValue;
        InvalidNow();
    }

    public GeneralsItemValue heroData
    {
        set
        {
            mHeroData = value;
        }
        get
        {
            return mHeroData;
        }
    }

    /// <summary>
    /// Uses the body renderer's Data, which CommitData sets to heroData.
    /// </summary>
    void ClickShowText(GameObject go)
    {
        GeneralsHeroAttributeDetailPopup.Show(mHeroBody.Data as GeneralsItemValue);
    }

    /// <summary>
    /// Looks up the hero's config by hero_id and fills every widget from it and from heroData.hero;
    /// stat values come from mGlobalModel, and button visibility comes from status and the current
    /// module.
    /// </summary>
    protected override void CommitData()
    {
        XmlHero xmlhero = XmlModel.Get<XmlHero>(heroData.hero.hero_id);

        // The NGUI colour tags [352F07] and [-] draw only the details text in that colour after
        // the caption.
        mLblCharacteristic.text = XmlModel.Get<XmlLanguage>("generalsHeroPopup_characteristic").value + "[352F07]" + xmlhero.details + "[-]";
        // The fire button is hidden on every commit, whatever isShowFire holds.
        mBtnFire.gameObject.SetActive(false);
        //根据id取技能  技能库
        XmlSpeciality spe = XmlModel.Get<XmlSpeciality>(xmlhero.stunt);

        mLblExpertise.text = spe.stunt;

        mLblExpertiseName.text = XmlModel.GetLanguage("generalsHeroPopu_expertise") + ":";
        // Keeps caption and text on a 600-wide row; a caption 120 wide leaves the text 480.
        mLblExpertise.width = 600 - mLblExpertiseName.width;

        XmlSkill curSkill = XmlModel.Get<XmlSkill>(heroData.hero.skill_id);//武将技能
        // skill_lv picks which client value goes into the details placeholder: levels 1 to 3 each
        // have their own value, and levels 4 to 6 share client_4. The value is divided by 10
        // first, so a client_2 of 150 shows as 15. Any other level leaves the old text.
        if (curSkill != null)
        {
            switch (heroData.hero.skill_lv)
            {
                case 1:
                    mLblSkillInfo.text = string.Format(curSkill.details, curSkill.client_1 / 10);
                    mLblSkillName.text = curSkill.name;
                    break;
                case 2:
                    mLblSkillInfo.text = string.Format(curSkill.details, curSkill.client_2 / 10);
                    mLblSkillName.text = curSkill.name;
                    break;
                case 3:
                    mLblSkillInfo.text = string.Format(curSkill.details, curSkill.client_3 / 10);
                    mLblSkillName.text = curSkill.name;
                    break;
                case 4:
                case 5:
                case 6:
                    mLblSkillInfo.text = string.Format(curSkill.details, curSkill.client_4 / 10);
                    mLblSkillName.text = curSkill.name;
                    break;
            }
        }
        


        mLblBottomHeroName.text = xmlhero.name;
        mSpJobName.spriteName = xmlhero.arms_id.ToString();
        mLblHeroLv.text = heroData.hero.level.ToString();
        mLblNumber.text = heroData.hero.exp.ToString();
        // Both operands are cast to float to avoid integer division; 300 exp with an AllExp of
        // 1200 fills the bar to 0.25.
        mProgress.value = (float)heroData.hero.exp / (float)mModel.AllExp(heroData.hero.level, heroData.hero.star);
        // att_typeid 1 means a physical attacker, so its physical attack row shows; any other
        // value shows the spell attack row instead.
        mLblType1.gameObject.SetActive(xmlhero.att_typeid == 1);
        mLblType3.gameObject.SetActive(xmlhero.att_typeid != 1);
        mLblPhysicalAttack.gameObject.SetActive(xmlhero.att_typeid == 1);
        mLblSpellAttack.gameObject.SetActive(xmlhero.att_typeid != 1);
        // Index order is physical attack, physical defense, spell attack, spell defense, max
        // soldiers, hit, dodge, crit, counterattack; FloorToInt drops the fraction, so 12.9 shows
        // as 12.
        List<float> data1 = mGlobalModel.GetAllDataTypeNum(heroData.hero);
        mLblPhysicalAttack.text = ((int)Mathf.FloorToInt(data1[0])).ToString();
        mLblPhysicalDefense.text = ((int)Mathf.FloorToInt(data1[1])).ToString();
        mLblSpellAttack.text = ((int)Mathf.FloorToInt(data1[2])).ToString();
        mLblSpellDefense.text = ((int)Mathf.FloorToInt(data1[3])).ToString();
        mLblSoldiersMax.text = ((int)Mathf.FloorToInt(data1[4])).ToString();
        mLblHit.text = ((int)Mathf.FloorToInt(data1[5])).ToString();
        mLblDodge.text = ((int)Mathf.FloorToInt(data1[6])).ToString();
        mLblCrit.text = ((int)Mathf.FloorToInt(data1[7])).ToString();
        mLblCounterAttack.text = ((int)Mathf.FloorToInt(data1[8])).ToString();

        // Indexes 0, 1 and 2 are added to commander, strength and intelligence.
        var cultureData = mModel.GetCurHeroCultureData(heroData);

        // A hero with status 2 uses the config's quality, star and new_star; any other status uses
        // the hero's own values.
        mLblCommander.text = (SLGMath.Total(xmlhero.commander, heroData.hero.status != 2 ? heroData.hero.quality_id : xmlhero.quality_id, 0, heroData.hero.status != 2 ? heroData.hero.star : xmlhero.star, heroData.hero.status != 2 ? heroData.hero.new_star : xmlhero.new_star) + cultureData[0]).ToString();
        mLblCommanderName.text = XmlModel.GetLanguage("generalsHeroPopu_commanders");
        mLblStrength.text = (SLGMath.Total(xmlhero.strength, heroData.hero.status != 2 ? heroData.hero.quality_id : xmlhero.quality_id, 0, heroData.hero.status != 2 ? heroData.hero.star : xmlhero.star, heroData.hero.status != 2 ? heroData.hero.new_star : xmlhero.new_star) + cultureData[1]).ToString();
        mLblStrengthName.text = XmlModel.GetLanguage("generalsHeroPopu_strengths");
        mLblIntelligence.text = (SLGMath.Total(xmlhero.intelligence, heroData.hero.status != 2 ? heroData.hero.quality_id : xmlhero.quality_id, 0, heroData.hero.status != 2 ? heroData.hero.star : xmlhero.star, heroData.hero.status != 2 ? heroData.hero.new_star : xmlhero.new_star) + cultureData[2]).ToString();
        mLblIntelligenceName.text = XmlModel.GetLanguage("generalsHeroPopu_intelligences");

        // Adds the equipment bonuses from mCurHeroItem to the running totals.
        OnAddPower();
        // QUALITY is indexed directly by quality_id.
        mLblQuality.text = XmlHero.QUALITY[heroData.hero.quality_id];
        mHeroBody.Data = heroData;
        // Recruit is shown only in the "Tavern" module for a hero with status 2.
        mBtnRecuilt.gameObject.SetActive(ModuleManager.Current != null && ModuleManager.Current.name == "Tavern" &&  heroData.hero.status == 2);

        // && binds tighter than ||, so the button is disabled either when it is inactive and star
        // has reached star_max, or when star is 3 to 5 and level is below 60. For example, star 4
        // at level 50 disables it. activeSelf here is the state before the SetActive call below.
        if (!mBtnUp.gameObject.activeSelf && heroData.hero.star >= xmlhero.star_max || (heroData.hero.star >= 3 && heroData.hero.star <= 5 && heroData.hero.level < 60))
        {
            mBtnUp.isEnabled = false;
        }
        else
        {
            mBtnUp.isEnabled = true;
        }
        // Upgrade and look appear only for status 1, and only in the "Camp" module or for a god
        // hero.
        mBtnUp.gameObject.SetActive((ModuleManager.Current != null && ModuleManager.Current.name == "Camp" || isGodHero) && heroData.hero.status == 1);
        mBtnLook.gameObject.SetActive((ModuleManager.Current != null && ModuleManager.Current.name == "Camp" || isGodHero) && heroData.hero.status == 1);
        // Recall appears only for status 0.
        mBtnReCall.gameObject.SetActive(heroData.hero.status == 0);


        // The third comma-separated entry must be an integer; fewer entries or a non-number
        // throws. An entry of 100 with quality_id 3 shows 300.
        string[] bigMapConfigs = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');

        int countdown = int.Parse(bigMapConfigs[2]);
        mLblDaibing.text = (countdown * heroData.hero.quality_id).ToString();

        // Each renderer receives the same hero and routes clicks to handler.
        foreach (var item in mHeroArmySkillItems)
        {
            item.Data = mHeroData.hero;
            item.eventHandler = handler;
        }
    }

    /// <summary>
    /// data is a boxed 1-based slot number. The loop finds the matching entry in Army_skills and
    /// opens its preview with the parsed effect type and a 0-based index. Slot 2, for example,
    /// reads Army_skills[1] and sends index 1. A slot beyond the array opens nothing.
    /// </summary>
    void handler(string type, object data)
    {
        var index=(int)data;
        HeroValue value=heroData.hero;

        var xmlHero = XmlModel.Get<XmlHero>(value.hero_id);
        for (int i = 0; i < xmlHero.Army_skills.Length; i++)
        {
            
            if (i + 1 == index)
            {
                GeneralsHeroArmySkillStarValueItemValue starValue = new GeneralsHeroArmySkillStarValueItemValue();
                starValue.hero = value;
                starValue.effect_type = int.Parse(xmlHero.Army_skills[i]);
                starValue.index = index - 1;
                GeneralsHeroArmySkillPreviewPopup.Show(starValue,gameObject.transform);
            }
        }
    }

    /// <summary>
    /// Loads the "GeneralsHeroView" prefab from the "Generals" module, instantiates it and
    /// registers it with PopupManager. It then assigns the data and flags and calls InvalidNow so
    /// the popup shows this hero.
    /// </summary>
    public static void Show(List<ItemValue> curValue,GeneralsItemValue heroValue, Transform parent = null, bool isShowFire = true, EventHandler handler = null, bool isShenHero = false)
    {
        GameObject prefab = AssetManager.LoadAtModule("GeneralsHeroView", "Generals");
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        GeneralsHeroPopup popup = go.GetComponent<GeneralsHeroPopup>();
        PopupManager.AddPopup(go, true, true, parent);
        if (parent != null)
        {
            // Only with a parent is the popup moved to (-100, 40, 0) relative to that parent.
            popup.transform.localPosition = new Vector3(-100,40,0);
        }
        popup.heroData = heroValue;
        popup.mCurHeroItem = curValue;
        popup.isShowFire = isShowFire;
        popup.eventHandler = handler;
        popup.isGodHero = isShenHero;
        popup.InvalidNow();
    }

    

    /// <summary>
    /// 前往上阵
    /// </summary>
    private void OnClickAdd()
    {
        // Inside the "Generals" module it switches that controller's selectIndex to 1; anywhere
        // else it opens the module. Both paths close the popup.
        if (ModuleManager.Current != null && ModuleManager.Current.name == "Generals")
        {
            ModuleManager.Current.GetComponent<GeneralsController>().selectIndex = 1;
        }
        else
        {
            // 前往将领阵容模块
            ModuleManager.Show("Generals", false);

        }
        Close();
    }

    /// <summary>
    /// 解雇
    /// 点击解雇按钮时，
    /// 判断有没有该武将的考核任务，
    /// 有则提示：该武将正在培养，不允许解雇
    /// 无则按武将是否有装备或符文显示不同提示，确认后解雇
    /// </summary>
    private void OnClickFire()
    {
        // A hero counts as in training when an entry matches its hero_id and has a nonzero ctime
        // later than the current ticks.
        bool isOnTarning=false;
        for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
        {
            if (mGlobalModel.AllTraingData[i].hero_id == heroData.hero.hero_id && 
                (mGlobalModel.AllTraingData[i].ctime - TimeHelper.ticks) > 0 &&
                mGlobalModel.AllTraingData[i].ctime != 0)
            {
                isOnTarning = true;
                break;
            }
        }
        if (isOnTarning)
        {
            LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_onTraningShow"));
        }
        else
        {
            // Alert type 3 returns the user's choice; 1 confirms. A hero with no items and no
            // runes gets the plain fire message, otherwise the warning tip.
            Alert.Show((mGlobalModel.GetItemByHeroID(heroData.hero.hero_id).Count <= 0 && mGlobalModel.GetFuWenByHeroID(heroData.hero.hero_id).Count <= 0) ? XmlModel.GetLanguage("generalsHeroPopu_fireShow") : XmlModel.GetLanguage("generalsHeroPopu_fireTip"), String.Empty, 3, null, (detail) =>
            {
                if (detail == 1)
                {
                    mModel.FireHero(heroData.hero.hero_id);
                }
            });
        }            
    }

    /// <summary>
    /// Opens the summon view for this hero, passing the config's if_godhero flag, then closes.
    /// </summary>
    private void OnClickHeoControll()
    {        
        XmlHero xmlhero = XmlModel.Get<XmlHero>(heroData.hero.hero_id);        
        mTavernModel.OpenSummonView(heroData.hero.hero_id, xmlhero.if_godhero);
        Close();
    }

    private void OnClickLook()
    {
        TavernHeroUpLookPopup.Show(heroData);
    }

    /// <summary>
    /// Removes the fired hero from the current formation; within each matching formation only the
    /// first slot from pos1 to pos9 holding it is cleared, by the else-if chain. It then resets
    /// status and is_counsellor on every matching entry in Heros and is_on on the first match in
    /// HeroValue. Finally it rebuilds the hero lists, shows the success message and closes.
    /// </summary>
    void FireHeroBack(object data)
    {
        for (int i = 0; i < mGlobalModel.mFormImg.Length; i++)
        {
            if (mGlobalModel.mFormImg[i].form_id == mGlobalModel.currentFormId)
            {
                if (mGlobalModel.mFormImg[i].pos1 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos1 = 0;
                }
                else if (mGlobalModel.mFormImg[i].pos2 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos2 = 0;
                }
                else if (mGlobalModel.mFormImg[i].pos3 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos3 = 0;
                }
                else if (mGlobalModel.mFormImg[i].pos4 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos4 = 0;
                }
                else if (mGlobalModel.mFormImg[i].pos5 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos5 = 0;
                }
                else if (mGlobalModel.mFormImg[i].pos6 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos6 = 0;
                }
                else if (mGlobalModel.mFormImg[i].pos7 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos7 = 0;
                }
                else if (mGlobalModel.mFormImg[i].pos8 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos8 = 0;
                }
                else if (mGlobalModel.mFormImg[i].pos9 == heroData.hero.hero_id)
                {
                    mGlobalModel.mFormImg[i].pos9 = 0;
                }
            }
        }
        // Writes the edited formation array back after the slot is cleared.
        mGlobalModel.SetFormData(mGlobalModel.mFormImg);

        for (int j = 0; j < mGlobalModel.Heros.Count; j++)
        {
            if (mGlobalModel.Heros[j].hero_id == heroData.hero.hero_id)
            {
                mGlobalModel.Heros[j].status = 0;
                mGlobalModel.Heros[j].is_counsellor = 0;
            }
        }

        for (int k = 0; k < mGlobalModel.HeroValue.Count; k++)
        {
            if (mGlobalModel.HeroValue[k].hero_id == heroData.hero.hero_id)
            {
                mGlobalModel.HeroValue[k].is_on = 0;
                break;
            }
        }
        mGlobalModel.SetAllHeroList();
        mGlobalModel.setHeroListData(mGlobalModel.Heros);
        mGlobalModel.SetJunShiArray(mGlobalModel.Heros);

        LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_fireSucBack"));
        Close();
    }

    /// <summary>
    /// Adds each item's flat attack, defense and hp values, plus the miss, hit, crit and cat
    /// property entries, to the running totals. Other property types are ignored, and an empty list
    /// changes nothing.
    /// </summary>
    void OnAddPower()
    {
        if (mCurHeroItem.Count > 0)
        {
            for (int i = 0; i < mCurHeroItem.Count; i++)
            {
                hero_panel_phy_att += mCurHeroItem[i].equip_phy_att;
                hero_panel_phy_def += mCurHeroItem[i].equip_phy_def;
                hero_panel_magic_att += mCurHeroItem[i].equip_magic_att;
                hero_panel_magic_def += mCurHeroItem[i].equip_magic_def;
                if (mCurHeroItem[i].property != null)
                {
                    for (int j = 0; j < mCurHeroItem[i].property.Length; j++)
                    {
                        mCurHeroAdd.Add(mCurHeroItem[i].property[j]);
                    }
                }
                
                for (int j = 0; j < mCurHeroAdd.Count; j++)
                {
                    switch (mCurHeroAdd[j].type)
                    {                        
                        case "equip_miss":
                            hero_panel_miss += mCurHeroAdd[j].num;
                            break;
                        case "equip_hit":
                            hero_panel_hit += mCurHeroAdd[j].num;
                            break;
                        case "equip_crit":
                            hero_panel_crit += mCurHeroAdd[j].num;
                            break;
                        case "equip_cat":
                            hero_panel_cat += mCurHeroAdd[j].num;
                            break;
                    }
                }                

                hero_panel_hp += mCurHeroItem[i].equip_hp;
            }
        }        
    }


    private UILabel mLblType1;
    private UILabel mLblType2;
    private UILabel mLblType3;
    private UILabel mLblType4;
    private UILabel mLblType5;
    private UILabel mLblType6;
    private UILabel mLblType7;
    private UILabel mLblType8;
    private UILabel mLblType9;

    /// <summary>
    /// Army skill caption and grid; the renderers are found under the grid once in Start.
    /// </summary>
    private UILabel mLblArmySkillTitle;
    private UIGrid mGridArmySkill;
    private UIGeneralsHeroArmySkillItemRenderer[] mHeroArmySkillItems;

    public bool isShowFire;

    /// <summary>
    /// Removing both observers first stops the models calling back into this popup. The caller's
    /// eventHandler then gets null, and the popup is removed. A nonzero fireHeroId clears the
    /// global selectHero.
    /// </summary>
    void Close() {
        if (mModel != null)
        {
            mModel.RemoveObserver("DownHero", FireHeroBack);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("updateHeroInfo", UpdateHeroInfo);
        }

        if (eventHandler != null)
        {
            eventHandler(null);
        }
        PopupManager.RemovePopup(gameObject, true);
        if (mModel.fireHeroId != 0)
        {
            mGlobalModel.selectHero = null;
        }
    }

    /// <summary>
    /// Set by Show; Close calls it with null.
    /// </summary>
    public EventHandler eventHandler;

    /// <summary>
    /// Set by Show; when true, the upgrade and look buttons can appear outside the "Camp" module.
    /// </summary>
    private bool isGodHero;
}
