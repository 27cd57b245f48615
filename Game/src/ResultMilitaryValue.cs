/*
 * Two protobuf responses: ResultMilitaryValue uses the same tag layout as ResultBusinessListValue
 * but with MilitaryValue entries, and ResultCollectionArmyValue returns a coldtime and a proc_num
 * count.
 */
using ProtoBuf;

[ProtoContract]
public class ResultCollectionArmyValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    // ,coolTime = cd
    [ProtoMember(2)]public  int                      coldtime; 
    
    [ProtoMember(3)]public  int                      proc_num; 
} 




[ProtoContract]
public class ResultMilitaryValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  MilitaryValue[]                  listVO; 
    
    [ProtoMember(3)]public  TechColdTeamValue                coldteam; 
} 
