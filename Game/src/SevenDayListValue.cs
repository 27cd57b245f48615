/*
 * Protobuf contracts for seven-day tasks: one response carries a SevenDayListValue with task
 * entries and timing, another carries per-day red-point arrays.
 */
using ProtoBuf;

[ProtoContract]
public class ListSevenTaskValue { 
    
    [ProtoMember(1)]public  string                   id;// 任务id
    
    [ProtoMember(2)]public  int                      num; 
    
    /// <summary>
    /// These codes differ from RewardValue.finish, where 1 means claimable rather than already
    /// claimed, so the two fields are not interchangeable.
    /// </summary>
    [ProtoMember(3)]public  int                      finish;             // 0.未领取   1.已领取   2.可领取  -1为领取
} 

[ProtoContract]
public class PresultSevenDayListValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  SevenDayListValue                listvo; 
} 

[ProtoContract]
public class PresultSevenDayRedValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  SevenDayRedValue[]               listvo;             // 0不显示红点1显示红点
} 

[ProtoContract]
public class SevenDayListValue { 
    
    [ProtoMember(1)]public  ListSevenTaskValue[]             info;               // 任务数据
    
    /// <summary>
    /// Start and end arrive as strings while remainingTime and rewardTime are ints.
    /// </summary>
    [ProtoMember(2)]public  string                   startTime; 
    
    [ProtoMember(3)]public  string                   endTime; 
    
    [ProtoMember(4)]public  int                      remainingTime;       // 剩余时间
    
    [ProtoMember(5)]public  int                      rewardTime;          // 领奖时间
    
    [ProtoMember(6)]public  int                      days; 
} 

[ProtoContract]
public class SevenDayRedValue { 
    
    [ProtoMember(1)]public  int                      day; 
    
    /// <summary>
    /// protobuf-net writes nothing for an empty array, so a day with no flags can decode with red
    /// set to null.
    /// </summary>
    [ProtoMember(2)]public  int[]                    red; 
} 
