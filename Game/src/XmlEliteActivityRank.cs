/*
 * Elite activity rank entry; GetReward turns its reward text into separate reward strings.
 */
using System;
public class XmlEliteActivityRank
{
    public int id;
    public string reward;
    public string rank;
    public int value;
    /// <summary>
    /// 获得此排名奖励
    /// </summary>
    public string[] GetReward
    {
        get
        {
            // Null or empty reward gives null; "1_2|3_4" gives "1,2" and "3,4".
            if (reward == null || reward == string.Empty)
            {
                return null;
            }
            return reward.Replace("_", ",").Split('|');
        }
    }
}
