/// <summary>
/// The kinds of buff shown on the city; War, PlaceBuff and Equip are the names the script library
/// gives the same three.
/// </summary>
public enum BuffType
{
    WAR = 1,
    CITY = 2,
    EQUIP = 3,
    War = WAR,
    PlaceBuff = CITY,
    Equip = EQUIP,
}
