/// <summary>
/// Time and damage for one duel.
/// </summary>
public class FamilyBossPDamageValue
{
    //决斗时间
    public int time;
    //决斗伤害
    public int damage;
}
