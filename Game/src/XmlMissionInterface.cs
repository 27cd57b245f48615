/*
 * Interface unlock row whose OpenLevel lazily parses open_point, written as "type_level", into a
 * cached SOpenLevel.
 */
using System;

[TConfigPath("XMLTmissioninterface")]
public class XmlMissionInterface
{
	public int interface_number;

	public string name;

	public string modules_name;

	public string open_point;

	public int page;

	public int guide;

	private SOpenLevel open_level;

	public SOpenLevel OpenLevel
	{
		get
		{
			// A level of 0 counts as not yet parsed, so a row whose parsed level is 0 re-parses
			// open_point on every read. For example, "2_15" gives type 2 and level 15.
			if (open_level.level == 0)
			{
				string[] array = open_point.Split('_');
				open_level.type = (ELevelType)int.Parse(array[0]);
				open_level.level = int.Parse(array[1]);
			}
			return open_level;
		}
	}
}
