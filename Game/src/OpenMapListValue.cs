/*
 * Protobuf-net response pairing an ActionResult with a FubenMapListValue and time, clean_time and
 * buy_proc counters.
 */
using ProtoBuf;

[ProtoContract]
public class OpenMapListValue  {
	[ProtoMember(1)]
	public ActionResult actionResult;

	/// <summary>
	/// listVO is a single nested message here, not an array as in other responses.
	/// </summary>
	[ProtoMember(2)]
	public FubenMapListValue listVO;

	[ProtoMember(3)]
	public int time;

	[ProtoMember(4)]
	public int clean_time;

	[ProtoMember(5)]
	public int buy_proc;
}
