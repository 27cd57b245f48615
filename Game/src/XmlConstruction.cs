/*
 * Construction item at one level; exp is parsed from the second "_" part of lvup_gift.
 */
using System;

public class XmlConstruction
{
	public string order_id;
	public int id;
	public string name;
	public int level;
	public string upgrade_limit;
	public string description;
	public int effect_type;
	public string operation;
	public int value;
	public string cost;
	public int time_required;
	public float prosperity_value;
	public string lvup_gift;

    public int exp
    {
        get
        {
            // "1_50" gives 50; null or a text without "_" throws.
            return int.Parse(this.lvup_gift.Split('_')[1]);
        }
    }
}
