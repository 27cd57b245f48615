/*
 * Protobuf-net entry describing one activity: id, active flag, type, start and end strings, title
 * and description.
 */
using ProtoBuf;

[ProtoContract]
public class AllActivityListValue
{
    [ProtoMember(1)]
    public int id;
    /** 0=>没有 1=> 有 */
    [ProtoMember(2)]
    public int active;
    [ProtoMember(3)]
    public int ctype;
    [ProtoMember(4)]
    public string stime;
    [ProtoMember(5)]
    public string etime;    
    [ProtoMember(6)]
    public string active_title;
    [ProtoMember(7)]
    public string active_desc;

    /// <summary>
    /// 是否显示
    /// </summary>
    public bool isDisplay
    {
        get
        {
            // True for any active value other than 0, not only for 1.
            return !(0 == this.active);
        }
    }
}
