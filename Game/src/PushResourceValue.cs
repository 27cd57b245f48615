/*
 * Protobuf push messages: a list of resource entries each with type text, an integer value and a
 * string, and a list of equipment buffs.
 */
using ProtoBuf;

[ProtoContract]
public class ResultPushResourceValue
{
    [ProtoMember(1)]
    public PushResourceValue[] listvo;
}

//系统推送资源
[ProtoContract]
public class PushResourceValue
{
    [ProtoMember(1)]
    public string type;
    [ProtoMember(2)]
    public int value;
    [ProtoMember(3)]
    public string str;
}

[ProtoContract]
public class PushUserEquipBuffValue
{
    [ProtoMember(1)]
    public EquipBuffValue[] listvo;
}
