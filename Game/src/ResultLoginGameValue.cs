/*
 * Protobuf-net reply with an ActionResult and an array of ListSettingPanelValue settings.
 */
using ProtoBuf;

[ProtoContract]
public class ResultLoginGameValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public ListSettingPanelValue[] listValue;
}
