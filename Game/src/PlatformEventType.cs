/*
 * Event names that the platform classes pass as the first argument to their TypeEventHandler. For
 * example, SDK_LOGIN goes with the login data after a successful login callback.
 */
using UnityEngine;

/// <summary>
/// 平台事件類型
/// </summary>
public class PlatformEventType 
{
	public const string SDK_INIT = "Sdk_Init";
	public const string SDK_LOGIN = "Sdk_Login";
	public const string SDK_PAY = "Sdk_Pay";
	public const string SDK_LOGOUT = "Sdk_Logout";
	public const string SDK_EXTRA = "Sdk_Extra";
	public const string SDK_BINGDING = "Sdk_Binding";
	public const string SDK_DOWNLOADCOMPLETE = "Sdk_DownloadComplete";
    public const string UPDATE_ACTIVICE = "update_active";
}
