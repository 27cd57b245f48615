/*
 * Holds a city building's position, menus and skin text, and picks the sprite for a given level.
 */
using System;

public class XmlBuild
{
	public int id;
	public string key;
	public int x;
	public int y;
	public string title_pos;
	public string anim;
	public string anim_pos;
	public int loss;
	public string name;
	public string skin;
	public string menu_skin;
	public string menu;
	public int open_point;
	public int guide_step;
	public string desc;
	public int chapter;
	public int chapter_last;
	public int index;
	public int level;

	/// <summary>
	/// skin lists "minLevel|sprite" pairs split by commas; the last pair whose minimum is at most
	/// level wins. With "1|a,5|b", level 6 gives "b", level 3 gives "a", level 0 keeps "building".
	/// </summary>
	public string GetSpriteByLevel(int level)
	{
		string icon = "building";
		if(skin != string.Empty)
		{
			var skinArray = skin.Split(',');
			for(int i = 0 , imax = skinArray.Length ; i < imax ; ++i)
			{
				if(skinArray[i] == string.Empty)
				{
					continue;
				}
				var spritePart = skinArray[i].Split('|');
				// Stops at the first pair above level, so pairs must be in ascending order; a
				// non-numeric first part makes int.Parse throw.
				if(level < int.Parse(spritePart[0]))
				{
					break;
				}
				else
				{
					icon = spritePart[1];
				}
			}
		}
		return icon;
	}
}
