/*
 * Protobuf-net response pairing an ActionResult with a FamilyAssistValue list and an int array
 * votevo.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyAssistOtherValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public FamilyAssistValue[] listvo;
	[ProtoMember(3)]
	public int[] votevo;
}
