/*
 * Level-up gift row, where gift splits levelup_gift on '_' into its parts each time it is read.
 */
using System;

[TConfigPath("XMLTlevelupgift")]
public class XmlLevelupGift
{
	public int level;

	public string levelup_gift;

	public string[] gift
	{
		get
		{
			return levelup_gift.Split('_');
		}
	}
}
