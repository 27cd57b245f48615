/*
 * Declares protobuf-net contracts for ranking responses. Each response type pairs an ActionResult
 * with a list_vo array of entries, and the family, prosperity and user power responses add an int
 * myRank that the hero response lacks. HeroInfoListValue nests a HeroInfoValue array holding
 * per-hero level, quality and star. The untagged mRanking fields are not serialized, so every
 * decoded entry has 0 there.
 */
using ProtoBuf;

[ProtoContract]
public class BattleProsperityListValue { 
    
    [ProtoMember(1)]public  string                   nickname; 
    
    [ProtoMember(2)]public  int                      num; 
    
    /// <summary>
    /// This message names the user field use_id, while others use user_id or userId; protobuf-net
    /// matches fields by tag number, so the names do not affect decoding.
    /// </summary>
    [ProtoMember(3)]public  int                      use_id; 
    
    [ProtoMember(4)]public  int                      pic; 
    
    [ProtoMember(5)]public  int                      level; 
    
    [ProtoMember(6)]public  string                   family_name; 
    
    [ProtoMember(7)]public  string                   pname; 

    /// <summary>
    /// Only tags 1 to 7 come from the wire; this value must be set on the client.
    /// </summary>
    public int mRanking;
} 


/// <summary>
/// Entry for the hero ranking; unlike the other entries it carries power, a formation id and nested
/// per-hero data.
/// </summary>
[ProtoContract]
public class HeroInfoListValue { 
    
    [ProtoMember(1)]public  string                   nickname; 
    
    [ProtoMember(2)]public  int                      level; 
    
    [ProtoMember(3)]public  string                   familyname; 
    
    [ProtoMember(4)]public  int                      power; 
    
    [ProtoMember(5)]public  int                      form_id;             // 冗余一个阵形Id
    
    [ProtoMember(6)]public  int                      order_num; 
    
    [ProtoMember(7)]public  int                      pic;                 // 服装信息
    
    [ProtoMember(8)]public  int                      user_id; 
    
    [ProtoMember(9)]public  string                   huid; 
    
    /// <summary>
    /// Repeated nested message; protobuf-net writes nothing for an empty array, so an entry with no
    /// heroes can decode with hero_info set to null.
    /// </summary>
    [ProtoMember(10)]public  HeroInfoValue[]                 hero_info;   // 角色，门客形象数据
    // 繁荣度
    [ProtoMember(11)]public  int                      prosperity; 
} 

/// <summary>
/// Nested inside HeroInfoListValue.hero_info; each instance describes one hero by id, level,
/// quality and star.
/// </summary>
[ProtoContract]
public class HeroInfoValue { 
    // 门客ID 
    [ProtoMember(1)]public  int                      hero_id; 
    
    [ProtoMember(2)]public  int                      hero_lv;             // 门客等级
    // 门客品质
    [ProtoMember(3)]public  int                      quality; 
    // 门客星级
    [ProtoMember(4)]public  int                      star; 
} 


/// <summary>
/// Family ranking response; each list_vo entry carries the family name, owner, level and family_id.
/// </summary>
[ProtoContract]
public class RankFamilyInfoValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  RankFamilyListValue[]            list_vo; 
    
    [ProtoMember(3)]public  int                      myRank; 
} 

[ProtoContract]
public class RankFamilyListValue { 
    
    [ProtoMember(1)]public  string                   familyName; 
    
    [ProtoMember(2)]public  string                   owerName; 
    
    [ProtoMember(3)]public  int                      level; 
    
    [ProtoMember(4)]public  string                   huid; 
    
    [ProtoMember(5)]public  int                      battle_num; 
    
    [ProtoMember(6)]public  string                   pname; 
    
    [ProtoMember(7)]public  int                      family_id; 
    /// <summary>
    /// Not serialized; a decoded family entry has 0 here.
    /// </summary>
    public int mRanking;
} 

[ProtoContract]
public class RankHeroListValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  HeroInfoListValue[]              list_vo; 
} 


[ProtoContract]
public class RankProsperityInfoValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  BattleProsperityListValue[]      list_vo; 
    
    [ProtoMember(3)]public  int                      myRank; 
} 


/// <summary>
/// User power ranking response; entries hold a num value and an order position as ints.
/// </summary>
[ProtoContract]
public class RankUserPowerListValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  RankUserPowerValue[]             list_vo; 
    
    [ProtoMember(3)]public  int                      myRank; 
} 

[ProtoContract]
public class RankUserPowerValue { 
    
    /// <summary>
    /// Here the id field is userId and the avatar field is avatarID, rather than the pic used by
    /// the prosperity and hero entries.
    /// </summary>
    [ProtoMember(1)]public  int                      userId; 
    
    [ProtoMember(2)]public  string                   nickname; 
    
    [ProtoMember(3)]public  int                      level; 
    
    [ProtoMember(4)]public  int                      num; 
    
    [ProtoMember(5)]public  int                      order; 
    
    [ProtoMember(6)]public  int                      avatarID; 
    
    [ProtoMember(7)]public  string                   huid; 
    
    [ProtoMember(8)]public  string                   family_name; 
    
    [ProtoMember(9)]public  string                   pname; 
} 
