using ProtoBuf;

/// <summary>
/// The soldiers of the barracks or the hospital, the army counts and the recruit or treatment
/// under way.
/// </summary>
[ProtoContract]
public class ArenaOpenSoldierValue
{
    [ProtoMember(1)]
    public ArenaSoldierValue[] soldierList;
    [ProtoMember(2)]
    public ArenaSoldierValue[] battleSoldierList;
    [ProtoMember(3)]
    public ArenaTrainValue trainValue;
    [ProtoMember(4)]
    public int cityArmy;
    [ProtoMember(5)]
    public int hospitalArmy;
    [ProtoMember(6)]
    public int fightArmy;
    [ProtoMember(7)]
    public int costNum;
}
