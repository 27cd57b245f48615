using ProtoBuf;

/// <summary>
/// A farmland the player holds: the place, the region and the farmland's slot in it.
/// </summary>
[ProtoContract]
public class SelfFarmlandRegionValue
{
    [ProtoMember(1)]
    public int place_id;
    [ProtoMember(2)]
    public int region_id;
    [ProtoMember(3)]
    public int farmland_pos;
}
