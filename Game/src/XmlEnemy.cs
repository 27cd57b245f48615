/// <summary>
/// Holds an enemy hero: level, quality, job and name, base and rate pairs for crit, dodge, hit,
/// counterattack, physical and magic attack and defense, plus max hp, talent and skill text, sums,
/// fighting value, model, icon, attack type and sex.
/// </summary>
public class XmlEnemy
{
	public int hero_id;
	public int hero_lv;
	public int hero_quality;
	public int job_number;
	public string enemy_name;
	public int crit_basis;
	public int crit_rate;
	public int crit_coefficient;
	public int dodge_basis;
	public int dodge_rate;
	public int hit_basis;
	public int hit_rate;
	public int counterattack_basis;
	public int counterattack_rate;
	public int hpmax;
	public int physicalattact_basis;
	public int physicalattact_rate;
	public int magicattact_basis;
	public int magicattact_rate;
	public int physicaldefend_basis;
	public int physicaldefend_rate;
	public int magicdefend_basis;
	public int magicdefend_rate;
	public string talentvo;
	public string skillldvo;
	public int dmg_sum;
	public int def_sum;
	public int fighting;
	public string model_id;
	public string monster_icon;
	public int att_typeid;
	public int sex;
}
