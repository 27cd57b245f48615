using ProtoBuf;

/// <summary>
/// One business technology and its level.
/// </summary>
[ProtoContract]
public class BusinessValue
{
    [ProtoMember(1)]
    public int business_id;
    [ProtoMember(2)]
    public int cur_level;

    /// <summary>
    /// The effect of this level as a fraction: the XmlConstruction value is in thousandths, so 200
    /// gives 0.2. A level with no table row gives 0.
    /// </summary>
    public float GetPercent()
    {
        XmlConstruction xml = XmlModel.Get<XmlConstruction>(business_id + "_" + cur_level);
        return xml != null ? xml.value / 1000f : 0f;
    }
}
