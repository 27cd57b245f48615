/// <summary>
/// Action codes used in battle; the numbers are the values exchanged for each action, so they must
/// not be renumbered.
/// </summary>
public class BattleAction
{
	/// <summary>
	/// Code 0 marks an entry with no action.
	/// </summary>
	public const int Nothing = 0;
    //减少HP
    public const int ReduceHP = 1;
    //恢复HP
    public const int IncreaseHP = 2;
    //恢复产钱
    public const int IncreaseSkill = 3;
    //减少产钱
    public const int ReduceSkill = 4;
    //附加增益
    public const int AddBuff = 5;
    //附加负面
    public const int RemoveBuff = 6;
    //攻击
    public const int Strike = 7;
    //反击
    public const int StrikeBack = 8;
    //溅射
    public const int SplashInk = 9;
    //毒
    public const int Poison = 10;
    //点燃
    public const int Burn = 11;
    //重生
    public const int Rebirth = 12;
    //死亡
    public const int Death = 13;
    //点燃(和每回合自动恢复技能点分开)
    public const int Ignition = 14;
}
