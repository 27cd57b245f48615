/*
 * Collects the login, registration, character-creation and entry string keys as constants. Success
 * and failure each have their own key, so none of them equals another.
 */
using System.Runtime.CompilerServices;

public class LoginEventType
{
	public const string LOGIN_SUCCEED = "LoginSucceed";

	public const string LOGIN_FAILED = "LoginFailed";

	public const string REGISTER_SUCCEED = "RegisterSucceed";

	public const string REGISTER_FAILED = "RegisterFailed";

	public const string CREATE_CHARACTER = "CreateCharacter";

	public const string CREATE_SUCCEED = "CreateSucceed";

	public const string CREATE_FAILED = "CreateFailed";

	public const string ENTER_SUCCEED = "EnterSucceed";

	public const string ENTER_FAILED = "EnterFailed";

	public const string LOAD_COMPLETE = "LoadComplete";

	public const string SET_CHANNEL = "SetChannel";

	public const string CONTINUE_GAME = "ContinueGame";

	/// <summary>
	/// "ChangeNameSucceed" is distinct from CityEventType.CHANGE_NAME ("ChangeName").
	/// </summary>
	public const string CHANGE_NAME_SUCCEED = "ChangeNameSucceed";

	public const string GOTO_GUIDE = "GotoGuide";

	public const string ENTER_AFTER_CHECK_LOGIN = "EnterAfterCheckLogin";
}
