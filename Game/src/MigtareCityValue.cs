/*
 * Protobuf response carrying an ActionResult, a place and region id, a cold_time, and a second
 * place and region pair under rs_ names.
 */
using ProtoBuf;

[ProtoContract]
public class MigtareCityValue { 
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  int                      place_id; 
    
    [ProtoMember(3)]public  int                      region_id; 
    
    [ProtoMember(4)]public  int                      cold_time; 
    
    [ProtoMember(5)]public  int                      rs_place_id; 
    
    [ProtoMember(6)]public  int                      rs_region_id; 
} 
