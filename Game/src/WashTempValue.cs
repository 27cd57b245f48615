/*
 * Protobuf-net entry for one wash stat: an integer type, operation and value strings, cv and idx.
 */
using ProtoBuf;

[ProtoContract]
public class WashTempValue {
	[ProtoMember (1)]
	public int type;
	[ProtoMember (2)]
	public string operation;
	[ProtoMember (3)]
	public string value;
	[ProtoMember (4)]
	public int cv;
	[ProtoMember (5)]
	public int idx;
	
	/// <summary>
	/// Overwrites all five fields from the given entry; the parameter shadows the value field, so
	/// this.value is needed to reach the field.
	/// </summary>
	public void copy(WashTempValue value){
		this.type = value.type;
		this.operation = value.operation;
		this.value = value.value;
		this.cv = value.cv;
		this.idx = value.idx;
	}
}
