/*
 * Mission entry whose reward text is reformatted into separate reward strings.
 */
using System;

public class XmlAdminMission
{
    public int id;
    public int value;
    public string name;
    public int quality;
    public string quality_client;
    public int times;
    public string reward;

    /// <summary>
    /// 格式化的奖励
    /// </summary>
    /// <value>The format reward.</value>
    public string format_reward
    {
        get
        {
            // reward must not be null; "1_2|3_4" becomes "1,2|3,4".
            return reward.Replace('_', ',');
        }
    }

    public string[] Rewards
    {
        get
        {
            // "1,2|3,4" yields "1,2" and "3,4"; an empty reward yields one empty string.
            return this.format_reward.Split('|');
        }
    }
}
