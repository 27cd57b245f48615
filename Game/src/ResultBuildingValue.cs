/*
 * Protobuf-net reply bundling an ActionResult, building list, ColdListValue list, maxteam count
 * and paid_status flag.
 */
using ProtoBuf;

[ProtoContract]
public class ResultBuildingValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BuildingValue[] blist;
	[ProtoMember(3)]
	public ColdListValue[] coldlist;
	[ProtoMember(4)]
	public int maxteam; //兵营数量,1/3/5
	[ProtoMember(5)]
	public int paid_status; //是否显示点券购买状态栏 0-不显示 1-显示付费加速
}
