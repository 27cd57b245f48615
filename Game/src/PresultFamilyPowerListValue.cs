/*
 * Protobuf response with an ActionResult, an AllFamilyPowerListValue array and a separate single
 * AllFamilyPowerListValue under tag 3.
 */
using ProtoBuf;

[ProtoContract]
public class PresultFamilyPowerListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public AllFamilyPowerListValue[] memberinfo;

	[ProtoMember(3)]
	public AllFamilyPowerListValue selfvo;
}
