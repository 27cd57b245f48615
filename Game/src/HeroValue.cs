using ProtoBuf;

/// <summary>
/// One hero the player owns, as the server sends it.
/// </summary>
[ProtoContract]
public class HeroValue
{
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public int user_id;
    [ProtoMember(3)]
    public int hero_id;
    [ProtoMember(4)]
    public int star;
    [ProtoMember(5)]
    public int quality_id;
    [ProtoMember(6)]
    public int level;
    [ProtoMember(7)]
    public int exp;
    [ProtoMember(8)]
    public int commander_added;
    [ProtoMember(9)]
    public int strength_added;
    [ProtoMember(10)]
    public int intelligence_added;
    [ProtoMember(11)]
    public int skill_id;
    [ProtoMember(12)]
    public int skill_lv;
    [ProtoMember(13)]
    public int skill_exp;
    [ProtoMember(14)]
    public int talent_refresh_count;
    [ProtoMember(15)]
    public int talent_refresh_time;
    [ProtoMember(16)]
    public string talent_id_arr;
    [ProtoMember(17)]
    public int is_counsellor;
    [ProtoMember(18)]
    public int status;
    [ProtoMember(19)]
    public int new_star;
    [ProtoMember(20)]
    public int gout;

    /// <summary>
    /// Every field is a value type or an immutable string, so the copy is independent.
    /// </summary>
    public HeroValue Clone()
    {
        return (HeroValue)MemberwiseClone();
    }
}
