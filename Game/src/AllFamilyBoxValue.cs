/*
 * Protobuf-net message carrying gift and box level and experience counters, number and share
 * counters, and a boxlist of AllUserBoxValue entries.
 */
using ProtoBuf;

[ProtoContract]
public class AllFamilyBoxValue {
	[ProtoMember(1)]
	public int gift_lv;
	[ProtoMember(2)]
	public int gift_exp;
	[ProtoMember(3)]
	public int box_lv;
	[ProtoMember(4)]
	public int box_exp;
	[ProtoMember(5)]
	public int max_num;
	[ProtoMember(6)]
	public int cur_num;
	[ProtoMember(7)]
	public AllUserBoxValue[] boxlist;
    [ProtoMember(8)]
    public int cur_share;
    [ProtoMember(9)]
    public int max_share;
}
