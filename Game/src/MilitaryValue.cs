/*
 * Protobuf entry for a tech id and its level, plus an untagged view wrapper with selection flags.
 */
using ProtoBuf;

[ProtoContract]
public class MilitaryValue { 
    
    [ProtoMember(1)]public  int                      tech_id; 
    
    [ProtoMember(2)]public  int                      cur_level; 
} 

public class MilitaryViewData {
	
	public MilitaryValue militaryValue;  // //数据
	public bool isSelect;   // 选中算法
	public bool isFlag;
	
	public MilitaryViewData(){
		
	}
}
