/*
 * Fills the skill tab of the hero-inspection popup. It shows the current skill with its icon,
 * level, quality and description, the hero's speciality, up to four talent icons, and the names of
 * combination talents. Everything is read once in Start from CheckHeroData.heroBattleValue on the
 * shared GeneralsModel, together with the XmlSkill, XmlHero, XmlSpeciality and XmlTalent tables,
 * so the data must be loaded before this view starts. Talent icons report clicks to OnShowTalent,
 * which opens a description popup for a filled slot or an alert for an empty one.
 */
using System;
using System.Collections;

public class CheckSkillView : Script
{
    /// <summary>
    /// Divisor applied to the client_N value before it is formatted into the skill description.
    /// </summary>
    private const int SKILL_OFFSET = 10;
    private const int TALENT_NUM = 4;

    /// <summary>
    /// Indexed by a talent's num in OnShowTalent; 0 to 4 map to D through S.
    /// </summary>
    private char[] TALENT_LV = new char[] { 'D', 'C', 'B', 'A', 'S'};   // 天赋品质

    protected override void Start()
    {
        GeneralsModel model = ModelManager.GetModel<GeneralsModel>();
        HeroBattleDataValue heroInfo = model.CheckHeroData.heroBattleValue;


        // 技能
        XmlSkill xmlSkill = XmlModel.Get<XmlSkill>(heroInfo.skill_value.skill_id);

        // 武将特技
        XmlHero xmlHero = XmlModel.Get<XmlHero>(heroInfo.hero_id);
        XmlSpeciality xmlSpeciality = XmlModel.Get<XmlSpeciality>(xmlHero.stunt);

        // 技能-当前技能
        UILabel lblcCurrentSkill = UnityHelper.GetLabel(transform, "CurrentSkill/Title");
        lblcCurrentSkill.text = XmlModel.GetLanguage("generalsHeroPopu_curSkill");

        // 技能-当前技能名称
        UILabel lblCurrentSkill = UnityHelper.GetLabel(transform, "CurrentSkill/skillName");
        lblCurrentSkill.text = xmlSkill.name;

        // 查看技能表现
        UIButton btnLook = UnityHelper.GetButton(transform, "CurrentSkill/Look");
        // The lambda keeps heroInfo and xmlSkill from this Start call.
        EventDelegate.Add(btnLook.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            FightShowPopup.Show(heroInfo.skill_value.skill_lv, xmlSkill);
        });

        // 技能-技能描述
        UILabel lblSkillEffect = UnityHelper.GetLabel(transform, "CurrentSkill/ScrollView/effectDecs");
        // Levels 1 to 3 each use their own client value and levels 4 to 6 share client_4; any
        // other level leaves the label's prefab text.
        switch (heroInfo.skill_value.skill_lv)
        {
            case 1:
                lblSkillEffect.text = string.Format(xmlSkill.details, xmlSkill.client_1 / SKILL_OFFSET);
                break;
            case 2:
                lblSkillEffect.text = string.Format(xmlSkill.details, xmlSkill.client_2 / SKILL_OFFSET);
                break;
            case 3:
                lblSkillEffect.text = string.Format(xmlSkill.details, xmlSkill.client_3 / SKILL_OFFSET);
                break;
            case 4:
            case 5:
            case 6:
                lblSkillEffect.text = string.Format(xmlSkill.details, xmlSkill.client_4 / SKILL_OFFSET);
                break;
            default:
                break;
        }

        // 技能-技能图片
        UISprite sprSkillIcon = UnityHelper.GetSprite(transform, "CurrentSkill/SkillHead");
        sprSkillIcon.spriteName = xmlSkill.source_id.ToString();

        // 技能-技能等级
        UILabel lblSkillLv = UnityHelper.GetLabel(transform, "CurrentSkill/SkillHead/lvNum");
        lblSkillLv.text = "Lv." + heroInfo.skill_value.skill_lv.ToString();

        // 技能-技能品阶
        UILabel lblSkillQuality = UnityHelper.GetLabel(transform, "CurrentSkill/SkillHead/skillQuality");
        lblSkillQuality.text = xmlSkill.quality;

        // 技能-品质按钮
        UISprite sprQuality = UnityHelper.GetSprite(transform, "CurrentSkill/SkillHead/Border");
        sprQuality.spriteName = "item_" + xmlSkill.quality_lv;

