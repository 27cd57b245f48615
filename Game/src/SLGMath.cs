using UnityEngine;

/// <summary>
/// 武将属性公式: a hero's stats from its XmlHero base values, breakthrough level (quality_id), star
/// and new_star, the values derived from them, and the experience of a training slot.
/// </summary>
public class SLGMath
{
    /// <summary>
    /// 总属性 = 基础属性 x 突破系数 x 星级系数 + 附加属性. The added (trained) amount is not scaled.
    /// </summary>
    public static int Total(int baseValue, int quality, int added, int star, int newStar = 0)
    {
        return Mathf.FloorToInt(baseValue * QualityRate(quality) * StarRate(star, newStar)) + added;
    }

    /// <summary>
    /// 进阶增加的属性: the total at the next breakthrough level less the total now.
    /// </summary>
    public static int SubTotal(int baseValue, int quality, int added, int star, int newStar = 0)
    {
        return Total(baseValue, quality + 1, added, star, newStar) - Total(baseValue, quality, added, star, newStar);
    }

    /// <summary>
    /// 攻击 = 总属性 x 2 + 基础属性 x 0.2 x (等级 - 1): each level adds a share of the base stat.
    /// </summary>
    public static float Phy_att(int total, int baseValue, int level)
    {
        return total * 2f + baseValue * 0.2f * (level - 1);
    }

    /// <summary>
    /// 防御 = (攻击属性 x 0.5 + 统率) x 等级系数. Linear in both totals, so (a, 0) and (0, c) give the
    /// two parts of (a, c).
    /// </summary>
    public static float Phy_def(int attackTotal, int commanderTotal, int level)
    {
        return (attackTotal * 0.5f + commanderTotal) * LevelRate(level);
    }

    /// <summary>
    /// 生命上限 = 统率 x 10 x 等级系数.
    /// </summary>
    public static float Hero_hp(int commanderTotal, int level)
    {
        return commanderTotal * 10f * LevelRate(level);
    }

    /// <summary>
    /// 闪避, 命中, 暴击, 反击: the base rate grown by breakthrough level and stars like the stats.
    /// </summary>
    public static float Hero_suxing(int baseValue, int quality, int star, int newStar)
    {
        return baseValue * QualityRate(quality) * StarRate(star, newStar);
    }

    /// <summary>
    /// 训练位星级加成: level 1 gives the full camp experience, each further star level half again
    /// (1, 1.5, 2, 2.5 for levels 1 to 4).
    /// </summary>
    public static float StartPre(int level)
    {
        return 1f + (level - 1) * 0.5f;
    }

    /// <summary>
    /// 训练经验 = 兵营等级的训练经验 (XmlBarracks.training) x 加成. A camp level with no row gives 0.
    /// </summary>
    public static int TranningExp(int campLevel, float pre)
    {
        XmlBarracks barracks = XmlModel.Get<XmlBarracks>(campLevel);
        if (barracks == null)
        {
            return 0;
        }
        return Mathf.FloorToInt(barracks.training * pre);
    }

    // 突破系数: 10% more per breakthrough level above the first.
    private static float QualityRate(int quality)
    {
        return 1f + (quality - 1) * 0.1f;
    }

    // 星级系数: 10% more per star above the first, 5% per new star.
    private static float StarRate(int star, int newStar)
    {
        return 1f + (star - 1) * 0.1f + newStar * 0.05f;
    }

    // 等级系数: 5% more per level above the first.
    private static float LevelRate(int level)
    {
        return 1f + (level - 1) * 0.05f;
    }
}
