using ProtoBuf;

/// <summary>
/// One side of a battle report: the player, the heroes, the soldiers and their losses.
/// </summary>
[ProtoContract]
public class PersonMailInfoValue
{
    [ProtoMember(1)]
    public MailUserInfoValue userinfo;
    [ProtoMember(2)]
    public HeroOnFormListValue[] herovo;
    [ProtoMember(3)]
    public SoldierValue[] soldier;
    [ProtoMember(4)]
    public int akHeroPower;
    [ProtoMember(5)]
    public int dfHeroPower;
    [ProtoMember(6)]
    public int maxnum;
    [ProtoMember(7)]
    public int hurtnum;
    [ProtoMember(8)]
    public int deadnum;
    [ProtoMember(9)]
    public int index;
    [ProtoMember(10)]
    public bool isNpc;
    [ProtoMember(11)]
    public string npcName;
    [ProtoMember(12)]
    public int battle_num;
    [ProtoMember(13)]
    public int savenum;
}
