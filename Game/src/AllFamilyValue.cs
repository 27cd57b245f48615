/*
 * Protobuf-net response that pairs an ActionResult with a listVO array of AllPerFamilyValue rows
 * and some list-level counters.
 */
using ProtoBuf;

[ProtoContract]
public class AllFamilyValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
    [ProtoMember(2)]
    public AllPerFamilyValue[] listVO;
    [ProtoMember(3)]
    public int ctime;
    [ProtoMember(4)]
    public int can_create;
    [ProtoMember(5)]
    public int total_num;   
}
