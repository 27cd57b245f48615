/*
 * Drives a hero skill screen. It shows a scrolling list of hero heads and, for one hero, the
 * specialty, current skill, level, experience, talent slots and power values, with buttons to
 * refresh talents, upgrade or replace the skill and preview it. Start looks up every widget,
 * registers four GeneralsModel observers and fills the labels, and it requests skill view data
 * when the model has none. Every handler works on mGlobalModel.selectHero, or on the first entry
 * of mHeroCollection when that is null. Server replies arrive through the observers, which write
 * the new values onto that hero and redraw the labels; OnDestroy removes the observers.
 */
using System;
using UnityEngine;

/// <summary>
/// 武将技能系统界面控制器
/// </summary>

public class GeneralsSkillController : Script
{
    /// <summary>
    /// Source of the "SkillTuFei", "updatetalent", "OpenSkillView" and "OpenHeroDetail"
    /// notifications, and the target of selection updates and upgrade requests.
    /// </summary>
    private GeneralsModel mModel;
    /// <summary>
    /// Holds the hero collection, the selected hero, the total power calculation and the user's
    /// gold, all of which this screen reads and writes.
    /// </summary>
    private GlobalModel mGlobalModel;
    private UIListContent mListContent;

    private UILabel mLblSkill;//技能名称
    private UILabel mLblSkillDesc;//当前技能描述
    private UILabel mLblQuality;//技能品质-初始,高级,低级
    private UILabel mLblHeroName;//武将名称技能名称
    private UILabel mLblLevel;//技能等级
    private UILabel mLblRouns;//技能本多少轮发动
    private UILabel mLblShowDecs;//Scroll显示当前技能描述
    /// <summary>
    /// Talent ids from splitting the hero's talent_id_arr on '_'; rebuilt whenever the shown hero
    /// changes.
    /// </summary>
    private string[] mStr;//特长ID数组
    private UIButton mBtnTalent;//重修按钮
    private UIButton mBtnTufei;//升级按钮
    private UIButton mBtnChangeSkill;// 替换技能按钮
    private UILabel mCurrentNum;//当前重修次数
    /// <summary>
    /// The talent slot renderers under Buttom/Grid; the code indexes slots 0 to 3, so the grid must
    /// contain at least four.
    /// </summary>
    private UIGeneralsTalentHeadItemRenderer[] mHeads;
    private UILabel mLblPower;//当前武将战力值
    private UILabel mLblAllPower;//全局总战力值
    private UILabel mLblExp;//当前升级经验总量
    private UILabel mLblShuLian;//熟练度
    private UISprite mSkillHead;//当前技能头像
    private UISprite mSpBorder;//技能边框
    private UISprite mSpIconBg;// 头像背景
    /// <summary>
    /// Skill level-up table for the current skill's quality; SetLabelText sets it and reads from it
    /// the experience needed for the next level.
    /// </summary>
    private XmlSkillLevelUp levelXml;

    private UILabel mLblStunt;// 专长
    private UILabel mLblCurSkill;// 当前技能
    private UILabel mLblTalent;// 当前天赋
    private UILabel mLblZhan;//战力
    private UILabel mLblAllZhan;// 全局
    private UILabel mLblShuXian;// 属现
    private UILabel mLblLengQue;//冷却
    private UILabel mLblXiao;//效果预览

    //飘字相关
    private GameObject mLabelPrefab;
    private UIPanel mTextPanel;
    private UISprite mSpLeft;//左侧移动箭头
    private UISprite mSpRight;//右侧移动箭头
    /// <summary>
    /// Scroll x thresholds for the arrow sprites: leftNum is set once in Start, and rightNum is
    /// recomputed from the content width on every stop.
    /// </summary>
    private float leftNum;
    private float rightNum;
    private UIListScrollView mScrollView;
    private UIButton mBtnLook;
    private static CloseEventHandler xm;

