/*
 * Formats second counts as clock strings and converts Unix-second timestamps to DateTime. The
 * static ticks holds the current timestamp in seconds since the epoch and must be set before the
 * parameterless GetServerTime or GetUTCTime is used. Server time adds an hour offset read from
 * PlayerPrefs "channelHour", which is 0 if the key is unset.
 */
using System;
using UnityEngine;

public class TimeHelper
{
	public static long ticks;
	public static string GetString(int second)
	{
		// Hours wrap modulo 24: 90061 s gives "01:01:01", while GetStringAllHour gives "25:01:01".
		return string.Format("{0:00}:{1:00}:{2:00}",second / 3600%24, second % 3600 / 60, second % 3600 % 60);
	}
	public static string GetStringAllHour(int second)
	{
		return string.Format("{0:00}:{1:00}:{2:00}",second / 3600, second % 3600 / 60, second % 3600 % 60);
	}
	public static string GetStringAllDay(int second)
	{
		return (second/86400)+"d:"+string.Format("{0:00}:{1:00}:{2:00}",second % 86400 / 3600, second % 86400% 3600 / 60, second % 86400 % 3600 % 60);
	}
	public static string GetStringAllDay2(int second)
	{
		int restDay=second/86400;
		// Under one day the "d:" prefix is left out: 3661 gives "01:01:01", and 90061 gives
		// "1d:01:01:01".
		if(restDay==0){
			return string.Format("{0:00}:{1:00}:{2:00}",second % 86400 / 3600, second % 86400 % 3600 / 60, second % 86400 % 3600 % 60);
		}
		return (second/86400)+"d:"+string.Format("{0:00}:{1:00}:{2:00}",second % 86400 / 3600, second % 86400% 3600 / 60, second % 86400 % 3600 % 60);
	}
	public static string GetStringWithoutHour(int second)
	{
		return string.Format("{0:00}:{1:00}",second / 60, second % 60);
	}

    public static DateTime GetServerTime(long time)
	{
		DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		dtStart = dtStart.AddSeconds(time);
		dtStart = dtStart.AddHours(PlayerPrefs.GetInt("channelHour"));
        return dtStart;
	}

    public static DateTime GetServerTime()
	{
		return GetServerTime( ticks);
	}
    public static long GetServerTimeTicks()
	{
		return TimeHelper.ConvertDateTimeInt(GetServerTime());
	}

    public static DateTime GetUTCTime()
	{
		DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		dtStart = dtStart.AddSeconds(ticks);
		return dtStart;
	}

    public static long ConvertDateTimeInt(System.DateTime dateTime)
    {
        System.DateTime startTime;
        System.DateTime dt = new System.DateTime(1970, 1, 1);
        // ToLocalTime shifts the epoch by the local UTC offset, and DateTime subtraction ignores
        // Kind. At UTC+8 the result is therefore 28800 seconds less than a plain Unix count would
        // be.
        startTime = dt.ToLocalTime();
        return (long)(dateTime - startTime).TotalSeconds;
    }
}
