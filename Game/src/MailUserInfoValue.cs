using ProtoBuf;

/// <summary>
/// The player named in a battle report and the map cell of the fight.
/// </summary>
[ProtoContract]
public class MailUserInfoValue
{
    [ProtoMember(1)]
    public int userid;
    [ProtoMember(2)]
    public string nickname;
    [ProtoMember(3)]
    public int level;
    [ProtoMember(4)]
    public string huid;
    [ProtoMember(5)]
    public string family_name;
    [ProtoMember(6)]
    public int battle_num;
    [ProtoMember(7)]
    public int avatarID;
    [ProtoMember(8)]
    public int x;
    [ProtoMember(9)]
    public int y;
}
