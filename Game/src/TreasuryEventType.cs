/// <summary>
/// String keys for treasury events, matched by their exact value.
/// </summary>
public class TreasuryEventType
{
    public const string OPEN = "Open";
    public const string UPDATE = "Update";
    public const string ENTER = "Enter";
    public const string FASTPASS = "FastPass";
    public const string ADDARMY = "AddArmy";
    public const string MOVE = "Move";
    public const string EXIT = "Exit";
    public const string TIP_BUY_ACT = "TipBuyAct";
}
