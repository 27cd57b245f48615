/*
 * Plays one battle report as a chain of actions: ExecuteCourse routes each FightingCourseValue by
 * its action code to a parser, and each parser calls ExecuteNextCourse when its animation is done.
 * A subclass supplies the chain through ExecuteNextCourse, the unit lookup through GetTeam (keys
 * shaped "server-user-tid") and the HP reaction through ChangeHP. The base versions of these three
 * do nothing or return null. Any parser that cannot find its unit still calls onFinish, so the
 * chain keeps going. Timing comes from the shared constants and UpdateManager.DelayCall.
 */
using System;
using UnityEngine;

public class FightController : Controller
{
    public const float SHAKER_TIME = 0.5f;
    /// <summary>
    /// Wait after an effect starts before the next course runs, used by the cure, skill and talent
    /// paths.
    /// </summary>
    public const float EFFECT_DELAY = 0.5f;
    /// <summary>
    /// Gap between the "Flash" fire effect and the skill that follows it.
    /// </summary>
    public const float FLASH_TIME = 0.2f;

    // action 上一步的行为
    protected int mLastAction = 0;

    /// <summary>
    /// Receives the HP drop of one unit; positive means HP was lost, negative means HP was gained.
    /// </summary>
    protected virtual void ChangeHP(int num, bool isOwn) { }

    protected virtual UIBattleTeam GetTeam(string key) { return null; }


    /// <summary>
    /// 行动解析总处理总流程
    /// </summary>
    /// <param name="course"></param>
    protected void ExecuteCourse(FightingCourseValue course)
    {
        // Codes 1–2 cure or damage, 3–4 action slot, 5–6 buffs, 7, 8 and 13 strikes, 9 skill or
        // talent cast, 12 rebirth; any other code goes to ImmediateCourse.
        switch (course.action)
        {
            case 1:
            case 2:
                ParseCureCourse(course, ExecuteNextCourse);
                break;
            case 3:
            case 4:
                ChangeSkillBout(course, ExecuteNextCourse);
                break;
            case 5:
            case 6:
                ChangeBuffBout(course, ExecuteNextCourse);
                break;
            case 7:
            case 8:
            case 13:
                ParseStrikeCourse(course, ExecuteNextCourse);
                break;
            case 9:
                ParseSkillCourse(course, ExecuteNextCourse);
                break;
            case 12:
                ParseRebirthCourse(course, ExecuteNextCourse);
                break;
            default:
                ImmediateCourse(course, ExecuteNextCourse);
                break;
        }
        // Assigned only after the parser returns; a parser that calls onFinish synchronously
        // starts the next course before this line runs, so ParseSkillCourse sees the action that
        // came before.
        mLastAction = course.action;
    }

    protected virtual void ExecuteNextCourse() { }

    /// <summary>
    /// 解析治疗类
    /// </summary>
    /// <param name="course"></param>
    /// <param name="onFinish"></param>
    protected virtual void ParseCureCourse(FightingCourseValue course, VoidEventHandler onFinish)
    {
        FightKillValue[] temps = course.operKillerUpdate;
        for (int i = 0; i < temps.Length; i++)
        {
            UIBattleTeam team = GetTeam(temps[i].serverid + "-" + temps[i].userid + "-" + temps[i].tid);
            if (team != null)
            {
                // Action 1 shows showNum as a loss; action 2 shows its absolute value as a gain,
                // so a negative showNum still appears positive.
                if (course.action == 1)
                    team.ShowLabel(UIBattleAlert.Type.Sub, temps[i].showNum);
                else if (course.action == 2)
                    team.ShowLabel(UIBattleAlert.Type.Add, Mathf.Abs(temps[i].showNum));
                // The delta is taken from curHp before ChangeForse applies the new value, e.g.
                // curHp 1000 and currentHp 800 pass 200.
                ChangeHP(team.curHp - temps[i].currentHp, team.isOwn);
                team.ChangeForse(temps[i].currentHp, true);
                team.PlayHitEffect(32020004);
            }
        }
        // Unlike the slot, buff and rebirth parsers, which finish at once, cure waits EFFECT_DELAY
        // so the hit effect can be seen.
        UpdateManager.GetInstance().DelayCall(onFinish, EFFECT_DELAY);
    }

    /// <summary>
    /// 修改行动槽
    /// </summary>
    protected virtual void ChangeSkillBout(FightingCourseValue course, VoidEventHandler onFinish)
    {
        FightKillValue[] temps = course.operKillerUpdate;
        for (int i = 0; i < temps.Length; i++)
        {
            UIBattleTeam team = GetTeam(temps[i].serverid + "-" + temps[i].userid + "-" + temps[i].tid);
            if (team != null)
            {
                // currentTime becomes the unit's new action-slot value.
                team.ChangeBout(temps[i].currentTime);
            }
        }
        onFinish();
    }

