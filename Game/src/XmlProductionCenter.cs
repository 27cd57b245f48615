/*
 * Production center upgrade row, where exp reads the number after the first '_' in lvup_gift.
 */
using System;

[TConfigPath("XMLTproductioncenter")]
public class XmlProductionCenter
{
	public string order_id;

	public int id;

	public string name;

	public int level;

	public string upgrade_limit;

	public string description;

	public int effect_type;

	public string operation;

	public string value;

	public string cost;

	public int time_required;

	public float power_num;

	public string lvup_gift;

	public int exp
	{
		get
		{
			// Parsed on every read, so "5_200" gives 200; a string with no '_' makes the index
			// throw.
			return int.Parse(lvup_gift.Split('_')[1]);
		}
	}
}
