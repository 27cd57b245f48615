/// <summary>
/// Commands of the camp's hero module (ProtocalType.Hero).
/// </summary>
public enum HeroProtocal
{
    Hero_Evolute = 1,
    Hero_GetMedals = 2,
}
