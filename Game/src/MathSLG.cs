using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武将战斗力, after the formula above GeneralsRunesController.UpdataHeroBaseAttribute, from the
/// nine attributes of GlobalModel.GetAllDataTypeNum (their bonuses already applied): 物攻, 物防,
/// 法攻, 法防, 生命, 闪避, 命中, 暴击, 反击.
/// </summary>
public class MathSLG
{
    /// <summary>
    /// 战力系数 C.
    /// </summary>
    private const float POWER_RATE = 20f;

    /// <summary>
    /// 战力 = C x 攻击 + 战法品质 x 100 + 战法等级 x 100 + 天赋个数 x 100 + 专属天赋个数 x 500
    /// + (防御 + 生命 / 10) x C + 攻击 x 0.5 + (命中 + 闪避) x 1666 + 暴击 x 2000 x (1 + 暴击伤害加成)
    /// + 反击 x 2000 + 生命 / 10. The attack is the one of the hero's attack type (1 physical, else
    /// spell); the defence is both defences; the crit damage bonus comes raw from the runes, in
    /// thousandths.
    /// </summary>
    public static int Power(List<float> attribute, int attType, int skillQuality, int skillLevel, int talentNum, int specialTalentNum, float critDamageAdd)
    {
        float attack = attType == 1 ? attribute[0] : attribute[2];
        float defence = attribute[1] + attribute[3];
        float hp = attribute[4];
        float power = POWER_RATE * attack
            + skillQuality * 100 + skillLevel * 100 + talentNum * 100 + specialTalentNum * 500
            + (defence + hp / 10f) * POWER_RATE
            + attack * 0.5f
            + (attribute[5] + attribute[6]) * 1666
            + attribute[7] * 2000 * (1f + critDamageAdd / 1000f)
            + attribute[8] * 2000
            + hp / 10f;
        return Mathf.FloorToInt(power);
    }
}
