/*
 * Protobuf-net reply: an ActionResult plus three integer arrays, listvo, wallvo and captive.
 */
using ProtoBuf;

[ProtoContract]
public class BigMapGoOutHeroValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public int[] listvo ;
	[ProtoMember(3)]
	public int[] wallvo ;
	[ProtoMember(4)]
	public int[] captive;
}
