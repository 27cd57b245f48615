using ProtoBuf;

/// <summary>
/// Soldiers of one kind in the barracks or the hospital.
/// </summary>
[ProtoContract]
public class ArenaSoldierValue
{
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public int num;
    [ProtoMember(3)]
    public bool isLock;
}
