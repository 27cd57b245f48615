/*
 * Protobuf-net response pairing an ActionResult with a BanquetValue and a RankInfo array of
 * RankingValue.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBanquetValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BanquetValue Info;
	[ProtoMember(3)]
	public RankingValue[]  RankInfo;
}
