/*
 * Protobuf-net data for a top-up reward activity whose reward string the properties reshape into
 * comma-separated triples. GetAllGemNum sums some of those triples with the XmlRecharge gem value
 * of payid.
 */
using System;
using ProtoBuf;

/**
前50充值活动
*/
[ProtoContract]
public class FiftyListValue
{
    /** 剩余时间秒数 */
    [ProtoMember(1)]
    public int remainTime;
    /** 时间字符串 */
    [ProtoMember(2)]
    public string time_str;
    /** 活动描述 */
    [ProtoMember(3)]
    public string active_desc;
    /** 福利编号(活动编号) */
    [ProtoMember(4)]
    public int aid;
    /** 充值编号 */
    [ProtoMember(5)]
    public int payid;
    /** 充值是否满足条件 1 为已经充值满足该条件 0未充值满足该条件 */
    [ProtoMember(6)]
    public int cstat;
    /** 福利数据(正常的商品格式)20111:已领取，20112：玩家等级不够 */
    [ProtoMember(7)]
    public string reward;
    /** 是否显示 */
    public bool isDisplay
    {
        get
        {
            return cstat == 1;
        }
    }
    /// <summary>
    /// 一般奖励数据（不包括额外赠送的物品）
    /// </summary>
    public string[] NormalRewards
    {
        get
        {
            string[] array = null;
            if (reward != null)
            {
                //奖励以|号分隔，第一组为常规奖励，后面一组为额外赠送的物品
                string tmp = reward.Split('|')[0].Replace(',', '|').Replace(':', ',');
                array = tmp.Split('|');
            }
            return array;
        }
    }
    public string[] AllRewards
    {
        get
        {
            string[] array = null;
            if (reward != null)
            {
                // '|' is parked as '#' while ',' becomes the separator, then restored, so both act
                // as separators. The example above yields all three entries, including "1,1,50".
                string tmp = reward.Replace('|', '#').Replace(',', '|').Replace(':', ',').Replace('#', '|');
                array = tmp.Split('|');
            }
            return array;
        }
    }
    public int GetAllGemNum
    {
        get
        {
            string[] rewards = this.AllRewards;
            int gem = 0;
            if (rewards != null)
            {
                foreach (string result in rewards)
                {
                    string[] r = result.Split(',');
                    // Only three-field entries whose first two fields are both 1 count; the
                    // example above adds 100 and 50.
                    if (r.Length == 3 && int.Parse(r[0]) == 1 && int.Parse(r[1]) == 1)
                    {
                        gem += int.Parse(r[2]);
                    }
                }
            }

            // The XmlRecharge entry for payid adds its gem value on top, and a missing entry adds
            // nothing.
            XmlRecharge xml = XmlModel.Get<XmlRecharge>(payid);
            if (xml != null)
            {
                gem += xml.gem;
            }

            return gem;
        }
    }
}
