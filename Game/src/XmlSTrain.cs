/*
 * Soldier training row whose treatment strings, read as "type_amount", give the treatment resource
 * type and the per-unit coin and gem amounts. The type comes from the first part of treatment_2 on
 * each read. The amounts are parsed once and cached in private fields.
 */
using System;

[TConfigPath("XMLTstrain")]
public class XmlSTrain
{
	public int s_id;

	public string name;

	public string upgrade_limit;

	public int s_type;

	public int s_lv;

	public int s_atk;

	public int s_hp;

	public int s_weight;

	public int teainning_cd;

	public string cost;

	public string quick_cost;

	public string restraint;

	public string info;

	public float military;

	public string treatment;

	public string treatment_2;

	public float time;

	public string photo;

	public int quality_id;

	public float prosperity_value;

	private int perTreatCoin;

	private int perTreatGem;

	public OpenType TreatCostType
	{
		get
		{
			int num;
			if (int.TryParse(treatment_2.Split('_')[0], out num))
			{
				// Numbers 27 to 30 pick Grain, Wood, Iron or Mithral; any other number falls back
				// to Gold, as does a non-numeric first part.
				switch (num)
				{
				case 27:
					return OpenType.Grain;
				case 28:
					return OpenType.Wood;
				case 29:
					return OpenType.Iron;
				case 30:
					return OpenType.Mithral;
				default:
					return OpenType.Gold;
				}
			}
			return OpenType.Gold;
		}
	}

	public string TreatCostTypeString
	{
		get
		{
			int num;
			if (!int.TryParse(treatment_2.Split('_')[0], out num))
			{
				return string.Empty;
			}
			// Numbers 0 to 99 become eight digits: 27 gives "35000027" and 5 gives "35000005". A
			// non-numeric first part returned string.Empty above.
			if (num / 10 > 0)
			{
				return string.Format("350000{0}", num);
			}
			return string.Format("3500000{0}", num);
		}
	}

	public int PerTreatCoin
	{
		get
		{
			// Zero means not yet parsed, so a stored amount of 0 is re-read from treatment_2 on
			// every call.
			if (perTreatCoin == 0)
			{
				string[] array = treatment_2.Split('_');
				perTreatCoin = int.Parse(array[1]);
			}
			return perTreatCoin;
		}
	}

	public int PerTreatGem
	{
		get
		{
			// Same caching as PerTreatCoin, but the amount comes from the second part of
			// treatment.
			if (perTreatGem == 0)
			{
				string[] array = treatment.Split('_');
				perTreatGem = int.Parse(array[1]);
			}
			return perTreatGem;
		}
	}
}
