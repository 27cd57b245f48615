using ProtoBuf;
/**
微信红包神将降临 是否可以领取兵符
*/
[ProtoContract]
public class PresultGetOrderValue
{
    /** 结果 */  
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 是否可领取 0--可领取,领取成功; 1--可领取,已经添加到每天累计天数; 2--当前不可领取 */
    [ProtoMember(2)]
    public int get;
    /** 可领取状态为2时,才会有时间字符串返回 */
    [ProtoMember(3)]
    public string time_str;
    /** 可领取状态为2时,才会有活动描述返回 */
    [ProtoMember(4)]
    public string active_desc;
}