        UISprite sprBackGround = UnityHelper.GetSprite(transform, "CurrentSkill/SkillHead/IconBg");
        sprBackGround.spriteName = "bg_" + xmlSkill.quality_lv;

        // 特技
        UILabel lblHerStuntTitle = UnityHelper.GetLabel(transform, "CurrentSkill/lbHeroStunt");
        lblHerStuntTitle.text = XmlModel.GetLanguage("generalsHeroPopu_expertise");
        UILabel lblHerStunt = UnityHelper.GetLabel(lblHerStuntTitle, "lbSkillDesc");
        lblHerStunt.text = xmlSpeciality.stunt;

        // 天赋-当前天赋
        UILabel lbCurrentTalentTitle = UnityHelper.GetLabel(transform, "Talent/lbTalent");
        lbCurrentTalentTitle.text = XmlModel.GetLanguage("generalsHeroPopu_curTalent");

        if (heroInfo.talent_value == null)  // 没有天赋显示锁
        {
            UILabel lblLockMsg = UnityHelper.GetLabel(transform, "Talent/lbLock");
            lblLockMsg.text = XmlModel.GetLanguage("com_lock_talent");

            UnityHelper.GetObject(transform, "Talent/Grid").SetActive(false);
        }
        else
        {
            // Slot i goes to renderer i, so the grid needs at least TALENT_NUM renderers.
            UIGeneralsTalentHeadItemRenderer[] renderers = UnityHelper.GetObject(transform, "Talent/Grid").GetComponentsInChildren<UIGeneralsTalentHeadItemRenderer>();
            int talentNum = heroInfo.talent_value.Length;

            for (int i = 0; i < TALENT_NUM; i++)
            {
                GeneralsTalentHeadData data = new GeneralsTalentHeadData();

                if (i < talentNum)
                {
                    // 判断是否是虚拟天赋
                    XmlTalent xmlTalent = XmlModel.Get<XmlTalent>(heroInfo.talent_value[i].talent_id);
                    // Only talents with an empty condition_id get an icon. A talent with a
                    // condition is a combination talent, so its slot shows as empty, like slots
                    // past the hero's talent count.
                    if (xmlTalent.condition_id == string.Empty)
                    {
                        data.spriteName = heroInfo.talent_value[i].talent_id.ToString();
                    }
                    else
                    {
                        data.isNull = true;
                    }
                }
                else
                {
                    data.isNull = true;
                }

                renderers[i].Data = data;
                renderers[i].eventHandler = OnShowTalent;
            }            
        }

        // 天赋-类型
        UILabel lblTalentTitle = UnityHelper.GetLabel(transform, "ComboTalent/lbTitle");
        lblTalentTitle.text = XmlModel.GetLanguage("generalsHeroPopu_talentCombination");

        // 天赋-名称
        UILabel lblTalentName = UnityHelper.GetLabel(transform, "ComboTalent/lbComboTalent");
        // Collects the distinct names of combination talents, in the order they are first seen.
        ArrayList talentNames = new ArrayList();

        if (heroInfo.talent_value == null)
        {
            lblTalentName.text = string.Empty;
        }
        else
        {
            foreach (CheckTalentValue talent in heroInfo.talent_value)
            {
                XmlTalent vo = XmlModel.Get<XmlTalent>(talent.talent_id);
                if (vo.condition_id != string.Empty && !talentNames.Contains(vo.name))
                {
                    talentNames.Add(vo.name);
                }
            }
        }

        // Names are appended to the label's current text, one per line.
        foreach (string nameWithColor in talentNames)
        {
            lblTalentName.text += nameWithColor + "\n";
        }

        // If nothing was written the label reads com_none; otherwise the whole list is coloured
        // red.
        if (string.Empty.Equals(lblTalentName.text))
        {
            lblTalentName.text = XmlModel.GetLanguage("com_none");
        }
        else
        {
            lblTalentName.color = ColorConfig.Red;
        }
        base.Start();
    }

    #region Private Function

    private void OnShowTalent(string type, object data)
    {
        GeneralsTalentHeadData talent = data as GeneralsTalentHeadData;
        // Filled slots open the description popup; empty ones show an alert naming the talent
        // grade from TALENT_LV.
        if (!talent.isNull)
        {
            GeneralsTalentDescPopup.Show(data as GeneralsTalentHeadData);
        }
        else
        {
            LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), TALENT_LV[talent.num]), null, 1.5f, 888);
        }
    }

    #endregion
}