    protected virtual void ChangeBuffBout(FightingCourseValue course, VoidEventHandler onFinish)
    {
        FightKillValue[] temps = course.operKillerUpdate;
        for (int i = 0; i < temps.Length; i++)
        {
            UIBattleTeam team = GetTeam(temps[i].serverid + "-" + temps[i].userid + "-" + temps[i].tid);
            if (team != null)
            {
                // Each entry carries its own action code; entries that are neither 5 nor 6 are
                // ignored.
                if (temps[i].action == 5)
                    team.AddBuff(temps[i].buff, temps[i].showNum);
                else if (temps[i].action == 6)
                    team.RemoveBuff(temps[i].buff, temps[i].showNum);
            }
        }
        // Buff changes can come from the acting side and the target side, so both lists are
        // applied.
        temps = course.targetKillerUpdate;
        for (int i = 0; i < temps.Length; i++)
        {
            UIBattleTeam team = GetTeam(temps[i].serverid + "-" + temps[i].userid + "-" + temps[i].tid);
            if (team != null)
            {
                if (temps[i].action == 5)
                    team.AddBuff(temps[i].buff, temps[i].showNum);
                else if (temps[i].action == 6)
                    team.RemoveBuff(temps[i].buff, temps[i].showNum);
            }
        }
        onFinish();
    }

    /// <summary>
    /// 近战攻击以及远程攻击(每一轮sp的增加统一在前端处理，) 
    /// </summary>
    /// <param name="course"></param>
    /// <param name="onFinish"></param>
    protected virtual void ParseStrikeCourse(FightingCourseValue course, VoidEventHandler onFinish)
    {
        // The acting unit is keyed by the course's oper fields, not by an entry in a
        // FightKillValue list.
        var team = GetTeam(course.operServerid + "-" + course.operId + "-" + course.operTidAct);
        if (team == null)
        {
            onFinish();
            return;
        }
        // A skill or talent sub-action gets the skill animation; a plain strike uses the attack
        // animation.
        if (course.operSkillLittle != 0 || course.operTalentLittle != 0)
            PlaySkillAnimation(team, course, onFinish);
        else
            PlayAttackAnimation(team, course, onFinish);
        // The Back label is shown right after the animation starts, not after it finishes.
        if (course.action == 8)
            team.ShowLabel(UIBattleAlert.Type.Back, string.Empty);
    }

    /// <summary>
    /// 解析释放技能类
    /// </summary>
    /// <param name="course"></param>
    /// <param name="onFinish"></param>
    protected virtual void ParseSkillCourse(FightingCourseValue course, VoidEventHandler onFinish)
    {
        var team = GetTeam(course.operServerid + "-" + course.operId + "-" + course.operTidAct);
        if (team == null)
        {
            onFinish();
            return;
        }
        // A skill id is checked first; the talent id is only looked at when operSkillId is 0.
        if (course.operSkillId != 0)
        {
            XmlSkill xmlskill = XmlModel.Get("XmlSkill", course.operSkillId) as XmlSkill;
            // A skill whose animation_control is not 1 gets no display at all and finishes at
            // once.
            if (xmlskill != null && xmlskill.animation_control == 1)
            {
                if (team.isOwn)
                {
                    // The unit is brought in front for the cast, and StartChangeDepth(0.7f) spans
                    // the FLASH_TIME 0.2 plus EFFECT_DELAY 0.5 that follow.
                    team.ChangeDepth(100);
                    team.StartChangeDepth(0.7f);
                    UpdateManager.GetInstance().DelayCall(delegate
                    {
                        team.ShowLabel(UIBattleAlert.Type.Skill, xmlskill.name);
                        team.PlayFireEffect(xmlskill.animation_id);
                        AudioManager.PlaySound("skill");
                        UpdateManager.GetInstance().DelayCall(onFinish, EFFECT_DELAY);
                    }, FLASH_TIME);
                }
                else
                {
                    team.ChangeDepth(100);
                    team.StartChangeDepth(0.7f);
                    UpdateManager.GetInstance().DelayCall(delegate
                    {
                        team.ShowLabel(UIBattleAlert.Type.Skill, xmlskill.name);
                        team.PlayFireEffect(xmlskill.animation_id);
                        AudioManager.PlaySound("skill");
                        UpdateManager.GetInstance().DelayCall(onFinish, EFFECT_DELAY);
                    }, FLASH_TIME);
                }
            }
            else
            {
                onFinish();
            }
        }
        else if (course.operTalentId != 0)
        {
            XmlTalent xml = XmlModel.Get("XmlTalent", course.operTalentId) as XmlTalent;
            if (xml != null)
            {
                // The talent sound is skipped when the previous course was also a cast (action 9),
                // so back-to-back casts do not play it twice.
                if (mLastAction != 9) AudioManager.PlaySound("talent");
                team.ShowLabel(UIBattleAlert.Type.Talent, xml.name);
                UpdateManager.GetInstance().DelayCall(onFinish, EFFECT_DELAY);
            }
            else
            {
                onFinish();
            }
        }
    }

