using ProtoBuf;

/// 返回状态 result:1:充值成功，有奖励 0:充值成功，没有奖励 2:已经大于最高限额了

[ProtoContract]
public class ResultDayPayAccListValue
{
    /** 错误码 */  
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 具体的数据 */
    [ProtoMember(2)]
    public PayDayAccActivityListValue listValue;
}
