/*
 * Protobuf response listing WorldCityValue entries, one per city, each with its occupying family,
 * region count, buff and timing fields.
 */
using ProtoBuf;

[ProtoContract]
public class ResultWorldCityValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  WorldCityValue[]                 listvo; 
} 

[ProtoContract]
public class WorldCityValue { 
    // 心城id
    [ProtoMember(1)]public  int                      place_id; 
    // 占有者家族id
    [ProtoMember(2)]public  int                      family_id; 
    // 占有者家族名
    [ProtoMember(3)]public  string                   family_name; 
    // 城内最大地区  城内地区
    [ProtoMember(4)]public  int                      max_region; 
    
    /// <summary>
    /// buff_id is a string while buff_time is an int, so the buff id cannot be compared as a
    /// number.
    /// </summary>
    [ProtoMember(5)]public  string                   buff_id; 
    
    [ProtoMember(6)]public  int                      buff_time; 
    
    [ProtoMember(7)]public  int                      is_own; 
    
    /// <summary>
    /// coldtime is separate from award, which has its own time rule.
    /// </summary>
    [ProtoMember(8)]public  int                      coldtime; 
    // 占领者用户Id
    [ProtoMember(9)]public  string                   huid; 
    // 领取起始时间  时间到了之后，就是占有者可以领取了。0为时间未到
    [ProtoMember(10)]public  int                      award; 
} 
