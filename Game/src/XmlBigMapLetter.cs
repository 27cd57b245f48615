/// <summary>
/// Holds a big map letter: title, type and timing, then integer fields named for report parts such
/// as the winner, resources, coordinates, attack and defense details, deaths and help, and two
/// content strings.
/// </summary>
public class XmlBigMapLetter 
{
	public int id;
	public string title;
	public int letter_type;
	public string timing;
	public int whowin;
	public int getresources;
	public int getitem;
	public int happencoordinate;
	public int coordinate_landforms;
	public int attack_info;
	public int attack_castle;
	public int defen_info;
	public int attack_die;
	public int defen_die;
	public int defen_wall;
	public int attack_diedetail;
	public int defen_diedetail;
	public int collection_num;
	public int transport_num;
	public int defen_army;
	public int defen_resourcesarmy;
	public int help_die;
	public int help_diedetail;
	public string content;
	public string content2;
}
