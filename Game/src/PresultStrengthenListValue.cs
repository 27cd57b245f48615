/*
 * Protobuf response with an ActionResult, an ItemValue array and two integers under tags 3 and 4.
 */
using ProtoBuf;

[ProtoContract]
public class PresultStrengthenListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public ItemValue[] listvo;

	[ProtoMember(3)]
	public int ctime;

	[ProtoMember(4)]
	public int is_crit;
}
