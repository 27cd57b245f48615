/*
 * Protobuf-net reply carrying a status, an activity description and its open time.
 */
using ProtoBuf;
/**活动公告描述和开启时间*/
[ProtoContract]
public class PresultActiveDescValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;//错误码
    [ProtoMember(2)]
    public string activedesc;//活动描述
    [ProtoMember(3)]
    public string open_time;//开始时间
}
