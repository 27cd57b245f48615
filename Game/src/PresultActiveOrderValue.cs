using ProtoBuf;
/**活动中领取免费军令结果*/
[ProtoContract]
public class PresultActiveOrderValue
{
    /// <summary>
    /// Status of the free order claim; addorder reports the outcome.
    /// </summary>
    [ProtoMember(1)]
    public ActionResult actionResult;//错误码
    [ProtoMember(2)]
    public int addorder;//1 成功领取	2 不能领取	3 已领取
}
