/*
 * Declares static methods for a notification text with a time of day or a full date, a
 * daily-repeat flag, and clearing.
 */
using UnityEngine;
public class NotificationHelper
{

	public NotificationHelper ()
	{
	}
	/// <summary>
	/// hour minute 小时 和 分钟
	/// </summary>
	public static void NotificationMessage(string message,int hour,int minute,bool isRepeatDay){
		}
	public static void NotificationMessage(string message,System.DateTime newDate,bool isRepeatDay){
	}
	public static void CleanNotification(){
	}
}
