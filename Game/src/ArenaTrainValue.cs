using ProtoBuf;

/// <summary>
/// The recruit or treatment under way: id lists "sid:num" entries joined by '|'.
/// </summary>
[ProtoContract]
public class ArenaTrainValue
{
    [ProtoMember(1)]
    public string id;
    [ProtoMember(2)]
    public int num;
    [ProtoMember(3)]
    public int btype;
    [ProtoMember(4)]
    public int countTime;

    /// <summary>
    /// The number of the given soldier kind in the treatment; 0 when it has none.
    /// </summary>
    public int GetTreatNum(int sid)
    {
        if (string.IsNullOrEmpty(id)) return 0;
        string[] list = id.Split('|');
        for (int i = 0; i < list.Length; i++)
        {
            string[] pair = list[i].Split(':');
            if (pair.Length > 1 && int.Parse(pair[0]) == sid)
            {
                return int.Parse(pair[1]);
            }
        }
        return 0;
    }
}
