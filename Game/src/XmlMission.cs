/*
 * Mission config row, where Rewards splits drop_1 on '|' and isSelect treats mission_type as a
 * flag.
 */
using System;

[TConfigPath("XMLTmission")]
public class XmlMission
{
	public int mission_number;

	public int mission_type;

	public string mission_name;

	public string mission_icon;

	public string description;

	public string target;

	public int jump;

	public string drop_1;

	public int mission_order;

	public int build_id;

	public int mission_belong;

	public string mission_belongname;

	public int unlock_lv;

	public string[] Rewards
	{
		get
		{
			return drop_1.Split('|');
		}
	}

	public bool isSelect
	{
		get
		{
			return mission_type != 0;
		}
		set
		{
			// Setting isSelect overwrites mission_type with 0 or 1, so any other type value is
			// lost. Reading it is true for any nonzero type.
			mission_type = ((!value) ? 0 : 1);
		}
	}
}
