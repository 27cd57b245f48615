/*
 * Protobuf response listing PlaceValue entries with a PersonHistory array. Several PlaceValue ints
 * are coded states rather than plain counts, so checks must compare against the documented values.
 * A field the sender omits decodes as 0, so omitted trbox reads the same as an explicit 0.
 */
using ProtoBuf;

[ProtoContract]
public class PlaceValue { 
    
    [ProtoMember(1)]public  int                      user_id;             // 战斗对象id
    
    [ProtoMember(2)]public  int                      level; 
    
    [ProtoMember(3)]public  string                   nickname; 
    // 家族名
    [ProtoMember(4)]public  string                   family_name; 
    
    [ProtoMember(5)]public  int                      avatarID; 
    // 心声
    [ProtoMember(6)]public  string                   place_words; 
    // 敌友关系  5最高
    [ProtoMember(7)]public  int                      hostile; 
    // 声望
    [ProtoMember(8)]public  int                      prestige; 
    // 被侦测，战败次数
    [ProtoMember(9)]public  int                      battle_num; 
    // 冷却时间  小于等于0的时候才能攻打或者通缉
    [ProtoMember(10)]public  int                      cold_time; 
    // 城池id
    [ProtoMember(11)]public  int                      place_id; 
    // 地区index
    [ProtoMember(12)]public  int                      region_id; 
    // 俘虏自带最后一个位置
    [ProtoMember(13)]public  int                      region_pos; 
    // 没有俘虏不返回字段               0没有箱子      大于0有箱子    -1不显示出箱子    -2是当前玩家的箱子
    [ProtoMember(14)]public  int                      trbox; 
    // headerUrl
    [ProtoMember(15)]public  string                   huid; 
    // 跳转家族ID
    [ProtoMember(16)]public  int                      family_id; 
    // 是否已关注该玩家 is_friend:1已关注2可关注
    [ProtoMember(17)]public  int                      is_friend; 
    // 免战，等于大于0是免战
    [ProtoMember(18)]public  int                      invin; 
} 



[ProtoContract]
public class ResultPlaceValue {
    
    /// <summary>
    /// Each listvo entry identifies its place by place_id, region_id and region_pos.
    /// </summary>
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  PlaceValue[]                     listvo; 
    
    [ProtoMember(3)]public  PersonHistory[]                  history; 
} 
