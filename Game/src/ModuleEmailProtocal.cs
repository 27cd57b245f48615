/// <summary>
/// Commands of the mail module (ServerProtocal.MJ_ACTION_EMAIL).
/// </summary>
public enum ModuleEmailProtocal
{
    MSG_SEND_GET_VIEW = 1,
    MSG_SEND_TAG = 2,
    MSG_SEND_REVIEW_EMAIL = 3,
    MSG_SEND_DELETE_EMAIL = 4,
    MSG_SEND_DELETE_ALL_HASREAD = 5,
    MSG_SEND_WRITE_MAIL = 6,
    MSG_SEND_FAMAIL = 7,
    MSG_SEND_HAS_REWARD = 8,
    MSG_SEND_EMAIL_SHOW_DETAILED_BATTLE = 9,
}
