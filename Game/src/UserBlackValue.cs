using ProtoBuf;

/// <summary>
/// A player on the black list.
/// </summary>
[ProtoContract]
public class UserBlackValue
{
    [ProtoMember(1)]
    public int user_id;
    [ProtoMember(2)]
    public string nickname;
}
