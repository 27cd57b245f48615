/*
 * Carries one hero's battle data as decoded from a protobuf message. It holds identity and level,
 * the added and total commander, strength and intelligence, and current and maximum health. Each
 * combat stat comes as a basis and a total, with nested skill and talent data. It has no logic,
 * and readers take its public fields directly.
 */
using ProtoBuf;

/// <summary>
/// The battle values of a viewed hero: base and total attributes, skill and talents.
/// </summary>
[ProtoContract]
public class HeroBattleDataValue
{
    /// <summary>
    /// Each ProtoMember number is the field's tag on the wire. Tags must stay unique and unchanged,
    /// or replies decode into the wrong fields, while field names can change freely.
    /// </summary>
    [ProtoMember(1)]
    public int hero_id;
    [ProtoMember(2)]
    public int hero_lv;
    [ProtoMember(3)]
    public int hero_quality;
    [ProtoMember(4)]
    public int star;
    [ProtoMember(5)]
    public int new_star;
    [ProtoMember(6)]
    public int power;
    [ProtoMember(7)]
    public int commander_added;
    [ProtoMember(8)]
    public int strength_added;
    [ProtoMember(9)]
    public int Intelligence_added;
    [ProtoMember(10)]
    public int total_commander;
    [ProtoMember(11)]
    public int total_strength;
    [ProtoMember(12)]
    public int total_intelligence;
    [ProtoMember(13)]
    public int hpCur;
    [ProtoMember(14)]
    public int hpMax;
    [ProtoMember(15)]
    public int physicalAttact_basis;
    [ProtoMember(16)]
    public int physicalDefend_basis;
    [ProtoMember(17)]
    public int magicAttact_basis;
    [ProtoMember(18)]
    public int magicDefend_basis;
    [ProtoMember(19)]
    public int dodge_basis;
    [ProtoMember(20)]
    public int hit_basis;
    [ProtoMember(21)]
    public int crit_basis;
    [ProtoMember(22)]
    public int counterattack_basis;
    [ProtoMember(23)]
    public int total_physicalAttact;
    [ProtoMember(24)]
    public int total_physicalDefend;
    [ProtoMember(25)]
    public int total_magicAffect;
    [ProtoMember(26)]
    public int total_magicDefend;
    [ProtoMember(27)]
    public int total_dodge;
    [ProtoMember(28)]
    public int total_hit;
    [ProtoMember(29)]
    public int total_crit;
    [ProtoMember(30)]
    public int total_counterattack;
    [ProtoMember(31)]
    public CheckSkillValue skill_value;
    [ProtoMember(32)]
    public CheckTalentValue[] talent_value;
}
