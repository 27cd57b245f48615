/// <summary>
/// A hero's attack type (att_typeid).
/// </summary>
public enum GeneralsOutfitType
{
    PhysicalAttack = 1,
}
