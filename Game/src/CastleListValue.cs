using ProtoBuf;

/// <summary>
/// The battle chests and the seconds left on the one counting down.
/// </summary>
[ProtoContract]
public class CastleListValue
{
    [ProtoMember(1)]
    public int count_time;
    [ProtoMember(2)]
    public CastleChestTaskValue[] data;

    /// <summary>
    /// The chests that are open and not yet taken: counting down or ready.
    /// </summary>
    public int waitOrGetChestNum
    {
        get
        {
            if (data == null) return 0;
            int num = 0;
            for (int i = 0; i < data.Length; i++)
            {
                if (!data[i].isNotOpen && !data[i].isGet) num++;
            }
            return num;
        }
    }

    public bool isWaitOrGetChest
    {
        get { return waitOrGetChestNum > 0; }
    }

    /// <summary>
    /// The open chest still counting down, or null.
    /// </summary>
    public CastleChestTaskValue GetCountingTask
    {
        get
        {
            if (data == null) return null;
            for (int i = 0; i < data.Length; i++)
            {
                if (!data[i].isNotOpen && !data[i].isGet && !data[i].isCanGet) return data[i];
            }
            return null;
        }
    }
}
