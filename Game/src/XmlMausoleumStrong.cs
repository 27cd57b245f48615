/// <summary>
/// Config row for a mausoleum stronghold: its layer and mausoleum, map position, and unlock ids for
/// stronghold, layer and mausoleum. It also holds the enemy army, rewards, battle scene and music,
/// and display fields such as name and NPC images.
/// </summary>
[TConfigPath("XMLTmausoleum_strong")]
public class XmlMausoleumStrong
{
	public int id;

	public int layer_id;

	public int mausoleum_id;

	public string coordinate;

	public int xPos;

	public int yPos;

	public int unlock_id;

	public int unlock_layer_id;

	public int unlock_mausoleum_id;

	public int army_ids_simple;

	public string rewards;

	public string fire_scene;

	public string fire_music;

	public string npcImg;

	public int isLast;

	public string name;

	public int npcheadimg;

	public int layer_num_client;
}
