/*
 * Per-level hero experience row, where GetExp picks one '|'-separated value by star.
 */
using System;

[TConfigPath("XMLTheroexp")]
public class XmlHeroExp
{
	public int lv;

	public string exp_star;

	public int GetExp(int star)
	{
		string[] array = exp_star.Split('|');
		int num = star - 3;
		// Star 3 reads entry 0 and star 4 reads entry 1, while stars past the end reuse the last
		// entry. A star below 3 gives a negative index and throws.
		if (num < array.Length)
		{
			return int.Parse(array[num]);
		}
		return int.Parse(array[array.Length - 1]);
	}
}
