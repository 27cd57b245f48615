/*
 * Shows one hero's detail popup and acts on that hero. Start looks up every label and button by
 * child path, sets the fixed captions and registers two model observers. It also wires the buttons
 * to fire, summon, upgrade preview and the Generals module. CommitData fills the popup from
 * heroData and XML tables, and must only run after heroData is assigned, either by UpdateHeroInfo
 * or by HeroData followed by an explicit CommitData. Firing is a two-step flow: OnClickFire asks
 * the model, and the model's "DownHero" notification runs FireHeroBack to clear local state. Close
 * unregisters both observers and notifies the owning GeneralsHeroPopup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
    internal class LGeneralsHeroPopup : LSharpBehaviour
    {
        #region 变量
        /// <summary>
        /// Hero record on display; CommitData, the fire flow and the tavern buttons all read it
        /// without a null check, so it must be set before any of them run.
        /// </summary>
        private GeneralsItemValue mHeroData;
        private GeneralsModel mModel;
        private GlobalModel mGlobalModel;
        private TavernModel mTavernModel;

        //按钮
        private UIButton mBtnClose;                                     //关闭按钮
        private UIButton mBtnAdd;          //添加按钮
        private UIButton mBtnFire;                                      //解雇按钮
        private UIButton mBtnRecuilt;                                   //招回英雄
        private UIButton mBtnLook;                                      //查看战力
        private UIButton mBtnUp;                                        //升星按钮
        private UIButton mBtnReCall;                                    //召回单挑武将
        private UISprite mSpJobName;                             //职业名
        /// <summary>
        /// Equipment of the displayed hero, summed by OnAddPower; SetCurHeroItem stores it with
        /// "as", so anything other than a List&lt;ItemValue&gt; becomes null here.
        /// </summary>
        private List<ItemValue> mCurHeroItem;
        /// <summary>
        /// Collects the property entries of the equipped items so OnAddPower can match them by type
        /// string.
        /// </summary>
        private List<BasepropertyValue> mCurHeroAdd;


        private UIProgressBar mProgress;
        private UIHeroBodyItemRenderer mHeroBody;
        private UILabel mLblCharacteristic;	     //武将特性
        private UILabel mLblExpertise;	             //技
        private UILabel mLblExpertiseName;    	     //技名
        private UILabel mLblHeroCombination;   	 //英雄组合
        private UILabel mLblSkillInfo;	             //将领特技
        private UILabel mLblSkillName;	             //英雄技能名
        private UILabel mLblPhysicalAttack;	         //物理攻击
        private UILabel mLblPhysicalDefense;	     //物理防御
        private UILabel mLblSpellAttack;	         //术法攻击
        private UILabel mLblSpellDefense;	         //术法防御
        private UILabel mLblSoldiersMax;	         //兵力最大
        private UILabel mLblHit;	                 //命中率
        private UILabel mLblDodge;	                 //闪避率
        private UILabel mLblCrit;	                 //暴击率
        private UILabel mLblCounterAttack;	         //反击率
        private UILabel mLblBottomHeroName;	         //下方英雄名称
        private UILabel mLblHeroLv;	                 //英雄等级
        private UILabel mLblNumber;	                 //列表武将当前升级需要的总经验 和 现有经验
        private UILabel mLblCommander;	             //统率
        private UILabel mLblStrength;	             //武力
        private UILabel mLblIntelligence;	         //智力
        private UILabel mLblCommanderName;	         //统率名
        private UILabel mLblStrengthName;	         //武力
        private UILabel mLblIntelligenceName;	     //智力
        private UILabel mLblSkillName1;
        private UILabel mLblSkillName2;	             //英雄技能2名
        private UILabel mLblSkillShow1;	             //英雄技能1描述
        private UILabel mLblSkillShow2;	             //英雄技能2描述
        private UILabel mLblQuality;
        private UILabel mLblSkillBg;
        /// <summary>
        /// Running totals that OnAddPower adds to from equipment; they start at zero and are only
        /// ever increased in this class.
        /// </summary>
        private float hero_panel_phy_att;
        private float hero_panel_phy_def;
        private float hero_panel_magic_att;
        private float hero_panel_magic_def;
        private float hero_panel_hp = 0;
        private float hero_panel_miss;
        private float hero_panel_hit;
        private float hero_panel_crit;
        private float hero_panel_cat;



        //新加
        private UILabel mLblTitle;
        /// <summary>
        /// Captions for the nine stat values; their texts are set once in Start from language keys
        /// and never change afterwards.
        /// </summary>
        private UILabel mLblType1;
        private UILabel mLblType2;
        private UILabel mLblType3;
        private UILabel mLblType4;
        private UILabel mLblType5;
        private UILabel mLblType6;
        private UILabel mLblType7;
        private UILabel mLblType8;
        private UILabel mLblType9;
        #endregion

        /// <summary>
        /// Owning popup wrapper, passed in through InitLSharp; CommitData reads its isShowFire and
        /// Close reads its eventHandler.
        /// </summary>
        private GeneralsHeroPopup mMain;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // "as" leaves mMain null when data is not a GeneralsHeroPopup, and CommitData and
            // Close would then fail when they dereference it.
            mMain = data as GeneralsHeroPopup;
        }
        protected override void Start()
        {
            // Starts observing before any data arrives, so a later "updateHeroInfo" broadcast
            // redraws the popup; Close removes both observers, and the two calls must stay paired.
            mModel = ModelManager.GetModel<GeneralsModel>();
            mModel.AddObserver("DownHero", FireHeroBack);
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mGlobalModel.AddObserver("updateHeroInfo", UpdateHeroInfo);
            mTavernModel = ModelManager.GetModel<TavernModel>();
            // Every widget is found by its path under this transform, so renaming a child in the
            // prefab breaks the lookup for that widget.
            this.mBtnClose = UnityHelper.GetButton(transform, "close");
            EventDelegate.Add(this.mBtnClose.onClick, Close);
            mCurHeroAdd = new List<BasepropertyValue>();

			this.mSpJobName = UnityHelper.GetSprite(transform, "right/bottom/jobName");
			// Tapping the class-type sprite opens a scrolling text popup built from two language
			// entries.
			UIEventListener.Get(mSpJobName.gameObject).onClick = this.ClickSeeJob;

			this.mLblCharacteristic = UnityHelper.GetLabel(transform, "left/CharacteristicLbl");
            this.mLblExpertise  = UnityHelper.GetLabel(transform, "left/ExpertiseLbl");
			this.mLblExpertiseName = UnityHelper.GetLabel(transform, "left/ExpertiseName");
			this.mLblHeroCombination   = UnityHelper.GetLabel(transform, "left/HeroCombinationLbl");
			this.mLblSkillInfo = UnityHelper.GetLabel(transform, "left/SkillInfoLbl");
            this.mLblSkillName = UnityHelper.GetLabel(transform, "left/skillName");
            this.mLblSkillBg = UnityHelper.GetLabel(transform, "left/skill");
            // Static captions are filled here once, not in CommitData, because they do not depend
            // on the hero.
            mLblSkillBg.text = XmlModel.GetLanguage("generalsHeroPopu_skilltitleBg");

			this.mLblPhysicalAttack = UnityHelper.GetLabel(transform, "left/PhysicalAttackLbl");
            this.mLblPhysicalDefense = UnityHelper.GetLabel(transform, "left/PhysicalDefenseLbl");
			this.mLblSpellAttack = UnityHelper.GetLabel(transform, "left/SpellAttackLbl");
            this.mLblSpellDefense = UnityHelper.GetLabel(transform, "left/SpellDefenseLbl");
			this.mLblSoldiersMax  = UnityHelper.GetLabel(transform, "left/SoldiersMaxLbl");
			this.mLblHit     = UnityHelper.GetLabel(transform, "left/HitLbl");
			this.mLblDodge   = UnityHelper.GetLabel(transform, "left/DodgeLbl");
			this.mLblCrit    = UnityHelper.GetLabel(transform, "left/CritLbl");
			this.mLblCounterAttack = UnityHelper.GetLabel(transform, "left/CounterattackLbl");

            mLblTitle = UnityHelper.GetLabel(transform, "title");
            mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_xiangxi");

			this.mLblSkillName1 = UnityHelper.GetLabel(transform, "left/skillName1");
			this.mLblSkillName2 = UnityHelper.GetLabel(transform, "left/skillName2");
			this.mLblSkillShow1  = UnityHelper.GetLabel(transform, "left/skillShow1");
			this.mLblSkillShow2  = UnityHelper.GetLabel(transform, "left/skillShow2");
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


			this.mLblBottomHeroName  = UnityHelper.GetLabel(transform, "right/heroNameLbl");
			this.mLblHeroLv  = UnityHelper.GetLabel(transform, "right/bottom/HeroLvLbl");
			this.mLblNumber  = UnityHelper.GetLabel(transform, "right/bottom/ProgressBar/numberLbl");

			this.mBtnAdd = UnityHelper.GetButton(transform, "right/bottom/Button");
            EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);
            mBtnFire = UnityHelper.GetButton(transform, "Btn_fire");
            EventDelegate.Add(mBtnFire.onClick, OnClickFire);
            // Each action button's caption comes from its child "Label" and is localised here,
            // before visibility is decided in CommitData.
            UnityHelper.GetLabel(mBtnFire, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_fire");
            mBtnRecuilt = UnityHelper.GetButton(transform, "Btn_recuilt");
            // The summon, upgrade and recall buttons all share OnClickHeoControll; only their
            // visibility rules in CommitData differ.
            EventDelegate.Add(mBtnRecuilt.onClick, OnClickHeoControll);
            UnityHelper.GetLabel(mBtnRecuilt, "Label").text = XmlModel.GetLanguage("tavern_summon");
            mBtnLook = UnityHelper.GetButton(transform, "Btn_look");
            EventDelegate.Add(mBtnLook.onClick, OnClickLook);
            UnityHelper.GetLabel(mBtnLook, "Label").text = XmlModel.GetLanguage("tavern_upLook");
            mBtnUp = UnityHelper.GetButton(transform, "Btn_up");
            EventDelegate.Add(mBtnUp.onClick, OnClickHeoControll);
            UnityHelper.GetLabel(mBtnUp, "Label").text = XmlModel.GetLanguage("tavern_up");
            mBtnReCall = UnityHelper.GetButton(transform, "Btn_recallcack");
            EventDelegate.Add(mBtnReCall.onClick, OnClickHeoControll);
            UnityHelper.GetLabel(mBtnReCall, "Label").text = XmlModel.GetLanguage("tavern_recall");
            this.mLblCommander = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/CommanderLbl");
			// Only the commander value label reacts to taps; it shows an explanatory alert.
			UIEventListener.Get(mLblCommander.gameObject).onClick = this.ClickShowText;
			this.mLblStrength = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/StrengthLbl");
			this.mLblIntelligence  = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/IntelligenceLbl");
			this.mLblCommanderName = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/name1");
			this.mLblStrengthName = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/name2");
			this.mLblIntelligenceName  = UnityHelper.GetLabel(transform, "right/bottom/heroInfo/name3");
			this.mProgress = UnityHelper.Get<UIProgressBar>(transform, "right/bottom/ProgressBar/progressBar");
            mLblQuality = UnityHelper.GetLabel(transform, "right/bottom/lbQuality");
			this.mHeroBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "right/HeroBodyItemRender");
			// A fresh empty list replaces any earlier value, so equipment sent through
			// SetCurHeroItem has to arrive after Start to be kept.
			mCurHeroItem = new List<ItemValue>();
            
        }

		private void ClickSeeJob (GameObject go)
		{
			// Both the text and the title come from language keys, so the popup is fixed and does
			// not depend on the hero's class.
			LabelScrollPopup.Show (XmlModel.GetLanguage ("generalsHeroPopu_jobShow"),XmlModel.GetLanguage ("generalsHeroPopu_job"));
		}

        /// <summary>
        /// Observer callback for "updateHeroInfo" and the usual entry point: it stores the hero and
        /// redraws at once.
        /// </summary>
        public void UpdateHeroInfo(object data)
        {
            heroData = data as GeneralsItemValue;
            CommitData();
        }
        public GeneralsItemValue heroData
        {
            get { return mHeroData; }
            set { mHeroData = value; }
        }
        /// <summary>
        /// Stores the hero without redrawing; call CommitData afterwards to refresh the display.
        /// </summary>
        public void HeroData(object data)
        {
            mHeroData = data as GeneralsItemValue;            
        }       
        private void ClickShowText(GameObject go)
        {
            // Language strings hold a literal backslash-n pair, which is turned into a real
            // newline before display.
            string str = XmlModel.GetLanguage("generalsHeroPopu_textShow").Replace("\\n","\n");
            Alert.Show(str, "",1);
        }
        /// <summary>
        /// Redraws everything from heroData: static XML for the hero, speciality, skill and fates,
        /// and model calculations for experience, stats and attributes.
        /// </summary>
        public void CommitData()
        {
            // The XmlHero row, keyed by hero_id, supplies name, description, class, base stats,
            // fates and maximum star count; like the speciality and fate rows, it is used without
            // a null check.
            XmlHero item = XmlModel.Get("XmlHero", heroData.hero.hero_id) as XmlHero;   
            mLblCharacteristic.text=XmlModel.GetLanguage("generalsHeroPopup_characteristic")+"[352F07]"+ item.details+"[-]";
            // The fire button is shown or hidden by the owning popup, independently of the tavern
            // rules below.
            mBtnFire.gameObject.SetActive(mMain.isShowFire);
            
            XmlSpeciality specialityData = XmlModel.Get("XmlSpeciality",item.stunt) as XmlSpeciality;
            mLblExpertise.text = specialityData.stunt;
            mLblExpertiseName.text = XmlModel.GetLanguage("generalsHeroPopu_expertise")+":";
            mLblHeroCombination.text = XmlModel.GetLanguage("generalsHeroPopu_heroCombination");
            
            XmlSkill skillData = XmlModel.Get("XmlSkill", heroData.hero.skill_id) as XmlSkill;
            if (skillData != null)
            {
                // Skill level picks which client value fills the description placeholder. Levels 4
                // to 6 share client_4, and any other level leaves the previous text in place. For
                // example, skill_lv 2 with client_2 of 150 formats details with 150 / 10.
                switch (heroData.hero.skill_lv)
                {
                    case 1:
                        this.mLblSkillInfo.text = string.Format(skillData.details, skillData.client_1 / 10);
                        this.mLblSkillName.text = skillData.name;
                        break;
                    case 2:
                        this.mLblSkillInfo.text = string.Format(skillData.details, skillData.client_2 / 10);
                        this.mLblSkillName.text = skillData.name;
                        break;
                    case 3:
                        this.mLblSkillInfo.text = string.Format(skillData.details, skillData.client_3 / 10);
                        this.mLblSkillName.text = skillData.name;
                        break;
                    case 4:
                    case 5:
                    case 6:
                        this.mLblSkillInfo.text = string.Format(skillData.details, skillData.client_4 / 10);
                        this.mLblSkillName.text = skillData.name;
                        break;
                }
            }
            this.mLblBottomHeroName.text = item.name;
            mSpJobName.spriteName = item.arms_id.ToString();
            this.mLblHeroLv.text = heroData.hero.level.ToString();
            this.mLblNumber.text = heroData.hero.exp.ToString();
            // Multiplying by 1f forces floating division. For example, exp 300 against
            // AllExp(level, star) of 1200 gives a fill of 0.25.
            mProgress.value = (heroData.hero.exp * 1f) / mModel.AllExp(heroData.hero.level,heroData.hero.star);
           
            // The nine entries are read in label order from physical attack to counter-attack and
            // floored, so 12.9 shows as 12.
            var allTypeNum = mGlobalModel.GetAllDataTypeNum(heroData.hero);
            this.mLblPhysicalAttack.text   = Mathf.FloorToInt(allTypeNum[0]).ToString();
            this.mLblPhysicalDefense.text    = Mathf.FloorToInt(allTypeNum[1]).ToString();
            this.mLblSpellAttack.text    = Mathf.FloorToInt(allTypeNum[2]).ToString();
            this.mLblSpellDefense.text   = Mathf.FloorToInt(allTypeNum[3]).ToString();
            this.mLblSoldiersMax.text    = Mathf.FloorToInt(allTypeNum[4]).ToString();
            this.mLblHit.text            = Mathf.FloorToInt(allTypeNum[5]).ToString();
            this.mLblDodge.text          = Mathf.FloorToInt(allTypeNum[6]).ToString();
            this.mLblCrit.text           = Mathf.FloorToInt(allTypeNum[7]).ToString();
            this.mLblCounterAttack.text  = Mathf.FloorToInt(allTypeNum[8]).ToString();

            var heroCultureData = mModel.GetCurHeroCultureData(heroData);
            // For heroes with status 2, the base quality and star from XmlHero feed SLGMath.Total
            // instead of the hero's own values. The culture bonus at index 0, 1 or 2 is then added
            // to commander, strength and intelligence.
            this.mLblCommander.text         = (SLGMath.Total(item.commander, heroData.hero.status==2 ? item.quality_id : heroData.hero.quality_id, 0, (heroData.hero.status==2 ? item.star : heroData.hero.star))+heroCultureData[0]).ToString();
            this.mLblCommanderName.text     = XmlModel.GetLanguage("generalsHeroPopu_commanders");
            this.mLblStrength.text          = (SLGMath.Total(item.strength, heroData.hero.status==2 ? item.quality_id : heroData.hero.quality_id, 0,(heroData.hero.status==2 ? item.star : heroData.hero.star))+heroCultureData[1]).ToString();
            this.mLblStrengthName.text      = XmlModel.GetLanguage("generalsHeroPopu_strengths");
            this.mLblIntelligence.text      = (SLGMath.Total(item.intelligence, heroData.hero.status==2 ? item.quality_id : heroData.hero.quality_id, 0, (heroData.hero.status==2 ? item.star : heroData.hero.star))+heroCultureData[2]).ToString();
            this.mLblIntelligenceName.text  = XmlModel.GetLanguage("generalsHeroPopu_intelligences");
            // Adds the equipment bonuses into the panel totals after the labels are set; the
            // labels above do not include these totals.
            OnAddPower();
            // The quality label indexes XmlHero.QUALITY directly by quality_id cast to int.
            mLblQuality.text = XmlHero.QUALITY[(int) heroData.hero.quality_id];
            var itme1 = XmlModel.Get("XmlFate", item.group_1_id) as XmlFate;
            var itme2 = XmlModel.Get("XmlFate", item.group_2_id) as XmlFate;
            bool isHave = false;
            bool isHave1 = false;
            // A fate counts as owned when its id appears in ZuheSkill(); the search stops at the
            // first match. ZuheSkill() is called again on each pass.
            for (int i = 0; i < mGlobalModel.ZuheSkill().Count; i++)
            {
                if (mGlobalModel.ZuheSkill()[i] == item.group_1_id)
                {
                    isHave = true;
                    break;
                }
            }
            for (int i = 0; i < mGlobalModel.ZuheSkill().Count; i++)
            {
               if (mGlobalModel.ZuheSkill()[i] == item.group_2_id)
                {
                    isHave1 = true;
                    break;
                }
            }
            this.mLblSkillName1.text = itme1.name;
            // Fates the player owns are drawn at full opacity and the others at half opacity, so
            // both are always listed.
            this.mLblSkillName1.alpha = isHave ? 1 : 0.5f;
            this.mLblSkillShow1.text = itme1.details;
            this.mLblSkillShow1.alpha = isHave ? 1 : 0.5f;
            this.mLblSkillName2.text = itme2.name;
            this.mLblSkillName2.alpha = isHave1 ? 1 : 0.5f;
            this.mLblSkillShow2.text = itme2.details;
            this.mLblSkillShow2.alpha = isHave1 ? 1 : 0.5f;
            mHeroBody.Data = heroData;
            // Tavern buttons appear only inside the "Tavern" module, chosen by status: 2 shows
            // summon, 1 shows upgrade and preview, 0 shows recall.
            mBtnRecuilt.gameObject.SetActive(ModuleManager.Current != null && ModuleManager.Current.name== "Tavern" &&heroData.hero.status==2);
            // Upgrading is disabled at or above star_max, and also at star 3 to 5 while the level
            // is below 60. For example, star 4 at level 59 is disabled, while star 4 at level 60
            // with star_max 6 is enabled.
            if (heroData.hero.star >= item.star_max ||(heroData.hero.star >=3&& heroData.hero.star <= 5 && heroData.hero.level<60))
            {
                mBtnUp.isEnabled = false;
            }
            else
            {
                mBtnUp.isEnabled = true;
            }
            mBtnUp.gameObject.SetActive(ModuleManager.Current != null && ModuleManager.Current.name == "Tavern" && heroData.hero.status == 1);
            mBtnLook.gameObject.SetActive(ModuleManager.Current != null && ModuleManager.Current.name == "Tavern" && heroData.hero.status == 1);
            mBtnReCall.gameObject.SetActive(ModuleManager.Current != null && ModuleManager.Current.name == "Tavern" && heroData.hero.status == 0);

        }
        //跳转武将升星界面
        private void OnClickAdd()
        {
            // Inside the Generals module this switches its controller to tab index 1; from
            // anywhere else it opens that module. The popup closes in both cases.
            if (ModuleManager.Current != null &&ModuleManager.Current.name=="Generals")
            {
                ModuleManager.Current.GetComponent<GeneralsController>().selectIndex = 1;
            }
            else
            {
                ModuleManager.Show("Generals",false);
            }
            Close();
        }
        public void SetCurHeroItem(object data)
        {
            // Equipment list used by OnAddPower during the next CommitData.
            mCurHeroItem = data as List<ItemValue>;//将领装备
        }
        /// <summary>
        /// 解雇英雄
        /// </summary>
        private void OnClickFire()
        {
            // Firing is blocked while any training entry for this hero has a nonzero ctime still
            // later than TimeHelper.ticks. An entry with ctime 0, or one already past, does not
            // block.
            bool isTraining = false;
            for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
            {
                if (mGlobalModel.AllTraingData[i].hero_id == heroData.hero.hero_id)
                {
                    if (mGlobalModel.AllTraingData[i].ctime - TimeHelper.ticks > 0 && mGlobalModel.AllTraingData[i].ctime!=0)
                    {
                        isTraining = true;
                        break;
                    }
                }
            }
            if (!isTraining)
            {
                // The warning text is the stronger one when the hero still has items from
                // GetItemByHeroID or entries from GetFuWenByHeroID.
                string str = mGlobalModel.GetItemByHeroID(heroData.hero.hero_id).Count > 0||mGlobalModel.GetFuWenByHeroID(heroData.hero.hero_id).Count>0 ? XmlModel.GetLanguage("generalsHeroPopu_fireTip") : XmlModel.GetLanguage("generalsHeroPopu_fireShow");
                Alert.Show(str,"", 3,null, detail =>
                {
                    // Only choice 1 of the three-option alert sends the request; the outcome
                    // returns through the "DownHero" observer, which runs FireHeroBack.
                    if (detail == 1)
                    {
                        mModel.FireHero(heroData.hero.hero_id);
                    }
                });
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_onTraningShow"));
            }
        }
        /// <summary>
        /// 招回英雄
        /// </summary>
        private void OnClickHeoControll()
        {
            // Shared by the summon, upgrade and recall buttons; it passes the hero id and the
            // XmlHero if_godhero flag to the tavern summon view, then closes.
            var itme = XmlModel.Get("XmlHero", heroData.hero.hero_id) as XmlHero;
            mTavernModel.OpenSummonView (heroData.hero.hero_id,itme.if_godhero);
            Close();
        }
        private void OnClickLook()
        {
            // Opens the upgrade preview for the same hero without closing this popup.
            TavernHeroUpLookPopup.Show(heroData);
        }
        /// <summary>
        /// 解雇成功
        /// </summary>
        /// <param name="data"></param>
        private void FireHeroBack(object data)
        {
            // Runs when the model reports a fired hero. In the formation matching currentFormId,
            // the else-if chain clears only the first of pos1 to pos9 that holds this hero,
            // setting it to 0. SetFormData then writes the array back.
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
            mGlobalModel.SetFormData(mGlobalModel.mFormImg);

            // Every matching hero entry is reset to status 0 and loses its counsellor flag; in
            // HeroValue only the first match has is_on cleared.
            for (int j = 0; j < mGlobalModel.Heros.Count; j++)
            {
                if (mGlobalModel.Heros[j].hero_id == heroData.hero.hero_id)
                {
                    mGlobalModel.Heros[j].status = 0;
                    mGlobalModel.Heros[j].is_counsellor = 0;
                }
            }
            for (int i = 0; i < mGlobalModel.HeroValue.Count; i++)
            {
                if (mGlobalModel.HeroValue[i].hero_id == heroData.hero.hero_id)
                {
                    mGlobalModel.HeroValue[i].is_on = 0;
                    break;
                }
            }
            // The derived hero lists are rebuilt after the status changes above, so they reflect
            // the fired hero.
            mGlobalModel.SetAllHeroList();
            mGlobalModel.setHeroListData(mGlobalModel.Heros);
            mGlobalModel.SetJunShiArray(mGlobalModel.Heros);
			LabelAlert.Show (XmlModel.GetLanguage("generalsHeroPopu_fireSucBack"));
            Close();
        }

        private void OnAddPower()
        {
            // Adds each equipped item's attack, defence and hp into the panel totals. Its property
            // entries are appended to mCurHeroAdd, which is then scanned for the four bonus type
            // strings miss, hit, crit and cat; other types are ignored. An empty list changes
            // nothing.
            if (mCurHeroItem.Count > 0)
            {
                for (int i = 0; i < mCurHeroItem.Count; i++)
                {
                    this.hero_panel_phy_att += mCurHeroItem[i].equip_phy_att;
                    this.hero_panel_phy_def += mCurHeroItem[i].equip_phy_def;
                    this.hero_panel_magic_att += mCurHeroItem[i].equip_magic_att;
                    this.hero_panel_magic_def += mCurHeroItem[i].equip_magic_def;
                    for (int x = 0; x < mCurHeroItem[i].property.Length; x++)
                    {
                        this.mCurHeroAdd.Add(mCurHeroItem[i].property[x]);
                    }
                    for (int j = 0; j < mCurHeroAdd.Count; j++)
                    {
                        switch (mCurHeroAdd[j].type)
                        {
                            case "equip_miss":
                                hero_panel_miss += mCurHeroAdd[j].num;
                                break;
                            case "equip_hit":
                                this.hero_panel_hit += mCurHeroAdd[j].num;
                                break;
                            case "equip_crit":
                                this.hero_panel_crit += mCurHeroAdd[j].num;
                                break;
                            case "equip_cat":
                                this.hero_panel_cat += mCurHeroAdd[j].num;
                                break;
                        }
                    }
                    this.hero_panel_hp += mCurHeroItem[i].equip_hp;
                }
            }
        }


        private void Close()
        {          
            // The observers are removed only when their model was resolved, matching the
            // registrations made in Start.
            if (mModel!=null) {
                mModel.RemoveObserver("DownHero", FireHeroBack);
            }
            if (mGlobalModel!=null)
            {
                mGlobalModel.RemoveObserver("updateHeroInfo", UpdateHeroInfo);
            }
       

            // The owner's eventHandler is invoked with null before the popup's game object is
            // removed.
            if (mMain.eventHandler != null)
            {
                mMain.eventHandler.Invoke(null);
            }
            PopupManager.RemovePopup(gameObject);
            // After a fire, fireHeroId is nonzero, and the global hero selection is cleared so
            // nothing keeps pointing at the removed hero.
            if (mModel.fireHeroId != 0)
            {
                mGlobalModel.selectHero = null;
            }
        }
    }
}
