/*
 * Protobuf response wrapping an ActionResult and an array of HistoryValue entries, each a text and
 * an integer time.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyHistoryValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public HistoryValue[] listVO;
}
