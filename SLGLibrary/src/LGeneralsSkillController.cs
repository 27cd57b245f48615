/*
 * Drives a hero skill screen in Unity: it fills a scrollable hero head list from the global
 * model's hero collection and shows the focused hero's skill, speciality, four talent slots and
 * power. The focused hero is GlobalModel.selectHero, or the first entry of mHeroCollection when
 * that is null, and most methods work that hero out again inline. Start registers four
 * GeneralsModel observers, which OnDestroy removes, and looks up the child widgets by path. When
 * the model has no SkillViewData, Start also asks for the screen data, which comes back through
 * OnOpenViewCallBack. SetLabelText and setGridTalentData are the shared refresh steps, run after a
 * head click, a talent update, a skill level change or a hero detail callback.
 */
using System;
using UnityEngine;

namespace SLGLibrary
{
    /// <summary>
    /// 武将技能界面控制器
    /// </summary>
    internal class LGeneralsSkillController : LSharpBehaviour
    {
        #region 数据

        /// <summary>
        /// MVC模型
        /// </summary>
        private GeneralsModel mModel;
        /// <summary>
        /// MVC全局模型
        /// </summary>
        private GlobalModel mGlobalModel;
        /// <summary>
        /// 武将头像数据列表
        /// </summary>
        private UIListContent mListContent;
        /// <summary>
        /// 技能加成名
        /// </summary>
        private UILabel mLblSkill;
        /// <summary>
        /// 技能加成效果描述
        /// </summary>
        private UILabel mLblSkillDesc;
        /// <summary>
        /// 技能加品质
        /// </summary>
        private UILabel mLblQuality;
        /// <summary>
        /// 技能名
        /// </summary>
        private UILabel mLblHeroName;
        /// <summary>
        /// 技能等级
        /// </summary>
        private UILabel mLblLevel;
        /// <summary>
        /// 技能冷却回合数
        /// </summary>
        private UILabel mLblRouns;
        /// <summary>
        /// 技能加成效果数值
        /// </summary>
        private UILabel mLblShowDecs;
        /// <summary>
        /// 武将当前拥有的加成
        /// </summary>
        private string[] mStr;
        /// <summary>
        /// 潜能按钮
        /// </summary>
        private UIButton mBtnTalent;
        /// <summary>
        /// 技能升级按钮
        /// </summary>
        private UIButton mBtnTufei;
        /// <summary>
        /// 更换技能按钮
        /// </summary>
        private UIButton mBtnChangeSkill;
        /// <summary>
        /// 当前剩余潜能次数
        /// </summary>
        private UILabel mCurrentNum;
        /// <summary>
        /// 武将加成格子组
        /// </summary>
        private UIGeneralsTalentHeadItemRenderer[] mHeads;
        /// <summary>
        /// 当前武将战力
        /// </summary>
        private UILabel mLblPower;
        /// <summary>
        /// 所有武将战力
        /// </summary>
        private UILabel mLblAllPower;
        /// <summary>
        /// 经验
        /// </summary>
        private UILabel mLblExp;
        /// <summary>
        /// 熟练度
        /// </summary>
        private UILabel mLblShuLian;
        /// <summary>
        /// 精灵头像
        /// </summary>
        private UISprite mSkillHead;
        /// <summary>
        /// 精灵边界框
        /// </summary>
        private UISprite mSpBorder;
        /// <summary>
        /// 精灵边界背景
        /// </summary>
        private UISprite mSpIconBg;
        /// <summary>
        /// 经验等级
        /// </summary>
        private XmlSkillLevelUp levelXml;

        /// <summary>
        /// 特技
        /// </summary>
        private UILabel mLblStunt;
        /// <summary>
        /// 当前技能
        /// </summary>
        private UILabel mLblCurSkill;
        /// <summary>
        /// 潜能
        /// </summary>
        private UILabel mLblTalent;
        /// <summary>
        /// 战力
        /// </summary>
        private UILabel mLblZhan;
        /// <summary>
        /// 上限
        /// </summary>
        private UILabel mLblAllZhan;
        /// <summary>
        /// 熟练度
        /// </summary>
        private UILabel mLblShuXian;
        /// <summary>
        /// 冷去
        /// </summary>
        private UILabel mLblLengQue;
        /// <summary>
        /// 当前效果
        /// </summary>
        private UILabel mLblXiao;
        /// <summary>
        /// Prefab loaded in Start that ShowLabel instantiates for each floating text, parented
        /// under mTextPanel and driven by its UIBattleLabel component.
        /// </summary>
        private GameObject mLabelPrefab;
        private UIPanel mTextPanel;

