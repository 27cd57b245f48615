/*
 * Protobuf-net message with sixteen tagged fields that describe one family's public listing, such
 * as member counts, owner, descriptions and check settings.
 */
using ProtoBuf;

/// <summary>
/// The peer matches fields by ProtoMember number, not by name or declaration order, so keep tags 1
/// to 16 unique and unchanged.
/// </summary>
[ProtoContract]
public class AllFamilyOpenMessageValue {
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public string name;
    [ProtoMember(3)]
    public int cur_player;
    [ProtoMember(4)]
    public int max_player;
    [ProtoMember(5)]
    public string inner_desc;
    [ProtoMember(6)]
    public string owner_name;
    [ProtoMember(7)]
    public string owner_id;
    [ProtoMember(8)]
    public string pname;
    [ProtoMember(9)]
    public int gift_lv;
    [ProtoMember(10)]
    public string huid;
    [ProtoMember(11)]
    public string desc;
    [ProtoMember(12)]
    public int is_check;
    [ProtoMember(13)]
    public int check_lv;
    [ProtoMember(14)]
    public string out_desc;
    [ProtoMember(15)]
    public int lang_type;
    [ProtoMember(16)]
    public int battle_num;
}
