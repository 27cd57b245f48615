/*
 * Special activity row whose detail string holds '#'-separated offers, each written as
 * "payid|reward|reward". GetNormalReward finds the offer for a pay id and rewrites its two reward
 * fields into '|'-separated "a,b,c" entries. GetFormatReward splits such a string, and
 * GetDiscountNum picks the discount at the offer's position. GetAllGemNum sums gem entries from
 * both rewards and adds the matching XmlRecharge gem amount.
 */
using System;

[TConfigPath("XMLTspecial")]
public class XmlSpecialActivity
{
	public int id;

	public string name;

	public int hero;

	public string detail;

	public string text;

	public string army_skill;

	public string skill_value;

	public int times;

	public int order_num;

	public string desc;

	public string discount_num;

	public string SpecialDesc
	{
		get
		{
			// A desc of exactly "0" is shown as an empty string.
			if (0.ToString() == desc)
			{
				return string.Empty;
			}
			return desc;
		}
	}

	public string[] GetNormalReward(int payid)
	{
		string[] entries = detail.Split('#');
		string[] rewards = new string[2];
		foreach (string entry in entries)
		{
			string[] fields = entry.Split('|');
			if (fields[0] == payid.ToString())
			{
				// Commas become '|' first, then colons become commas, so "1:1:50,3:2:1" turns into
				// "1,1,50|3,2,1". When no pay id matches, both slots stay null.
				rewards[0] = fields[1].Replace(",", "|").Replace(":", ",");
				rewards[1] = fields[2].Replace(",", "|").Replace(":", ",");
				break;
			}
		}
		return rewards;
	}

	public static string[] GetFormatReward(string reward)
	{
		if (reward != null)
		{
			return reward.Split('|');
		}
		return new string[1]
		{
			string.Empty
		};
	}

	public string GetDiscountNum(int payid)
	{
		string[] entries = detail.Split('#');
		int index = 0;
		while (index < entries.Length)
		{
			string[] fields = entries[index].Split('|');
			if (fields[0] == payid.ToString())
			{
				string[] discounts = discount_num.Split('|');
				// The discount is chosen by the offer's position in detail, not by pay id, so
				// discount_num has to list its values in the same order as the offers.
				if (index < discounts.Length)
				{
					return discounts[index];
				}
			}
			index++;
		}
		return string.Empty;
	}

	public int GetAllGemNum(int payid)
	{
		string[] normalReward = GetNormalReward(payid);
		// When no offer matches, the two nulls format to "|", whose two empty parts fail the
		// three-field test below and add nothing.
		string[] formatReward = GetFormatReward($"{normalReward[0]}|{normalReward[1]}");
		int gemNum = 0;
		foreach (string reward in formatReward)
		{
			string[] fields = reward.Split(',');
			// Only entries of the form "1,1,n" count, so "1,1,50" adds 50 and any other entry is
			// skipped.
			if (fields.Length == 3 && int.Parse(fields[0]) == 1 && int.Parse(fields[1]) == 1)
			{
				gemNum += int.Parse(fields[2]);
			}
		}
		XmlRecharge xmlRecharge = XmlModel.Get<XmlRecharge>(payid);
		if (xmlRecharge != null)
		{
			gemNum += xmlRecharge.gem;
		}
		return gemNum;
	}
}