        /// <summary>
        /// Arrows beside the head list. Start hides the left arrow and sets the right one from the
        /// item count. After that, DragScrollView toggles both from the scroll position.
        /// </summary>
        private UISprite mSpLeft;
        private UISprite mSpRight;

        /// <summary>
        /// leftNum is set to -365 in Start and is the local x at or above which the list counts as
        /// being at its left end. rightNum is recomputed from the scroll bounds each time scrolling
        /// stops.
        /// </summary>
        private float leftNum;
        private float rightNum;

        /// <summary>
        /// The scroll view's stop event runs DragScrollView. mBtnLook opens the skill preview
        /// through OnClickLook.
        /// </summary>
        private UIListScrollView mScrollView;
        private UIButton mBtnLook;
        #endregion

        #region 初始化

        /// <summary>
        /// Only forwards to the base class; all setup happens in Start.
        /// </summary>
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        /// <summary>
        /// 使用此委托初始化
        /// </summary>
        protected override void Start()
        {
            // These observer names and handlers must match the RemoveObserver calls in OnDestroy,
            // so the callbacks stop once the controller is destroyed.
            mModel = ModelManager.GetModel<GeneralsModel>();
            mModel.AddObserver("SkillTuFei", UpdateSkillDesc);
            mModel.AddObserver("updatetalent", OnUpdateTalentBack);
            mModel.AddObserver("OpenSkillView", OnOpenViewCallBack);
            mModel.AddObserver("OpenHeroDetail", OpenHeroDetail);
            mGlobalModel = ModelManager.GetModel<GlobalModel>();

            //==============武将头像列表
            mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");
            // Arrow visibility is refreshed only when the list stops moving, not during the drag.
            mScrollView.onStoppedMoving = DragScrollView;
            mListContent = UnityHelper.Get<UIListContent>(transform, "HeadPanel/ScrollView/ListContent");
            //添加渲染器
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
            //添加返回函数
            mListContent.eventHandler = OnClickHeroHead;
            //设置数据
            for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
            {
                // With no hero chosen yet, the first hero is marked selected, which matches the
                // first-entry fallback used everywhere else. The isLight and isTraning flags of
                // every hero are reset each time the screen opens.
                if (mGlobalModel.selectHero == null)
                {
                    if (i == 0)
                    {
                        (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = true;
                    }
                }
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
                (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;
            }
            // The flags are set before DataProvider is assigned, so the list is given the reset
            // state.
            mListContent.DataProvider = mGlobalModel.mHeroCollection;
            mListContent.InvalidAnimateNow();
            leftNum = -365;
            // Talent slot renderers are gathered from the Buttom/Grid children. This loop and
            // setGridTalentData both use indexes 0 to 3, so the grid must hold at least four of
            // them.
            mHeads = UnityHelper.GetObject(transform, "Buttom/Grid").GetComponentsInChildren<UIGeneralsTalentHeadItemRenderer>();
            for (int i = 0; i < 4; i++)
            {
                mHeads[i].eventHandler = OnClickShow;
            }
            mLblSkillDesc = UnityHelper.GetLabel(transform, "HeroDecs/LabelShow/lblSkillDesc");
            mLblSkill = UnityHelper.GetLabel(transform, "HeroDecs/LabelShow/lblSkill");
            mLblQuality = UnityHelper.GetLabel(transform, "CurrentSkill/heroQuality");
            mLblHeroName = UnityHelper.GetLabel(transform, "CurrentSkill/skillName");
            mLblLevel = UnityHelper.GetLabel(transform, "CurrentSkill/lvNum");
            mLblRouns = UnityHelper.GetLabel(transform, "CurrentSkill/faDongNum");
            mLblShowDecs = UnityHelper.GetLabel(transform, "CurrentSkill/ScrollView/showDecs");
            mSkillHead = UnityHelper.GetSprite(transform, "CurrentSkill/SkillHead");
            mCurrentNum = UnityHelper.GetLabel(transform, "HeroDecs/LabelShow/lblTalentDesc");
            mLblPower = UnityHelper.GetLabel(transform, "Buttom/power/Label");
            mLblAllPower = UnityHelper.GetLabel(transform, "Buttom/allPower/Label");
            // The total power label is filled here and later read back with int.Parse in
            // UpdateSkillDesc to work out the change, so its text has to stay a plain integer.
            mLblAllPower.text = mGlobalModel.setAllPower().ToString();
            mLblExp = UnityHelper.GetLabel(transform, "CurrentSkill/shuLianNum");
            mLblShuLian = UnityHelper.GetLabel(transform, "CurrentSkill/shuLian");
            //====================按钮设置======================
            mBtnTalent = UnityHelper.GetButton(transform, "HeroDecs/Talent");
            EventDelegate.Add(mBtnTalent.onClick, OnClickTalent);
            // Button captions are looked up by key in the language table.
            UnityHelper.GetLabel(mBtnTalent, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_chongxiu");
            mBtnTufei = UnityHelper.GetButton(transform, "CurrentSkill/skillUp");
            EventDelegate.Add(mBtnTufei.onClick, OnClickTufei);
            UnityHelper.GetLabel(mBtnTufei, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_tufeis");
            mBtnChangeSkill = UnityHelper.GetButton(transform, "CurrentSkill/change");
            EventDelegate.Add(mBtnChangeSkill.onClick, OnChangeSkill);
            UnityHelper.GetLabel(mBtnChangeSkill, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_changskill");
            // CheckFlag over the global item list decides the flag on the change-skill button.
            // OnChangeSkill clears the flag, and OnClickHeroHead checks it again.
            if (mModel.CheckFlag(mGlobalModel.Items))
            {
                CityController.AddFlag(mBtnChangeSkill.transform, 67, 30, "flag");
            }
            mBtnLook = UnityHelper.GetButton(transform, "CurrentSkill/Look");
            EventDelegate.Add(mBtnLook.onClick, OnClickLook);
            mSpBorder = UnityHelper.GetSprite(transform, "CurrentSkill/Border");
            mSpIconBg = UnityHelper.GetSprite(transform, "CurrentSkill/IconBg");
            //设定初始值
            SetLabelText(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
            // talent_id_arr is an underscore-joined id list. For example, "3_7" splits into two
            // ids, so setGridTalentData fills two slots and marks the other two as empty.
            mStr = (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.talent_id_arr.Split('_');
            setGridTalentData(mStr);
            //================Labels=========================
            mLblStunt = UnityHelper.GetLabel(transform, "HeroDecs/heroStunt/Label");
            mLblStunt.text = XmlModel.GetLanguage("generalsHeroPopu_expertise");
            mLblCurSkill = UnityHelper.GetLabel(transform, "CurrentSkill/Title");
            mLblCurSkill.text = XmlModel.GetLanguage("generalsHeroPopu_curSkill");
            mLblTalent = UnityHelper.GetLabel(transform, "HeroDecs/LabelShow/lblTalent");
            mLblTalent.text = XmlModel.GetLanguage("generalsHeroPopu_curTalent");
            mLblZhan = UnityHelper.GetLabel(transform, "Buttom/allPower/zhan");
            mLblZhan.text = XmlModel.GetLanguage("arena_power");
            mLblAllZhan = UnityHelper.GetLabel(transform, "Buttom/power/all");
            mLblAllZhan.text = XmlModel.GetLanguage("generalsHeroPopu_allMax");
            mLblShuXian = UnityHelper.GetLabel(transform, "CurrentSkill/shuLian");
            mLblShuXian.text = XmlModel.GetLanguage("generalsHeroPopu_shu");
            mLblLengQue = UnityHelper.GetLabel(transform, "CurrentSkill/faDong");
            mLblLengQue.text = XmlModel.GetLanguage("generalsHeroPopu_lengque");
            mLblXiao = UnityHelper.GetLabel(transform, "CurrentSkill/show");
            mLblXiao.text = XmlModel.GetLanguage("city_meeting_desc");
            //buff提示
            mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
            mTextPanel = UnityHelper.Get<UIPanel>(transform, "TextPanel");

            mSpLeft = UnityHelper.GetSprite(transform, "HeadPanel/left");
            mSpRight = UnityHelper.GetSprite(transform, "HeadPanel/right");
            mSpLeft.gameObject.SetActive(false);
            // The right arrow starts visible when the data count reaches childrenCount. For
            // example, 6 heroes with 6 child renderers shows it, and 5 heroes with 6 renderers
            // hides it.
            mSpRight.gameObject.SetActive(mListContent.DataProvider.Count >= mListContent.childrenCount);
            // Requests screen data only when the model holds none. The reply arrives through the
            // OpenSkillView observer registered above.
            if (mModel.SkillViewData == null)
            {
                mModel.OpenSkillView();
            }
        }

        /// <summary>
        /// 使用此委托释放除主资源外的所有资源
        /// </summary>
        protected override void OnDestroy()
        {
            // Unregisters the same four name and handler pairs that Start added.
            if (!mModel.Equals(null))
            {
                mModel.RemoveObserver("SkillTuFei", UpdateSkillDesc);
                mModel.RemoveObserver("updatetalent", OnUpdateTalentBack);
                mModel.RemoveObserver("OpenSkillView", OnOpenViewCallBack);
                mModel.RemoveObserver("OpenHeroDetail", OpenHeroDetail);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 展示提升数值方式
        /// </summary>
        /// <param name="type">提升类型</param>
        /// <param name="data">详细类型</param>
        private void OnClickShow(string type, object data)
        {
            // An empty slot shows a hint chosen by item.num. A filled slot opens the talent
            // description popup with its data.
            GeneralsTalentHeadData item = data as GeneralsTalentHeadData;
            if (!item.isNull)
            {
                GeneralsTalentDescPopup.Show(data as GeneralsTalentHeadData);
            }
            else
            {
                SetShowLabel(item.num);
            }
        }
        /// <summary>
        /// 显示空潜能格子提示
        /// </summary>
        /// <param name="name">类型</param>
        private void SetShowLabel(int name)
        {
            // Maps slot numbers 1 to 4 to the letters C, B, A and S, each inserted into the same
            // language template. Any other value shows nothing.
            switch (name)
            {
                case 1:
                    LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "C"), null);
                    break;
                case 2:
                    LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "B"), null);
                    break;
                case 3:
                    LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "A"), null);
                    break;
                case 4:
                    LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "S"), null);
                    break;
            }
        }

        /// <summary>
        /// Example: with leftNum -365 and a bounds width of 1000, rightNum is -(1000 - 365) = -635.
        /// An x strictly between -635 and -365 shows both arrows. An x at or below -635 shows only
        /// the left arrow, and an x at or above -365 shows only the right one.
        /// </summary>
        private void DragScrollView()
        {
            rightNum = -(mScrollView.bounds.size.x + leftNum);
            if (mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum)
            {
                mSpLeft.gameObject.SetActive(true);
                mSpRight.gameObject.SetActive(true);
            }
            else if (mScrollView.transform.localPosition.x <= rightNum)
            {
                mSpLeft.gameObject.SetActive(true);
                mSpRight.gameObject.SetActive(false);
            }
            else if (mScrollView.transform.localPosition.x >= leftNum)
            {
                mSpLeft.gameObject.SetActive(false);
                mSpRight.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 发送消息后回调
        /// </summary>
        /// <param name="data">初始化界面所需数据</param>
        private void OnOpenViewCallBack(object data)
        {
            // Data[0] is a server timestamp and Data[1] a count. If the timestamp falls on today's
            // server date, the figure shown is 5 minus Data[1], floored at 0; otherwise it is 5.
            // For example, Data[1] = 3 today gives 2, Data[1] = 7 today gives 0, and any count
            // from an earlier day gives 5.
            int[] Data = data as int[];
            mCurrentNum.text = XmlModel.GetLanguage("generalsHeroPopu_today") + " ";
            mCurrentNum.text += TimeHelper.GetServerTime(Data[0]).Date == TimeHelper.GetServerTime().Date ? (Data[1] >= 5 ? 0 : (5 - Data[1])) : 5;
            // This repeats the label's calculation, so the stored count always matches the text on
            // screen.
            mModel.chongXiuTalentTimes = TimeHelper.GetServerTime(Data[0]).Date == TimeHelper.GetServerTime().Date ? (Data[1] >= 5 ? 0 : (5 - Data[1])) : 5;
        }

        /// <summary>
        /// 潜能替换成功后回调
        /// </summary>
        /// <param name="talentData">从服务器返回的talent数据,也是talent[]的结果</param>
        private void OnUpdateTalentBack(object talentData)
        {
            // Indexes 0 and 1 hold the same timestamp and count as in OnOpenViewCallBack. The new
            // talent ids follow from index 2.
            int[] talentarry = talentData as int[];

            // The focused hero's talent_refresh_count goes up by one unless it already equals 5.
            if ((mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.talent_refresh_count != 5)
            {
                (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.talent_refresh_count += 1;
            }
            // Example: the payload [t, n, 11, 12, 13] gives len 3, arry ["11","12","13",null] and
            // talent "11_12_13". setGridTalentData shows the null fourth entry as an empty slot.
            string[] arry = new string[4];
            string talent = "";
            int len = talentarry.Length - 2;
            for (int i = 0; i < len; i++)
            {
                arry[i] = talentarry[i + 2] + "";
                // No separator is added after the last id, so the string splits back into exactly
                // len entries.
                if (i != len - 1)
                {
                    talent += talentarry[i + 2] + "_";
                }
                else
                {
                    talent += talentarry[i + 2] + "";
                }
            }
            (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.talent_id_arr = talent;
            // The grid is redrawn from the new array. SetLabelText then recomputes power, which
            // counts talents from the talent_id_arr just stored.
            setGridTalentData(arry);
            SetLabelText(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
            mCurrentNum.text = XmlModel.GetLanguage("generalsHeroPopu_today") + " ";
            // Refreshes the remaining count with the same today-or-not rule as OnOpenViewCallBack,
            // using the timestamp and count returned with this update.
            mCurrentNum.text += TimeHelper.GetServerTime(talentarry[0]).Date == TimeHelper.GetServerTime().Date ? (talentarry[1] >= 5 ? 0 : (5 - talentarry[1])) : 5;
            mModel.chongXiuTalentTimes = TimeHelper.GetServerTime(talentarry[0]).Date == TimeHelper.GetServerTime().Date ? (talentarry[1] >= 5 ? 0 : (5 - talentarry[1])) : 5;
        }

        /// <summary>
        /// 设置精灵数值
        /// </summary>
        /// <param name="val">武将数据</param>
        private void SetLabelText(GeneralsItemValue val)
        {
            // Looks up the static hero, speciality, skill and level-up records. The speciality
            // comes from the hero record's stunt field, while the skill record follows the hero's
            // current skill_id. Changing skill_id before this call therefore switches every skill
            // label.
            XmlHero hero = XmlModel.Get("XmlHero", val.hero.hero_id) as XmlHero;
            XmlSpeciality spe = XmlModel.Get("XmlSpeciality", hero.stunt) as XmlSpeciality;
            XmlSkill skill = XmlModel.Get("XmlSkill", val.hero.skill_id) as XmlSkill;
            // levelXml is kept in a field. Its GetExp result becomes the second half of the exp
            // label, which OnClickTufei and OnConfirmUp later parse.
            levelXml = XmlModel.Get("XmlSkillLevelUp", skill.quality) as XmlSkillLevelUp;
            mLblSkill.text = spe.stunt_name;
            mLblSkillDesc.text = spe.stunt;
            mLblQuality.text = skill.quality;
            mLblHeroName.text = skill.name;
            mLblLevel.text = "Lv." + val.hero.skill_lv.ToString();
            mLblRouns.text = skill.skill_round.ToString();
            mSkillHead.spriteName = skill.source_id + "";
            // The border and background sprites share the quality_lv suffix. For example,
            // quality_lv 3 gives item_3 and bg_3.
            mSpBorder.spriteName = "item_" + skill.quality_lv;
            mSpIconBg.spriteName = "bg_" + skill.quality_lv;
            // The text is the current exp, a slash and GetExp(skill_lv - 1); for skill_lv 2 the
            // right side comes from GetExp(1). OnClickTufei and OnConfirmUp split this text on the
            // slash and parse both halves, so it must stay two integers.
            mLblExp.text = (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_exp.ToString();
            mLblExp.text += "/" + levelXml.GetExp(val.hero.skill_lv - 1);
            // From skill_lv 4 upward the exp value and its caption are hidden. OnClickTufei
            // refuses upgrades from the same level.
            if (val.hero.skill_lv >= 4)
            {
                mLblExp.gameObject.SetActive(false);
                mLblShuLian.gameObject.SetActive(false);
            }
            else
            {
                mLblExp.gameObject.SetActive(true);
                mLblShuLian.gameObject.SetActive(true);
            }
            // Levels 1 to 3 use client_1 to client_3, and levels 4 to 6 share client_4. The chosen
            // value is divided by 10 before it goes into the details template, so client_2 = 150
            // at level 2 inserts 15. Any other level leaves the previous text in place.
            switch (val.hero.skill_lv)
            {
                case 1:
                    mLblShowDecs.text = string.Format(skill.details, skill.client_1 / 10);
                    break;
                case 2:
                    mLblShowDecs.text = string.Format(skill.details, skill.client_2 / 10);
                    break;
                case 3:
                    mLblShowDecs.text = string.Format(skill.details, skill.client_3 / 10);
                    break;
                case 4:
                case 5:
                case 6:
                    mLblShowDecs.text = string.Format(skill.details, skill.client_4 / 10);
                    break;
            }
            // The talent count passed to the power formula is 0 for an empty talent_id_arr,
            // because splitting an empty string still yields one element. Otherwise it is the
            // number of underscore-separated ids. values[9] from the rune attribute array is
            // passed in as well.
            string[] str = val.hero.talent_id_arr.Split('_');
            int num = mGlobalModel.SpecailTalentNum(val);
            float[] values = GeneralsRunesController.HeroRunesAttributeAdd(val.hero.hero_id);
            mLblPower.text = MathSLG.Power(mGlobalModel.GetAllDataTypeNum(val.hero),
                hero.att_typeid, skill.quality_lv, val.hero.skill_lv,
                val.hero.talent_id_arr == "" ? 0 : str.Length, num, values[9]).ToString();
        }

        /// <summary>
        /// 武将等级变化动画
        /// </summary>
        /// <param name="data">武将该等级下skill-id</param>
        private void LevelAnimation(object data)
        {
            // The level label jumps to scale 3 and eases down to 0.8 over 0.3 seconds. Meanwhile
            // UITweenNumber is given the current skill_lv, skill_lv + 1 and the "Lv." prefix.
            mLblLevel.transform.localScale = new Vector3(3, 3, 0.8f);
            TweenScale tween = TweenScale.Begin(mLblLevel.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
            tween.method = UITweener.Method.EaseIn;
            UITweenNumber.Begin(mLblLevel, (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_lv, (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_lv + 1, 0.2f, "Lv.");
            // The model data is written only when the first tween finishes. An int[] payload
            // supplies skill_id, skill_lv and skill_exp at indexes 0 to 2. Any other payload
            // raises skill_lv by one and resets exp to 0. The trailing true is EventDelegate's
            // oneShot flag, so the handler runs once.
            EventDelegate.Add(tween.onFinished, () =>
            {
                tween = TweenScale.Begin(mLblLevel.gameObject, 0.1f, Vector3.one);
                tween.method = UITweener.Method.EaseOut;
                int[] val = data as int[];
                if (val != null)
                {
                    (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_id = val[0];
                    (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_lv = val[1];
                    (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_exp = val[2];
                    SetLabelText(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
                }
                else
                {
                    (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_lv += 1;
                    (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_exp = 0;
                    SetLabelText(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
                }
            }, true);
        }

        /// <summary>
        /// 设置武将加成状态
        /// </summary>
        private void setGridTalentData(string[] str)
        {
            // Always builds four slot records, one per grid renderer. An index past the array end,
            // an empty string or null marks the slot isNull, which OnClickShow turns into the
            // empty-slot hint. For example, ["5"] gives one filled slot with spriteName "5" and
            // three empty ones.
            for (int i = 0; i < 4; i++)
            {
                GeneralsTalentHeadData data = new GeneralsTalentHeadData();
                data.isLight = false;
                data.isLock = false;
                data.isSelect = false;
                data.isNull = false;
                if (i < str.Length && str[i] != "" && str[i] != null)
                {
                    data.spriteName = str[i];
                }
                else
                {
                    data.isNull = true;
                }
                mHeads[i].Data = data;
            }
        }

        /// <summary>
        /// 点击潜能按钮
        /// </summary>
        private void OnClickTalent()
        {
            // Heroes with quality_id 1 get a hint instead of the talent manager popup. Other
            // heroes open the popup with the focused hero and this transform.
            AudioManager.PlayButtonSound();
            if ((mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id == 1)
            {
                LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_tishi"), null);
                return;
            }
            GeneralsTalentManagePopup.Show(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero, transform);
        }

        /// <summary>
        /// 点击更换技能按钮
        /// </summary>
        private void OnChangeSkill()
        {
            AudioManager.PlayButtonSound();
            // Opening the change-skill popup clears the flag on its button. The flag only comes
            // back when OnClickHeroHead checks it again.
            GeneralsEqulityPopup.Show();
            CityController.RemoveFlag(mBtnChangeSkill.transform);
        }

        private void OnClickLook()
        {
            // Both branches look up the focused hero's skill_id. The popup receives that skill
            // record and the hero's current skill_lv.
            XmlSkill skill;
            if(mGlobalModel.selectHero == null)
            {
                skill = XmlModel.Get("XmlSkill", (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.skill_id) as XmlSkill;
            }
            else
            {
                skill = XmlModel.Get("XmlSkill", mGlobalModel.selectHero.hero.skill_id) as XmlSkill;
            }
            FightShowPopup.Show((mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_lv, skill);
        }

        /// <summary>
        /// 技能升级后的回调
        /// </summary>
        /// <param name="data">初始化LevelAnimation所需数据</param>
        private void UpdateSkillDesc(object data)
        {
            // A null payload first shows the floating green text keyed generalsHeroPopu_tufei.
            // LevelAnimation then applies whatever payload arrived.
            if (data == null)
            {
                ShowLabel(XmlModel.GetLanguage("generalsHeroPopu_tufei"), ColorConfig.Green, Vector3.zero);
            }
            LevelAnimation(data);
            // Compares the recomputed total with the number still shown in mLblAllPower. For
            // example, shown 1200 and a new total of 1250 pops "+50" after the town_zhanBg text at
            // y -100, scales the label to 2 and back, and tweens the number to 1250. A drop to
            // 1180 shows "-20", because the minus sign comes from the number itself.
            if (mGlobalModel.setAllPower() != int.Parse(mLblAllPower.text))
            {
                string str = XmlModel.GetLanguage("town_zhanBg") + " ";
                str += (mGlobalModel.setAllPower() - int.Parse(mLblAllPower.text) > 0 ? "+" : "") + (mGlobalModel.setAllPower() - int.Parse(mLblAllPower.text));
                ShowLabel(str, UnityEngine.Color.green, new Vector3(0, -100, 0));
                TweenScale tween = TweenScale.Begin(mLblAllPower.gameObject, 0.3f, new Vector3(2, 2, 2));
                EventDelegate.Add(tween.onFinished, () =>
                {
                    TweenScale.Begin(mLblAllPower.gameObject, 0.7f, Vector3.one);
                });
                UITweenNumber.Begin(mLblAllPower, mGlobalModel.setAllPower());
            }
        }

        /// <summary>
        /// Spawns one floating label under mTextPanel at the given local position, scaled to 0.2
        /// and coloured. UIBattleLabel.StartTween then starts its animation.
        /// </summary>
        protected void ShowLabel(string text, Color color, Vector3 position)
        {
            GameObject go = GameObject.Instantiate(mLabelPrefab) as GameObject;
            go.transform.parent = mTextPanel.transform;
            go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            go.transform.localPosition = position;
            UIBattleLabel ui = go.GetComponent<UIBattleLabel>();
            ui.label.color = color;
            ui.label.text = text;
            ui.StartTween();
        }
        private void OnClickTufei()
        {
            AudioManager.PlayButtonSound();
            // Levels 4 and above are refused with a hint, matching the level at which SetLabelText
            // hides the exp display.
            if ((mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.skill_lv >= 4)
            {
                LabelAlert.Show(XmlModel.GetLanguage("2_8"), null);
                return;
            }
            // When isGoldSkillUp is on, the shown cost is half the missing exp, rounded down and
            // read back from the exp label: "30/95" gives floor(65 / 2f) = 32. When it is off, the
            // confirmation step is skipped and OnConfirmUp runs as if YES had been chosen.
            if (SettingConfig.isGoldSkillUp)
            {
                string[] exps = mLblExp.text.Split('/');
                int val = Mathf.FloorToInt((int.Parse(exps[1]) - int.Parse(exps[0])) / 2f);
                GoldAlert.Show(SettingConfig.isGoldSkillUp, string.Format(XmlModel.GetLanguage("generalsHeroPopu_skillUp"), val), null, 3, null, OnConfirmUp);
            }
            else
            {
                OnConfirmUp((int)CloseState.YES);
            }
        }
        private void OnConfirmUp(int type)
        {
            // Only a YES result goes on. The cost is recomputed from the exp label with the same
            // rule as OnClickTufei and compared with the user's gold. If the gold is enough,
            // HeroUp is called with the focused hero's id.
            if ((CloseState)type == CloseState.YES)
            {
                string[] exps = mLblExp.text.Split('/');
                int val = Mathf.FloorToInt((int.Parse(exps[1]) - int.Parse(exps[0])) / 2f);
                if (mGlobalModel.User.gold >= val)
                {
                    mModel.HeroUp((mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.hero_id);
                }
                else
                {
                    // Otherwise a two-button alert opens. Its confirm, reported as detail 1, opens
                    // the Pay module, and the yes button's text is replaced after Show returns.
                    Alert ale = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (int detail) =>
                    {
                        if (detail == 1)
                        {
                            ModuleManager.Show("Pay", false);
                        }
                    }, "com_confirm", "com_cancel");
                    ale.LabelYes = XmlModel.GetLanguage("under_pay");
                }
            }
        }

        private void OpenHeroDetail(object data)
        {
            // Opens the hero detail popup for mCurHeroItem and the focused hero. When the popup
            // calls back, FireHeroBack repeats the label and talent grid refresh.
            GeneralsHeroPopup.Show(mModel.mCurHeroItem, mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero, null, true, FireHeroBack);
        }

        private void FireHeroBack(object data)
        {
            SetLabelText(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero);
            mStr = (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.talent_id_arr.Split('_');
            setGridTalentData(mStr);
        }

        /// <summary>
        /// 切换武将头像
        /// </summary>
        private void OnClickHeroHead(string type, object data)
        {
            // Only clickHead events switch heroes. The model is told about the selection first,
            // then the labels, talent grid and change-skill flag are rebuilt for the new hero. The
            // flag is removed before CheckFlag decides whether to add it again.
            if (type == "clickHead")
            {
                AudioManager.PlaySound("switch_interface");
                GeneralsItemValue val = (GeneralsItemValue)data;
                mModel.UpdateSelected(val);
                SetLabelText(val);
                mStr = val.hero.talent_id_arr.Split('_');
                setGridTalentData(mStr);
                CityController.RemoveFlag(mBtnChangeSkill.transform);
                if (mModel.CheckFlag(mGlobalModel.Items))
                {
                    CityController.AddFlag(mBtnChangeSkill.transform, 67, 30, "flag");
                }
            }
        }
        #endregion
    }
}
