/// <summary>
/// String keys for treasure map events: opening the map, team info, invites, battle and position
/// changes.
/// </summary>
public class TreasureMapEventType
{
    public const string OPEN_MAP = "OpenMap";
    public const string GET_TEAM_INFO = "GetTeamInfo";
    public const string JOIN_CHAT_MAP = "JoinChatMap";
    public const string JOIN_FRIEND_MAP = "JoinFriendMap";
    public const string OPEN_VIEW = "OpenView";
    /// <summary>
    /// The invite keys spell the word as Invide in both the name and the value.
    /// </summary>
    public const string INVIDE = "Invide";
    public const string RECEIVE_INVIDE = "ReceiveInvide";
    public const string REFUSE_INVIDE = "RefuseInvide";
    public const string GET_FRIEND_LIST = "GetFriendList";
    public const string CLOSE = "Close";
    public const string RECEIVE_BATTLE = "ReceiveBattle";
    public const string CHANGE_POSITION = "ChangePosition";
    public const string CLOSE_TO_START = "CloseToStart";
    public const string TEAM_BREAK = "TeamBreak";
    public const string CLICK_HEAD = "TeamBreak";
    public const string JOIN_MAP = "JoinMap";
}
