/*
 * Protobuf-net message for one applicant row, used as the element type of
 * FamilyApplyListValue.listVO.
 */
using ProtoBuf;

[ProtoContract]
public class ApplyListValue {
	[ProtoMember(1)]
    public string nickName;
	[ProtoMember(2)]
	public int level;
    [ProtoMember(3)]
    public int user_id;
    [ProtoMember(4)]
    public int avatraID;
}
