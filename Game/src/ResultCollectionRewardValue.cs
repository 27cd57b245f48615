/*
 * Protobuf-net response pairing an ActionResult with a CollectionRewardValue.
 */
using ProtoBuf;

[ProtoContract]
public class ResultCollectionRewardValue {
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public CollectionRewardValue value;
}
