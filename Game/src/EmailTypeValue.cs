using ProtoBuf;

/// <summary>
/// The mails of one type and the count of unread ones.
/// </summary>
[ProtoContract]
public class EmailTypeValue
{
    [ProtoMember(1)]
    public int type;
    [ProtoMember(2)]
    public int num;
    [ProtoMember(3)]
    public EmailValue[] emailValue;
}
