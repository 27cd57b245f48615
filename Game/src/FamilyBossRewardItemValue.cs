/// <summary>
/// 家族Boss奖励
/// </summary>
public class FamilyBossRewardItemValue
{
    /// <summary>
    /// Keeps the XmlGuildBossReward record together with the integer values declared after it.
    /// </summary>
    public XmlGuildBossReward xml;
    public int p_damage;
    public int g_damage;
    public int type;
    public int boss_lv;
    public int open_lv;
}
