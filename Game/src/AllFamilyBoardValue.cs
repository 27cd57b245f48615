/*
 * Protobuf-net message for one board entry: tags 1 to 9 travel on the wire, while the untagged
 * fields below hold local display state.
 */
using ProtoBuf;

[ProtoContract]
public class AllFamilyBoardValue {
	[ProtoMember(1)]
	public int user_id;
	[ProtoMember(2)]
	public string huid;
	[ProtoMember(3)]
	public string pnam;
	[ProtoMember(4)]
	public string name;
	[ProtoMember(5)]
	public string nickname;
	[ProtoMember(6)]
	public int family_place;
	[ProtoMember(7)]
	public string msg;
	[ProtoMember(8)]
	public int lang_type;
	[ProtoMember(9)]
	public int family_id;
	/// <summary>
	/// These fields have no ProtoMember tag, so protobuf-net neither writes nor reads them and they
	/// keep their defaults after deserialization.
	/// </summary>
	public int index;
	public bool isShowBg;
	public bool isNeedShowNewMsg;
	public string newMsg;
}
