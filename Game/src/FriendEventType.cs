/*
 * Collects the friend and invite string keys as constants. Their values are snake case with a
 * capital first letter.
 */
using System.Runtime.CompilerServices;

public class FriendEventType
{
	/// <summary>
	/// The value "Check_online_user_succ" does not follow the field name SET_FRIEND_LIST. Matching
	/// uses the value.
	/// </summary>
	public const string SET_FRIEND_LIST = "Check_online_user_succ";

	public const string APPLY_FRIENDS = "Apply_friends";

	public const string OPEN_FRIEND = "Open_friend_view";

	public const string ADD_FRIENDS = "Add_friends";

	public const string REFUSE_FRIENDS = "Refuse_friends";

	public const string DELETE_FRIENDS = "Delete_friends";

	public const string SEND_EMAIL = "Send_email";

	public const string DELETE_TE_FRIENDS = "Delete_te_friends";

	public const string OPEN_INVIDE = "Open_invide_view";

	public const string ENTER_CODE_SUCCESS = "Enter_code_success";

	public const string GET_INVIDE_REWARD = "Get_invide_reward";

	public const string MORE_FRIEND = "More_friend";
}
