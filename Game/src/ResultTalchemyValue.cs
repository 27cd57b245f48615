/*
 * Protobuf contracts: TalchemyInfoValue returns per-slot list entries plus slot records and two
 * counts, TalchemyMedicineInfoValue returns item id and amount pairs, and
 * TalchemyMulctListListValue is a standalone entry with item, name, head, level and user ids.
 */
using ProtoBuf;

[ProtoContract]
public class TalchemyInfoListValue { 
    // 材料id
    [ProtoMember(1)]public  string                   Material_id; 
    // 槽的id
    [ProtoMember(2)]public  int                      Id; 
    // 播报时间
    [ProtoMember(3)]public  int                      Time; 
    /// <summary>
    /// Untagged link to a TealchemySlotsListValue; it is not decoded, so it stays null until
    /// assigned.
    /// </summary>
    public TealchemySlotsListValue slot;
} 

[ProtoContract]
public class TalchemyInfoValue { 
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    // 可以分配药材的数量
    [ProtoMember(2)]public  int                      shed; 
    
    [ProtoMember(3)]public  TalchemyInfoListValue[]          List_vo; 
    // 合成最高阶丹药数量
    [ProtoMember(4)]public  int                      F_count; 
    // 合成高阶丹药数量
    [ProtoMember(5)]public  int                      M_count; 
    
    /// <summary>
    /// The slot records come as a separate array, not nested inside each List_vo entry.
    /// </summary>
    [ProtoMember(6)]public  TealchemySlotsListValue[]       slots_vo; 
} 

[ProtoContract]
public class TalchemyMedicineInfoListValue { 
    // 道具Id
    [ProtoMember(1)]public  int                      itemid; 
    // 数量
    [ProtoMember(2)]public  int                      num; 
} 


[ProtoContract]
public class TalchemyMedicineInfoValue { 
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  TalchemyMedicineInfoListValue[]  List_vo; 
} 

[ProtoContract]
public class TalchemyMulctListListValue { 
    
    [ProtoMember(1)]public  int                      Itemid; 
    
    [ProtoMember(2)]public  string                   Name; 
    
    [ProtoMember(3)]public  int                      Headid; 
    
    [ProtoMember(4)]public  int                      Level; 
    
    [ProtoMember(5)]public  int                      Userid; 
} 
