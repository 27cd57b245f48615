/// <summary>
/// Commands of the farmland module (PCSType.FarmlandList).
/// </summary>
public enum FarmlandList
{
    GetFarmList = 1,
    AttackFarm = 2,
    GiveupFarm = 3,
    ProtectFarm = 4,
}
