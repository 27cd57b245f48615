/// <summary>
/// Commands of the hero module (Protocol.HERO) sent by GeneralsModel.
/// </summary>
public class Hero
{
    /// <summary>
    /// The values are the command numbers sent under the hero module. No constant here uses 1, 6,
    /// 11 or 17 to 19, and each value below is distinct.
    /// </summary>
    public const int HERO_QCBL = 2;
    public const int HERO_WJPSJL = 3;
    public const int HERO_WJPSJLOOK = 4;
    public const int HERO_XJSJLOOK = 5;
    public const int HERO_ACT_SKILL = 7;
    public const int HERO_HERO_ACT_SKILL = 8;
    public const int FIRE_HERO = 9;
    public const int HERO_FIRE_HERO = 10;
    public const int HERO_HERO_CLEAR_HOT = 12;
    public const int RAPID_UPGRADE = 13;
    public const int TRAINING_BY_ACTIVATE = 14;
    public const int COMPOUND_MEDICAMENT = 15;
    public const int RESQUEST_OTHER_HERO_DATA = 16;
    public const int OPEN_HERO_MEDICAMENT = 20;
    public const int RESET_HERO_MEDICAMENT = 21;
}
