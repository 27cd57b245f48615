/*
 * Protobuf-net reply with an ActionResult and an array of UpgradeColdListValue entries.
 */
using ProtoBuf;

[ProtoContract]
public class CityUpgradeQueueListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public UpgradeColdListValue[] listvo;
}
