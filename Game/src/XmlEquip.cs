/*
 * Holds one equipment item's table fields and derives extra values from them on each read. Careers
 * and the cost and effect numbers are parsed from delimited strings, and the owned count comes
 * from the GlobalModel instance, which ItemValueType also reads.
 */
using System;

public class XmlEquip
{
	public int item_id;

	public string item_name;

	public string item_icon;

	public int next_item;

	public int quantity;

	public int enchant;

	public string quality;

	public int quality_id;

	public int resources_type;

	public int item_type;

	public int place;

	public int limit_lv;

	public string career;

	public string general_quality;

	public int general_quality_id;

	public int launch_round;

	public int equip_phy_att;

	public int phy_att_upwards;

	public int equip_phy_def;

	public int phy_def_upwards;

	public int equip_magic_att;

	public int magic_att_upwards;

	public int equip_magic_def;

	public int magic_def_upwards;

	public int equip_hp;

	public int equip_hp_upwards;

	public int equip_miss;

	public int equip_hit;

	public int equip_crit;

	public int equip_cat;

	public int random_number;

	public int basis_property;

	public int minor_upwards;

	public int minor_floating_down;

	public int sale_price;

	public int stack;

	public string description;

	public string contains_content;

	public int aging;

	public string effect_type;

	public int att_type;

	public int star_num;

	public string face_name;

	public int carft_cost;

	public string item_cost;

	public int bag_type;

	public int resource_type;

	public string[] careers
	{
		get
		{
			return career.Split('|');
		}
	}

	public int Num
	{
		get
		{
			GlobalModel instance = GlobalModel.GetInstance();
			// With no GlobalModel instance the count is int.MinValue rather than 0, so it differs
			// from a real count of zero.
			if (instance == null)
			{
				return int.MinValue;
			}
			return instance.GetItemsCountByID(item_id);
		}
	}

	public int FastEffect
	{
		get
		{
			// Takes the part after the first '_': "3_15" gives 15, while a string with no '_'
			// gives 0. A non-numeric second part makes int.Parse throw.
			string[] array = effect_type.Split('_');
			if (array.Length >= 2)
			{
				return int.Parse(array[1]);
			}
			return 0;
		}
	}

	public ItemValue ItemValueType
	{
		get
		{
			// Num is read here, so each call queries GlobalModel again and num may be
			// int.MinValue.
			return new ItemValue
			{
				isSelect = false,
				isTemp = false,
				isNew = false,
				item_id = item_id,
				num = Num
			};
		}
	}

	public int BuyCost
	{
		get
		{
			string[] array = item_cost.Split('_');
			// Fewer than two '_' parts give 0; otherwise the second part is the price, so "2_500"
			// gives 500.
			if (1 >= array.Length)
			{
				return 0;
			}
			return int.Parse(array[1]);
		}
	}
}