    /// <summary>
    /// Widgets are looked up before SetLabelText and setGridTalentData are first called, because
    /// both write to those fields; if selectHero is null, the hero collection must be non-empty.
    /// </summary>
    protected override void Start()
    {
        mModel = ModelManager.GetModel<GeneralsModel>();
        // Each of these four registrations has a matching RemoveObserver in OnDestroy; a handler
        // added here must also be removed there.
        mModel.AddObserver("SkillTuFei", UpdateSkillDesc);
        mModel.AddObserver("updatetalent", OnUpdateTalentBack);
        mModel.AddObserver("OpenSkillView", OnOpenViewCallBack);
        mModel.AddObserver("OpenHeroDetail", OpenHeroDetail);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");
        mScrollView.onStoppedMoving = DragScrollView;
        mListContent = UnityHelper.Get<UIListContent>(transform, "HeadPanel/ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mListContent.eventHandler = OnClickHeroHead;

        // Clears isLight and isTraning on every hero; isSelected is set on the first hero only
        // when nothing is selected yet, which matches the mHeroCollection[0] fallback used
        // everywhere else.
        for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
        {
            if (mGlobalModel.selectHero == null)
            {
                if (i == 0) (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = true;
            }
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;
        }
        mListContent.DataProvider = mGlobalModel.mHeroCollection;
        mListContent.InvalidAnimateNow(1);
        // Position at or beyond which the list counts as scrolled fully to its start;
        // DragScrollView compares against it.
        leftNum = -365f;

        mHeads = UnityHelper.GetObject(transform, "Buttom/Grid").GetComponentsInChildren<UIGeneralsTalentHeadItemRenderer>();
        // Only the first four slots get the click handler, the same count that setGridTalentData
        // fills.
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
        // The label keeps the plain integer total, because UpdateSkillDesc parses this text to
        // work out the power change after an upgrade.
        mLblAllPower.text = mGlobalModel.setAllPower().ToString();
        mLblExp = UnityHelper.GetLabel(transform, "CurrentSkill/shuLianNum");
        mLblShuLian = UnityHelper.GetLabel(transform, "CurrentSkill/shuLian");

        mBtnTalent = UnityHelper.GetButton(transform, "HeroDecs/Talent");
        EventDelegate.Add(mBtnTalent.onClick, OnClickTalent);
        UnityHelper.GetLabel(mBtnTalent, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_chongxiu");
        mBtnTufei = UnityHelper.GetButton(transform, "CurrentSkill/skillUp");
        EventDelegate.Add(mBtnTufei.onClick, OnClickTufei);
        UnityHelper.GetLabel(mBtnTufei, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_tufeis");
        mBtnChangeSkill = UnityHelper.GetButton(transform, "CurrentSkill/change");
        EventDelegate.Add(mBtnChangeSkill.onClick, OnChangeSkill);
        UnityHelper.GetLabel(mBtnChangeSkill, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_changskill");
        // Shows a flag on the replace-skill button when the model's check over the user's items
        // passes; OnClickHeroHead checks again on each hero switch.
        if (mModel.CheckFlag(mGlobalModel.Items))
        {
            CityController.AddFlag(mBtnChangeSkill.transform, 67, 30, "flag", 0, false);
        }
        mBtnLook = UnityHelper.GetButton(transform, "CurrentSkill/Look");
        EventDelegate.Add(mBtnLook.onClick, OnClickLook);
        mSpBorder = UnityHelper.GetSprite(transform, "CurrentSkill/Border");
        mSpIconBg = UnityHelper.GetSprite(transform, "CurrentSkill/IconBg");

        // Initial fill for the selected hero, or for the first hero when none is selected.
        SetLabelText(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero);
        mStr = (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.talent_id_arr.Split('_');
        setGridTalentData(mStr);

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
        // Looks up the same path as mLblShuLian, so this caption is on the label that SetLabelText
        // hides at skill level 4 and above.
        mLblShuXian = UnityHelper.GetLabel(transform, "CurrentSkill/shuLian");
        mLblShuXian.text = XmlModel.GetLanguage("generalsHeroPopu_shu");
        mLblLengQue = UnityHelper.GetLabel(transform, "CurrentSkill/faDong");
        mLblLengQue.text = XmlModel.GetLanguage("generalsHeroPopu_lengque");
        mLblXiao = UnityHelper.GetLabel(transform, "CurrentSkill/show");
        mLblXiao.text = XmlModel.GetLanguage("city_meeting_desc");

        mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
        mTextPanel = UnityHelper.Get<UIPanel>(transform, "TextPanel");
        mSpLeft = UnityHelper.GetSprite(transform, "HeadPanel/left");
        mSpRight = UnityHelper.GetSprite(transform, "HeadPanel/right");
        mSpLeft.gameObject.SetActive(false);
        // The left arrow starts hidden because the list starts at its beginning; the right arrow
        // shows only when the item count is at least childrenCount.
        mSpRight.gameObject.SetActive(mListContent.DataProvider.Count < mListContent.childrenCount ? false : true);

        // The reply comes back through the "OpenSkillView" observer to OnOpenViewCallBack, which
        // fills in the remaining refresh count.
        if (mModel.SkillViewData == null)
        {
            mModel.OpenSkillView();
        }

        base.Start();
    }
    /// <summary>
    /// A filled talent slot opens its description popup; an empty slot shows a message chosen by
    /// its slot number.
    /// </summary>
    private void OnClickShow(string type, object data)
    {
        GeneralsTalentHeadData d = data as GeneralsTalentHeadData;
        if (!d.isNull)
        {
            GeneralsTalentDescPopup.Show(data as GeneralsTalentHeadData);
        }
        else
        {
            SetShowLabel(d.num);
        }

    }
    /// <summary>
    /// 点击空格
    /// </summary>
    /// <param name="name"></param>
    private void SetShowLabel(int name)
    {
        // Slot numbers 1 to 4 put the letters C, B, A and S into the same message template; any
        // other number shows nothing.
        switch (name)
        {
            case 1:
                LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "C"), null, 1.5f);
                break;
            case 2:
                LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "B"), null, 1.5f);
                break;
            case 3:
                LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "A"), null, 1.5f);
                break;
            case 4:
                LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "S"), null, 1.5f);
                break;
        }
    }
    /// <summary>
    /// 拖动列表检测移动箭头
    /// </summary>
    private void DragScrollView()
    {
        // Example: with a content width of 1000, rightNum = -(1000 + -365) = -635; x between -635
        // and -365 shows both arrows, x <= -635 shows only the left and x >= -365 shows only the
        // right.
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

    protected void OnDestroy()
    {
        // The null check covers a destroy that happens before Start has assigned the model.
        if (mModel != null)
        {
            mModel.RemoveObserver("SkillTuFei", UpdateSkillDesc);
            mModel.RemoveObserver("updatetalent", OnUpdateTalentBack);
            mModel.RemoveObserver("OpenSkillView", OnOpenViewCallBack);
            mModel.RemoveObserver("OpenHeroDetail", OpenHeroDetail);
        }
    }
    /// <summary>
    /// 打开当前技能信息界面当前可重修次数
    /// </summary>
    /// <param name="data">服务器时间</param>
    private void OnOpenViewCallBack(object data)
    {
        // Expects an int array of at least two entries: [0] is turned into a server time and [1]
        // is a count. The remaining count is 5 when that time is not on today's server date,
        // otherwise 5 minus the count with a floor of 0. Example: same day, count 3 gives 2; count
        // 7 gives 0; a different day gives 5.
        int[] talantResultDatas = data as int[];

        mCurrentNum.text = XmlModel.GetLanguage("generalsHeroPopu_today") + " "
            + (TimeHelper.GetServerTime(talantResultDatas[0]).Date != TimeHelper.GetServerTime().Date
                ? 5
                : (talantResultDatas[1] < 5 ? 5 - talantResultDatas[1] : 0));
        // The model gets the same value as the label, so later refresh logic sees the number the
        // player sees.
        mModel.chongXiuTalentTimes = TimeHelper.GetServerTime(talantResultDatas[0]).Date != TimeHelper.GetServerTime().Date
            ? 5
            : (talantResultDatas[1] < 5 ? 5 - talantResultDatas[1] : 0);
    }
    /// <summary>
    /// 更新技能天赋
    /// </summary>
    /// <param name="talentData"></param>
    private void OnUpdateTalentBack(object talentData)
    {
        // Array layout: [0] time, [1] count, and [2..] the new talent ids. The hero's
        // talent_refresh_count goes up by one unless it is already 5.
        int[] talantResultDatas = talentData as int[];
        //重修多少加1
        if ((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.talent_refresh_count != 5)
        {
            (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.talent_refresh_count += 1;
        }
        // Holds four slots, so the reply may carry at most four talent ids after the first two
        // entries; unused slots stay null and are shown as empty.
        string[] sp = new string[4];
        string dataString = string.Empty;
        // Example: {t, n, 11, 12, 13} gives dataString "11_12_13" and sp {"11","12","13",null}; a
        // two-entry array leaves dataString empty and all four slots empty.
        for (int i = 0, talentLen = talantResultDatas.Length - 2; i < talentLen; i++)
        {
            sp[i] = talantResultDatas[i + 2].ToString();

            if (i != talentLen - 1)
            {
                dataString = dataString + talantResultDatas[i + 2] + "_";
            }
            else
            {
                dataString = dataString + talantResultDatas[i + 2];
            }
        }
        (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.talent_id_arr = dataString;
        // The grid and labels are redrawn after talent_id_arr is stored, because SetLabelText
        // counts talents from that string when it computes power.
        setGridTalentData(sp);
        SetLabelText(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero);
        //更新重修次数
        mCurrentNum.text = XmlModel.GetLanguage("generalsHeroPopu_today") + " "
            + (TimeHelper.GetServerTime(talantResultDatas[0]).Date != TimeHelper.GetServerTime().Date
                ? 5
                : (talantResultDatas[1] < 5 ? 5 - talantResultDatas[1] : 0));
        mModel.chongXiuTalentTimes = TimeHelper.GetServerTime(talantResultDatas[0]).Date != TimeHelper.GetServerTime().Date
            ? 5
            : (talantResultDatas[1] < 5 ? 5 - talantResultDatas[1] : 0);
    }
    /// <summary>
    /// 设置文字内容
    /// </summary>
    private void SetLabelText(GeneralsItemValue val)
    {
        // Each lookup depends on the one before it: hero, then the hero's specialty, then the
        // skill, then the level table keyed by the skill quality.
        XmlHero xmlHero = XmlModel.Get<XmlHero>(val.hero.hero_id);
        XmlSpeciality xmlSpe = XmlModel.Get<XmlSpeciality>(xmlHero.stunt);
        XmlSkill xml = XmlModel.Get<XmlSkill>(val.hero.skill_id);
        levelXml = XmlModel.Get<XmlSkillLevelUp>(xml.quality);

        mLblSkill.text = xmlSpe.stunt_name;
        mLblSkillDesc.text = xmlSpe.stunt;
        mLblQuality.text = xml.quality;
        string name = xml.name;
        mLblHeroName.text = name;
        mLblLevel.text = "Lv." + val.hero.skill_lv.ToString();
        mLblRouns.text = xml.skill_round.ToString();
        mSkillHead.spriteName = xml.source_id.ToString();
        mSpBorder.spriteName = "item_" + xml.quality_lv;
        mSpIconBg.spriteName = "bg_" + xml.quality_lv;
        // Writes "current/needed", with the needed amount from GetExp(skill_lv - 1). OnClickTufei
        // and OnConfirmUp split this text on '/' and parse both parts, so the format must stay as
        // it is. The current exp is read from the selected hero, not from val.
        mLblExp.text = (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_exp.ToString() + "/" + levelXml.GetExp(val.hero.skill_lv - 1);

        // Level 4 and above hides the experience display; OnClickTufei refuses to upgrade at the
        // same level.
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

        // Levels 1 to 3 use client_1 to client_3, and levels 4 to 6 share client_4, each divided
        // by 10 before it goes into the details template; any other level leaves the previous
        // text.
        switch (val.hero.skill_lv)
        {
            case 1:
                mLblShowDecs.text = string.Format(xml.details, xml.client_1 / 10);
                break;
            case 2:
                mLblShowDecs.text = string.Format(xml.details, xml.client_2 / 10);
                break;
            case 3:
                mLblShowDecs.text = string.Format(xml.details, xml.client_3 / 10);
                break;
            case 4:
            case 5:
            case 6:
                mLblShowDecs.text = string.Format(xml.details, xml.client_4 / 10);
                break;
        }
        // Splitting an empty string gives one empty element, so the power call below passes 0 for
        // an empty talent_id_arr rather than talentID.Length.
        string[] talentID = val.hero.talent_id_arr.Split('_');
        int specailTalentNum = mGlobalModel.SpecailTalentNum(val);

        float[] attNums = GeneralsRunesController.HeroRunesAttributeAdd(val.hero.hero_id);
        mLblPower.text = MathSLG.Power(mGlobalModel.GetAllDataTypeNum(val.hero), xmlHero.att_typeid, xml.quality_lv,
            val.hero.skill_lv, val.hero.talent_id_arr == string.Empty ? 0 : talentID.Length, specailTalentNum, attNums[9]).ToString();
    }
    /// <summary>
    /// 技能等级动画
    /// </summary>
    private void LevelAnimation(object data)
    {
        // The level label pops to scale 3, shrinks to 0.8 over 0.3s while its number counts from
        // the current level to the next, then returns to scale 1 in the completion callback.
        mLblLevel.transform.localScale = new Vector3(3, 3, 0.8f);
        TweenScale tween = TweenScale.Begin(mLblLevel.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1f));
        tween.method = UITweener.Method.EaseIn;
        UITweenNumber.Begin(
            mLblLevel,
            (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_lv,
            (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_lv + 1,
            0.2f, "Lv.");

        // The callback is added as one-shot. It writes the upgrade result to the hero only after
        // the animation ends: up[0] skill id, up[1] level, up[2] exp. Null data just adds one
        // level and resets exp to 0. SetLabelText then redraws.
        EventDelegate.Add(tween.onFinished, () =>
        {
            tween = TweenScale.Begin(mLblLevel.gameObject, 0.1f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
            int[] up = data as int[];

            if (up != null)
            {
                (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_id = up[0];
                (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_lv = up[1];
                (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_exp = up[2];
                SetLabelText(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero);
            }
            else
            {
                (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_lv++;
                (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_exp = 0;
                SetLabelText(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero);
            }
        }, true);
    }
    /// <summary>
    /// 设置天赋GRID
    /// </summary>
    /// <param name="str">天赋Const</param>
    private void setGridTalentData(string[] str)
    {
        // All four slots are always rebuilt, so slots from the previous hero are never left over.
        // Example: {"11","12"} fills slots 0 and 1, and slots 2 and 3 become empty (isNull), which
        // OnClickShow treats as empty clicks.
        for (int i = 0; i < 4; i++)
        {
            GeneralsTalentHeadData talentData = new GeneralsTalentHeadData();
            talentData.isLight = false;
            talentData.isLock = false;
            talentData.isSelect = false;
            talentData.isNull = false;
            // The index check comes first so that a shorter array is never read past its end.
            if (i < str.Length && str[i] != string.Empty && str[i] != null)
            {
                talentData.spriteName = str[i];
            }
            else
            {
                talentData.isNull = true;
            }

            mHeads[i].Data = talentData;
        }
    }
    /// <summary>
    /// 打开技能POPUP,重修
    /// </summary>
    private void OnClickTalent()
    {
        AudioManager.PlayButtonSound();
        // A hero with quality_id 1 gets a tip instead of the talent popup.
        if ((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.quality_id == 1)
        {
            LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_tishi"));
        }
        else
        {
            GeneralsTalentManagePopup.Show(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero, transform);
        }
    }
    /// <summary>
    /// 替换技能
    /// </summary>
    private void OnChangeSkill()
    {
        AudioManager.PlayButtonSound();
        GeneralsEqulityPopup.Show(null);
        // Clicking clears the button's flag; OnClickHeroHead may add it back when switching
        // heroes.
        CityController.RemoveFlag(mBtnChangeSkill.transform, false);
    }
    /// <summary>
    /// 查看战法演示
    /// </summary>
    private void OnClickLook()
    {
        // Looks up the skill of the selected hero, or of the first hero, and passes it with the
        // current level to the preview popup.
        XmlSkill xml;
        if (mGlobalModel.selectHero == null)
        {
            xml = XmlModel.Get<XmlSkill>((mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.skill_id);
        }
        else
        {
            xml = XmlModel.Get<XmlSkill>(mGlobalModel.selectHero.hero.skill_id);
        }

        FightShowPopup.Show(((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_lv), xml);
    }
    /// <summary>
    /// 更新技能描述
    /// </summary>
    private void UpdateSkillDesc(object data)
    {
        // Null data is the plain upgrade case: a green floating text appears at the panel centre
        // before the level animation runs.
        if (data == null)
        {
            ShowLabel(XmlModel.GetLanguage("generalsHeroPopu_tufei"), ColorConfig.Green, Vector3.zero);
        }
        LevelAnimation(data);

        // mLblAllPower still holds the old total at this point; the label's count-up starts only
        // after the difference is shown. Example: label 1000, new total 1050 gives "+50"; a drop
        // gives no "+", and the sign comes from the number itself.
        if (mGlobalModel.setAllPower() != int.Parse(mLblAllPower.text))
        {
            ShowLabel(XmlModel.GetLanguage("town_zhanBg") + " " + (mGlobalModel.setAllPower() - int.Parse(mLblAllPower.text) <= 0 ? "" : "+") + (mGlobalModel.setAllPower() - int.Parse(mLblAllPower.text)), Color.green, new Vector3(0, -100, 0));

            //全局战力图片闪烁动画
            TweenScale tweenAllZhan = TweenScale.Begin(mLblAllPower.gameObject, 0.3f, new Vector3(2f, 2f, 2f));
            // After the 0.3s grow to scale 2, this shrinks the label back to 1 over 0.7s.
            EventDelegate.Add(tweenAllZhan.onFinished, () =>
            {
                TweenScale.Begin(mLblAllPower.gameObject, 0.7f, Vector3.one);
            });
            UITweenNumber.Begin(mLblAllPower, mGlobalModel.setAllPower());
        }
    }
    /// <summary>
    /// 提升评价飘字
    /// </summary>
    /// <param name="text"></param>
    /// <param name="color"></param>
    /// <param name="position"></param>
    protected void ShowLabel(string text, Color color, Vector3 position)
    {
        // Each call creates a new label under TextPanel at scale 0.2 and starts its tween on it.
        GameObject go = UnityEngine.Object.Instantiate(mLabelPrefab) as GameObject;
        go.transform.parent = mTextPanel.transform;
        go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        go.transform.localPosition = position;
        UIBattleLabel appearlabel = go.GetComponent<UIBattleLabel>();
        appearlabel.label.color = color;
        appearlabel.label.text = text;
        appearlabel.StartTween(1f, 1f);
    }
    /// <summary>
    /// 技能升级
    /// </summary>
    private void OnClickTufei()
    {
        AudioManager.PlayButtonSound();


        // In gold mode, the confirmation price is ceil((needed - current) / 2 × a coefficient
        // parsed from the language table). Example: 40/100 with coefficient 1.5 gives ceil(30 ×
        // 1.5) = 45. Without gold mode the request goes straight to OnConfirmUp(1).
        if ((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.skill_lv >= 4)
        {
            LabelAlert.Show(XmlModel.GetLanguage("2_8"));
        }
        else if (SettingConfig.isGoldSkillUp == true)
        {
            string[] exp = mLblExp.text.Split('/');
            int num = Mathf.CeilToInt((int.Parse(exp[1]) - int.Parse(exp[0])) / 2f * float.Parse(XmlModel.GetLanguage("generals_skill_tufei_xishu")));
            GoldAlert.Show(SettingConfig.isGoldSkillUp, string.Format(XmlModel.GetLanguage("generalsHeroPopu_skillUp"), num), null, 3, null, OnConfirmUp);
        }
        else
        {
            OnConfirmUp(1);
        }
    }
    /// <summary>
    /// Only type 1 acts; GoldAlert passes its result here as type.
    /// </summary>
    private void OnConfirmUp(int type)
    {
        if (type == 1)
        {
            string[] exp = mLblExp.text.Split('/');
            // Half of the missing experience, rounded down; example 40/100 gives 30. The upgrade
            // request goes out only when the user's gold is at least this much.
            int xxx = Mathf.FloorToInt((int.Parse(exp[1]) - int.Parse(exp[0])) / 2f);
            if (mGlobalModel.User.gold >= xxx)
            {
                mModel.HeroUp((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.hero_id);
            }
            else
            {
                // When gold is short, a two-button alert appears whose yes button, result 1, opens
                // the Pay module.
                Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null,
                    2, null, (detail) =>
                    {
                        if (detail == 1)
                        {
                            ModuleManager.Show("Pay", false);
                        }
                    });
                alert.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }
    }
    /// <summary>
    /// 打开武将详细界面
    /// </summary>
    /// <param name="data"></param>
    private void OpenHeroDetail(object data)
    {
        // Shows the model's mCurHeroItem together with the selected hero; FireHeroBack redraws the
        // screen when the popup calls back.
        GeneralsHeroPopup.Show(mModel.mCurHeroItem, mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero, null, true, FireHeroBack);
    }
    private void FireHeroBack(object data)
    {
        // Redraws labels and talent slots from the hero's current data, which the popup may have
        // changed.
        SetLabelText(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero);
        mStr = (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.talent_id_arr.Split('_');
        setGridTalentData(mStr);
    }
    /// <summary>
    /// 点击列表武将头像
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnClickHeroHead(string type, object data)
    {
        // Only the "clickHead" event is handled. mModel.UpdateSelected is called before
        // SetLabelText, which reads the exp numerator from mGlobalModel.selectHero rather than
        // from val.
        if (type == "clickHead")
        {
            AudioManager.PlaySound("switch_interface");
            GeneralsItemValue val = (GeneralsItemValue)data;
            mModel.UpdateSelected(val);
            SetLabelText(val);
            mStr = val.hero.talent_id_arr.Split('_');
            setGridTalentData(mStr);
            // The flag is removed before CheckFlag runs again, so a hero switch never adds a
            // second flag to the button.
            CityController.RemoveFlag(mBtnChangeSkill.transform, false);
            if (mModel.CheckFlag(mGlobalModel.Items))
            {
                CityController.AddFlag(mBtnChangeSkill.transform, 67, 30, "flag", 0, false);
            }
        }
    }
}
