using ProtoBuf;

/// <summary>
/// One hero challenge of the tavern: its id, the challenges left and whether it may be fought.
/// </summary>
[ProtoContract]
public class TavernChallengeHeroValue
{
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public int num;
    [ProtoMember(3)]
    public int is_fight;
}
