/// <summary>
/// Config row for one expedition map point: its mission, map position, energy cost, battle limits,
/// formation data, first-clear and per-difficulty reward strings, dialogue and display extras. All
/// fields are plain values with no logic, and the reward and formation strings stay unparsed here.
/// </summary>
[TConfigPath("XMLTexpeditionmap")]
public class XmlExpeditionMapPos
{
	public int id;

	public int mission_id;

	public string name;

	public string img;

	public string npcImg;

	public int xPos;

	public int yPos;

	public int cost_energy;

	public int mission_type;

	public int limit_time;

	public int wall_hp;

	public int fight_times;

	public int isLast;

	public string formation;

	public string place;

	public string formationGroupType;

	public string power_easy;

	public string desc;

	public string first_rewards_1;

	public string first_rewards_2;

	public string rewards_easy_1;

	public string rewards_easy_2;

	public string rewards_normal_1;

	public string rewards_normal_2;

	public string rewards_hard_1;

	public string rewards_hard_2;

	public int if_dialogue;

	public string dialogue;

	public string monster_id;

	public string open_mission_client;

	public string show_hero;

	public string buff_client;
}
