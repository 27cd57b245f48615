/*
 * Collects the mail string keys as constants. Values mix snake case with a leading capital,
 * PascalCase and upper snake case, so each must be matched exactly as written.
 */
using System.Runtime.CompilerServices;

public class MailEventType
{
	public const string GET_MAIL_LIST_SUCC = "Get_mail_list_succ";

	public const string CLICK_GO_TO_ARENA = "Click_go_to_arena";

	public const string CLICK_GO_TO_INDIANA = "Click_go_to_indiana";

	public const string CLICK_FRIEND_REPLY = "Click_friend_reply";

	public const string FRIENDS = "Friends";

	public const string GANG_INVITE = "Gang_invite";

	public const string SEND_NEW_MAIL = "Send_new_mail";

	public const string GET_MORE_MAIL = "Get_more_mail";

	public const string NO_MAIL = "No_mail";

	public const string UPDATE_MAIL = "Update_mail";

	/// <summary>
	/// The three "All_..._Email" keys capitalise each word, unlike the neighbouring snake-case
	/// values.
	/// </summary>
	public const string ALL_SYSTEM_EMAIL = "All_System_Email";

	public const string ALL_BATTLE_EMAIL = "All_Battle_Email";

	public const string ALL_FRIEND_EMAIL = "All_Friend_Email";

	public const string CLICK_ICON_HEAD = "ClickIconHead";

	public const string TAG_HAS_READ = "TagHasRead";

	public const string DELETE_EMAIL = "DeleteEmail";

	public const string DELETE_ALL_EMAIL = "DeleteAllEmail";

	public const string REVIEW_EMAIL = "ReviewEmail";

	public const string GET_FUJIAN = "GetFuJian";

	public const string CHOOSE_FRIEND_NAME = "ChooseFriendName";

	public const string MAIL_DETAIL = "MailDetail";

	/// <summary>
	/// The last two keys use upper snake case equal to their field names.
	/// </summary>
	public const string CLOSE_MAIL_WINDOWS = "CLOSE_MAIL_WINDOWS";

	public const string EMAIL_SHOW_BATTLE_CONTENT_SUCCEED = "EMAIL_SHOW_BATTLE_CONTENT_SUCCEED";
}
