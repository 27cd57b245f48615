/*
 * Protobuf response wrapping an ActionResult and a single FormValue under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class FormationAutoLineupValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public FormValue formValue;
}
