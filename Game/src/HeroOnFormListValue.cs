/*
 * Protobuf record of six integer fields under tags 1–6, keyed by hero_id.
 */
using ProtoBuf;

[ProtoContract]
public class HeroOnFormListValue
{
	[ProtoMember(1)]
	public int hero_id;

	[ProtoMember(2)]
	public int hero_lv;

	[ProtoMember(3)]
	public int qua;

	[ProtoMember(4)]
	public int star;

	[ProtoMember(5)]
	public int btn;

	[ProtoMember(6)]
	public int new_star;
}
