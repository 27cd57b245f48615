/*
 * Hero piece config row, where ArmySkills splits the client skill string on '|'.
 */
using System;

[TConfigPath("XMLThero_Piece")]
public class XmlHeroPiece
{
	public int id;

	public int get_hero;

	public string photo;

	public string name;

	public int quality;

	public string description;

	public string army_skillclient;

	public string[] ArmySkills
	{
		get
		{
			// A null army_skillclient yields null rather than an empty array, so callers have to
			// check for null.
			if (army_skillclient != null)
			{
				return army_skillclient.Split('|');
			}
			return null;
		}
	}
}
