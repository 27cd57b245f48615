/*
 * Protobuf response with an ActionResult and a single integer under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class GenuineEnergyListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public int cur_star;
}
