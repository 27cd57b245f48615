/*
 * Protobuf-net entry with a level, battle key, nickname and power.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class MapViderValue
{
    [ProtoMember(1)]
    public int level;

    [ProtoMember(2)]
    public string BattleKey;//战斗key

    [ProtoMember(3)]
    public string NickName;//昵称

    [ProtoMember(4)]
    public int Power;
}
