/*
 * Collects the chat string keys as public constants. Being const, each value is compiled into
 * every place that uses it, so a changed value reaches only code that is rebuilt.
 */
using System.Runtime.CompilerServices;

public class ChatEventType
{
	public const string SEND_SUCCEED = "SendSucceed";

	public const string RECV_SUCCEED = "RecvSucceed";

	public const string CLICK_NAME = "ClickName";

	public const string SHOW_PRIVATE = "ShowPrivate";

	public const string CLICK_TRANSLATE = "ClickTranslate";

	public const string TRANSLATE_MESSAGE = "TranslateMessage";

	public const string CHANGE_CHANNEL = "ChangeChannel";

	public const string MESSAGE_TRANSLATE_SUCCEED = "MessageTranslateSucceed";
}
