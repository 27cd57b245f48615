/*
 * Protobuf-net reply with a status, UpdateHeroListValue entries, start and end strings and a
 * description.
 */
using ProtoBuf;

[ProtoContract]
public class ResultUpGeneralListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 数据 */
    [ProtoMember(2)]
    public UpdateHeroListValue[] list;

    [ProtoMember(3)]
    public string stime;

    [ProtoMember(4)]
    public string etime;

    [ProtoMember(5)]
    public string desc;
}
