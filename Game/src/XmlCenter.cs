/*
 * Center item at one level, with an exp value parsed from its upgrade gift text.
 */
using System;

public class XmlCenter
{
    public string order_id;
    public int id;
    public string name;
    public int level;
    public string upgrade_limit;
    public string description;
    public string operation;
    public string cost;
    public int time_required;
    public float power_num;
    public string lvup_gift;

    public string[] value = new string[5];

    public int exp
    {
        get
        {
            // Takes the second "_" part: "3_120" gives 120; text with no "_" throws.
            return int.Parse(this.lvup_gift.Split('_')[1]);
        }
    }
}
