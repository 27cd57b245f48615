/*
 * Hero config row with helpers that turn its raw fields into usable values. Arms names come from a
 * localized lookup through XmlModel, keyed on an arms id offset by 90. The army skill fields are
 * '|'-separated lists that are split on every read. QUALITY and the star factor table are fixed
 * lookups indexed by position.
 */
using System;

[TConfigPath("XMLThero")]
public class XmlHero
{
	public int id;

	public string name;

	public string head_photo_id;

	public string body_photo_id;

	public string model_id;

	public string arms;

	public int arms_id;

	public int att_typeid;

	public int sex;

	public int star;

	public string quality;

	public int quality_id;

	public int commander;

	public int strength;

	public int intelligence;

	public int hit;

	public int crit;

	public int miss;

	public int counterattack;

	public string details;

	public int stunt;

	public int group_1_id;

	public int group_2_id;

	public int init_skill_id;

	public int pos;

	public int is_on;

	public string cost_crystal;

	public int summom_lv;

	public int show_lv;

	public int if_show;

	public int star_max;

	public string starup_cost;

	public int display_order;

	public string details_client;

	public string compensate_num;

	public int if_godhero;

	public int recharge_num;

	public string client_limitpri;

	public int need_picec;

	public int cost_piece;

	public string army_skill;

	public string army_skillclient;

	public string armyskill_value;

	public int new_star;

	public int summom_point;

	public int show_point;

	public int get_go;

	/// <summary>
	/// Indexes 0 and 1 both give "D", and valid indexes run from 0 to 6, so any index above 6
	/// throws.
	/// </summary>
	public static string[] QUALITY = new string[]
	{
		"D",
		"D",
		"C",
		"B",
		"A",
		"S",
		"SS"
	};

	public static string Arms(string id)
	{
		// An empty id is treated as 90, the first case below; a non-numeric id makes int.Parse
		// throw.
		if (id == string.Empty)
		{
			return Arms(90);
		}
		return Arms(int.Parse(id));
	}

	public static string Arms(int id)
	{
		// Ids 90 to 95 map to the six language keys; for example, 93 gives num 3 and the tavern_qi
		// text. Any other id returns string.Empty.
		int num = id - 90;
		string result = string.Empty;
		switch (num)
		{
		case 0:
			result = XmlModel.GetLanguage("generalsHeroPopu_null");
			break;
		case 1:
			result = XmlModel.GetLanguage("tavern_bu");
			break;
		case 2:
			result = XmlModel.GetLanguage("tavern_gong");
			break;
		case 3:
			result = XmlModel.GetLanguage("tavern_qi");
			break;
		case 4:
			result = XmlModel.GetLanguage("tavern_fa");
			break;
		case 5:
			result = XmlModel.GetLanguage("tavern_fu");
			break;
		}
		return result;
	}

	public string[] Army_skills
	{
		get
		{
			string[] array = army_skill.Split('|');
			for (int i = 0; i < array.Length; i++)
			{
				// Keeps only the part before the first '_', so "1001_3|1002_5" becomes ["1001",
				// "1002"].
				array[i] = array[i].Split('_')[0];
			}
			return array;
		}
	}

	public string[] Army_skillclients
	{
		get
		{
			return army_skillclient.Split('|');
		}
	}

	public string[] Armyskill_values
	{
		get
		{
			return armyskill_value.Split('|');
		}
	}

	public float Armyskill_star_values(int star)
	{
		float[] array = new float[]
		{
			1f,
			2f,
			4f,
			8f,
			20f
		};
		// Stars 1 to 5 map to 1, 2, 4, 8 and 20; for example, star 3 reads array[2] and gives 4.
		// Any other star throws IndexOutOfRangeException.
		return array[star - 1];
	}
}
