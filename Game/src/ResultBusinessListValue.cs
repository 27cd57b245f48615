/*
 * Protobuf response carrying an ActionResult, a BusinessValue array and one TechColdTeamValue.
 */
using ProtoBuf;

[ProtoContract]
public class ResultBusinessListValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  BusinessValue[]                  listVO; 
    
    [ProtoMember(3)]public  TechColdTeamValue                coldteam; 
} 
