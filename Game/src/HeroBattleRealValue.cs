using ProtoBuf;

/// <summary>
/// Reply data of a viewed hero: battle values, items, training and runes.
/// </summary>
[ProtoContract]
public class HeroBattleRealValue
{
    [ProtoMember(1)]
    public HeroBattleDataValue heroBattleValue;
    [ProtoMember(2)]
    public ItemValue[] ItemList;
    [ProtoMember(3)]
    public HeroMedicamentValue[] medicamentList;
    [ProtoMember(4)]
    public StoneFuInfoVOListValue[] stoneList;
}
