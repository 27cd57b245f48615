/*
 * Protobuf-net reply with a status and several point-target activities.
 */
using ProtoBuf;

[ProtoContract]
public class PresultEliteListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public EliteListValue[] listData;

    public void CheckDataCountTimeValid()
    {
        // Applies the count_time default to each activity and skips a null list.
        if (this.listData != null)
        {
            foreach (EliteListValue puf in listData)
            {
                puf.CheckCountTimeValid();
            }
        }
    }
}