    /// <summary>
    /// 解析复活
    /// </summary>
    /// <param name="course"></param>
    /// <param name="onFinish"></param>
    protected virtual void ParseRebirthCourse(FightingCourseValue course, VoidEventHandler onFinish)
    {
        FightKillValue[] temps = course.operKillerUpdate;
        for (int i = 0; i < temps.Length; i++)
        {
            UIBattleTeam team = GetTeam(temps[i].serverid + "-" + temps[i].userid + "-" + temps[i].tid);
            if (team != null)
            {
                // currentHp is the HP the unit is revived with.
                team.Rebirth(temps[i].currentHp);
            }
        }
        onFinish();
    }

    /// <summary>
    /// 尽量让角色即时做出状态改变的动作
    /// </summary>
    protected virtual void ImmediateCourse(FightingCourseValue course, VoidEventHandler onFinish)
    {
        // The fallback for action codes with no parser of their own: hit info is shown on both
        // sides at once, with no delay.
        FightKillValue[] temps = course.operKillerUpdate;
        for (int i = 0; i < temps.Length; i++)
        {
            UIBattleTeam team = GetTeam(temps[i].serverid + "-" + temps[i].userid + "-" + temps[i].tid);
            if (team != null) team.ShowHitInfo(temps[i], team.arms, false);
        }
        temps = course.targetKillerUpdate;
        for (int i = 0; i < temps.Length; i++)
        {
            UIBattleTeam team = GetTeam(temps[i].serverid + "-" + temps[i].userid + "-" + temps[i].tid);
            if (team != null) team.ShowHitInfo(temps[i], team.arms, false);
        }
        onFinish();
    }

    /// <summary>
    /// 演示技能攻击动画
    /// </summary>
    protected virtual void PlaySkillAnimation(UIBattleTeam team, FightingCourseValue course, VoidEventHandler onFinish)
    {
        FightKillValue[] beKillers = course.targetKillerUpdate;
        FightKillValue[] killers = course.operKillerUpdate;
        // akControl starts at 3, so if the XML row is missing the course falls back to a plain
        // attack.
        int akEffectId = 0, dfEffectId = 0, akControl = 3, dfControl = 3;
        // A skill sub-action takes priority when both operSkillLittle and operTalentLittle are
        // set.
        if (course.operSkillLittle != 0)
        {
            XmlSkillAction xml = XmlModel.Get("XmlSkillAction", course.operSkillLittle) as XmlSkillAction;
            if (xml != null)
            {
                akEffectId = xml.animation_id_a;
                dfEffectId = xml.animation_id_d;
                akControl = xml.animation_control_a;
                dfControl = xml.animation_control_d;
            }
        }
        else if (course.operTalentLittle != 0)
        {
            XmlTalentAction xml = XmlModel.Get("XmlTalentAction", course.operTalentLittle) as XmlTalentAction;
            if (xml != null)
            {
                akEffectId = xml.animation_id;
                dfEffectId = xml.animation_id_d;
                akControl = xml.animation_control;
                dfControl = xml.animation_control_d;
            }
        }
        if (akControl == 3)
        {
            PlayAttackAnimation(team, course, onFinish);
            return;
        }
        
        // Flash plays first; the skill attack starts FLASH_TIME later and calls onFinish when it
        // ends.
        team.PlayFireEffect("Flash");
        UpdateManager.GetInstance().DelayCall(delegate
        {
            team.PlaySkillAttack(akEffectId, dfEffectId, akControl, dfControl, beKillers, killers, onFinish);
        }, FLASH_TIME);
    }

    /// <summary>
    /// 演示近战与远程攻击
    /// </summary>
    protected virtual void PlayAttackAnimation(UIBattleTeam team, FightingCourseValue course, VoidEventHandler onFinish)
    {
        FightKillValue target = null;
        // The first target-side entry is the victim; if there is none, the first acting-side entry
        // is used instead.
        if (course.targetKillerUpdate.Length > 0) target = course.targetKillerUpdate[0];
        else if (course.operKillerUpdate.Length > 0) target = course.operKillerUpdate[0];
        if (target != null)
        {
            UIBattleTeam beTeam = GetTeam(target.serverid + "-" + target.userid + "-" + target.tid);
            if (beTeam != null)
            {
                // Arms 91 and 93 attack up close (fixed in place on action 8); any other arms
                // value attacks from range.
                if (team.arms == 91 || team.arms == 93)
                {
                    if (course.action == 8)
                        team.PlayFixedAttack(beTeam, target, onFinish);
                    else
                        team.PlayCloseAttack(beTeam, target, onFinish);
                }
                else
                    team.PlayRemoteAttack(beTeam, target, onFinish);
            }
            else
            {
                Logger.Log("找不到攻击目标！");
                onFinish();
            }
        }
        else
        {
            Logger.Log("无攻击目标数据！");
            onFinish();
        }
    }
}
