/// <summary>
/// String keys for under-palace events: listing, entering, resetting, reviving and auto battle.
/// </summary>
public class UnderPalaceEventType
{
    public const string GET_PALACE_LIST_SUCCEE = "Get_palace_list_succee";
    public const string ENTER_PALACE = "Enter_palace";
    public const string RESET_BACK = "Reset_back";
    public const string RELIVE_BACK = "Relive_back";
    public const string CLICK_ENTER_BUTTON = "ClickEnterButton";
    public const string CLICK_ENTER_BATTLE = "ClickEnterBattle";
    public const string FINSHI_THIS_BATTLE = "FinishThisBattle";
    public const string BUY_ENTER_PALACE = "BuyEnterPlace";
    public const string STAR_AUTO_BATTLE = "StarAutoBattle";
    public const string STOP_AUTO_BATTLE = "StopAutoBattle";
    public const string HAS_HONG_DIAN = "HasHongDian";
    public const string AUTO_BATTLE_SUC = "AutoBattleSuc";
    public const string AUTO_BATTLE_LOSE = "AutoBattleLose";
    public const string FIRST_FLAG = "FirstFlag";
}
