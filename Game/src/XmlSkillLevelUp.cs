/*
 * Skill level-up row, where GetExp indexes the '|'-separated level_exp list.
 */
using System;

[TConfigPath("XMLTskilllevelup")]
public class XmlSkillLevelUp
{
	public string skill_quality;

	public int skill_quality_id;

	public string level_exp;

	public int GetExp(int level)
	{
		string[] array = level_exp.Split('|');
		// The level is a zero-based index, and a level past the end returns 0. A negative level
		// throws.
		if (level < array.Length)
		{
			return int.Parse(array[level]);
		}
		return 0;
	}
}
