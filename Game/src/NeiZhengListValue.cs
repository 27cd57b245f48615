using ProtoBuf;

/// <summary>
/// The interior or clan mission board: its missions and the seconds before it refreshes.
/// </summary>
[ProtoContract]
public class NeiZhengListValue
{
    [ProtoMember(1)]
    public int count_time;
    [ProtoMember(2)]
    public bool isQuickFinish;
    [ProtoMember(3)]
    public NeiZhengValue[] listData;

    /// <summary>
    /// The missions that may be started: every not-started one while none is running or finished,
    /// else 0.
    /// </summary>
    public int CheckRedNum
    {
        get
        {
            if (listData == null) return 0;
            int num = 0;
            for (int i = 0; i < listData.Length; i++)
            {
                if (!listData[i].isNotStart || listData[i].isFinishTask) return 0;
                num++;
            }
            return num;
        }
    }

    /// <summary>
    /// True when a finished mission waits for its reward.
    /// </summary>
    public bool IsCanGet
    {
        get
        {
            if (listData == null) return false;
            for (int i = 0; i < listData.Length; i++)
            {
                if (listData[i].isFinishTask) return true;
            }
            return false;
        }
    }
}
