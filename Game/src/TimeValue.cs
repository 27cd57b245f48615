/// <summary>
/// A countdown in whole seconds, shown as "hh:mm:ss".
/// </summary>
public class TimeValue
{
    public const int HOUR = 24;
    public const int MINUTE = 60;
    public const int SECOND = 60;
    public const int HOUR_SECOND = 3600;

    private int mAllSecond;

    public TimeValue()
    {
    }

    public TimeValue(int second)
    {
        SetTime(second);
    }

    public TimeValue(int hour, int minute, int second)
    {
        SetTime(hour, minute, second);
    }

    public int AllSecond
    {
        get { return mAllSecond; }
    }

    /// <summary>
    /// A negative time counts as zero.
    /// </summary>
    public void SetTime(long second)
    {
        mAllSecond = second > 0 ? (int)second : 0;
    }

    public void SetTime(int hour, int minute, int second)
    {
        SetTime(hour * HOUR_SECOND + minute * MINUTE + second);
    }

    public bool IsEqualZero()
    {
        return mAllSecond == 0;
    }

    /// <summary>
    /// Takes one second off, stopping at zero; the countdown itself is changed.
    /// </summary>
    public static TimeValue operator --(TimeValue value)
    {
        value.SetTime(value.mAllSecond - 1);
        return value;
    }

    public override string ToString()
    {
        return FormatPrint(mAllSecond, true);
    }

    public static TimeValue CalculateTime(int second)
    {
        return new TimeValue(second);
    }

    public static int TimeToSecond(TimeValue value)
    {
        return value.AllSecond;
    }

    /// <summary>
    /// "hh:mm:ss"; with isAllHour false a time of a day or more is shown as "Nd:hh:mm:ss".
    /// </summary>
    public static string FormatPrint(int second, bool isAllHour = false)
    {
        if (second < 0) second = 0;
        return isAllHour ? TimeHelper.GetStringAllHour(second) : TimeHelper.GetStringAllDay2(second);
    }

    /// <summary>
    /// The largest whole unit only: 90 gives "1m", 7200 gives "2h", 86400 gives "1d".
    /// </summary>
    public static string FormatSimpleTime(int second)
    {
        if (second >= HOUR * HOUR_SECOND) return second / (HOUR * HOUR_SECOND) + "d";
        if (second >= HOUR_SECOND) return second / HOUR_SECOND + "h";
        if (second >= MINUTE) return second / MINUTE + "m";
        return second + "s";
    }
}
