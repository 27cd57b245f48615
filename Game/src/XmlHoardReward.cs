/*
 * Hoard reward config row, where GetAllReward splits hoard_reward into its '|'-separated entries
 * on each call.
 */
using System;

[TConfigPath("XMLThoard_reward")]
public class XmlHoardReward
{
	public int hoard_id;

	public string hoard_name;

	public string quality;

	public int quality_id;

	public int resources_type;

	public int player_lv;

	public int battlenum;

	public int hoard_power;

	public int hoardnum;

	public string hoard_reward;

	public string description;

	public string[] GetAllReward()
	{
		// Each call allocates a new array: "a|b" yields two entries, and an empty string yields
		// one empty entry.
		return hoard_reward.Split('|');
	}
}
