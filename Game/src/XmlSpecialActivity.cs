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
			// A desc of "0" in the table means no text.
			if (0.ToString() == desc)
			{
				return string.Empty;
			}
			return desc;
		}
	}

	public string[] GetNormalReward(int payid)
	{
		// detail holds '#'-separated entries of the form "payid|rewardA|rewardB".
		string[] array = detail.Split('#');
		string[] array2 = new string[2];
		foreach (string text in array)
		{
			string[] array4 = text.Split('|');
			if (array4[0] == payid.ToString())
			{
				// Inside a reward, ',' separates items and ':' separates fields; they are
				// rewritten to '|' and ',', so "1:1:50,2:3:1" becomes "1,1,50|2,3,1".
				array2[0] = array4[1].Replace(",", "|").Replace(":", ",");
				array2[1] = array4[2].Replace(",", "|").Replace(":", ",");
				break;
			}
		}
		// If no entry matches payid, both slots stay null.
		return array2;
	}

	public static string[] GetFormatReward(string reward)
	{
		if (reward != null)
		{
			return reward.Split('|');
		}
		// A null reward yields one empty entry rather than null, so loops over the result still
		// run safely.
		return new string[1]
		{
			string.Empty
		};
	}

	public string GetDiscountNum(int payid)
	{
		string[] array = detail.Split('#');
		int num = 0;
		while (num < array.Length)
		{
			string[] array2 = array[num].Split('|');
			if (array2[0] == payid.ToString())
			{
				// discount_num is matched by the entry's position in detail, not by its payid.
				string[] array3 = discount_num.Split('|');
				if (num < array3.Length)
				{
					return array3[num];
				}
			}
			num++;
		}
		return string.Empty;
	}

	public int GetAllGemNum(int payid)
	{
		string[] normalReward = GetNormalReward(payid);
		// Combines both reward halves into one list before counting gems.
		string[] formatReward = GetFormatReward($"{normalReward[0]}|{normalReward[1]}");
		int num = 0;
		foreach (string text in formatReward)
		{
			string[] array2 = text.Split(',');
			// Only triples whose first two fields are 1 are added, so "1,1,50" adds 50.
			if (array2.Length == 3 && int.Parse(array2[0]) == 1 && int.Parse(array2[1]) == 1)
			{
				num += int.Parse(array2[2]);
			}
		}
		XmlRecharge xmlRecharge = XmlModel.Get<XmlRecharge>(payid);
		if (xmlRecharge != null)
		{
			// The recharge pack's own gem amount is added on top of the reward gems.
			num += xmlRecharge.gem;
		}
		return num;
	}
}
