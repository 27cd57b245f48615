using ProtoBuf;

/// <summary>
/// The unread count of one mail type, pushed with a new mail.
/// </summary>
[ProtoContract]
public class PushEmailValue
{
    [ProtoMember(1)]
    public int num;
}
