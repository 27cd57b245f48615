/*
 * Protobuf-net message for one assist entry: the requesting user, a type and level, maxnum and
 * curnum counters, and ids and flags.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyAssistValue {
	[ProtoMember(1)]
	public int typeid;
	[ProtoMember(2)]
	public int userid;
	[ProtoMember(3)]
	public string nickname;
	[ProtoMember(4)]
	public int avatatid;
	[ProtoMember(5)]
	public int tid;
	[ProtoMember(6)]
	public int lv;
	/// <summary>
	/// maxnum and curnum form a pair of counters, and nothing here stops curnum from being greater
	/// than maxnum.
	/// </summary>
	[ProtoMember(7)]
	public int maxnum;
	[ProtoMember(8)]
	public int curnum;
	[ProtoMember(9)]
	public int id;
	[ProtoMember(10)]
	public int stype;
	[ProtoMember(11)]
	public int isu;

}
