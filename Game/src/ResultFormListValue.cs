/*
 * Protobuf response with an ActionResult, a FormValue array and one TechColdTeamValue.
 */
using ProtoBuf;

[ProtoContract]
public class ResultFormListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public FormValue[] formList;

	[ProtoMember(3)]
	public TechColdTeamValue coldteam;
}
