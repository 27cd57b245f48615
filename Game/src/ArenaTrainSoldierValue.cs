/// <summary>
/// A soldier kind of the barracks: its table row and the soldiers the player has of it.
/// </summary>
public class ArenaTrainSoldierValue
{
    /// <summary>
    /// Resource ids of the training cost; the same ids begin each "id_num" pair of XmlSTrain.cost.
    /// </summary>
    public enum EResourceID
    {
        FOODSTUFF_ID = 27,
        WOOD_ID = 28,
        IRON_ID = 29,
        MITHRIL_ID = 30,
    }

    public int id;

    public XmlSTrain xml;

    public ArenaSoldierValue data;

    /// <summary>
    /// The background sprite of the soldier's quality.
    /// </summary>
    public string LevelBackground
    {
        get { return "bg_" + xml.quality_id; }
    }

    /// <summary>
    /// The cost of one soldier in the given resource; xml.cost is "id_num" pairs joined by '|',
    /// and a resource it doesn't name costs 0.
    /// </summary>
    public int GetCost(EResourceID type)
    {
        if (string.IsNullOrEmpty(xml.cost)) return 0;
        string[] costs = xml.cost.Split('|');
        for (int i = 0; i < costs.Length; i++)
        {
            string[] pair = costs[i].Split('_');
            if (pair.Length > 1 && int.Parse(pair[0]) == (int)type)
            {
                return int.Parse(pair[1]);
            }
        }
        return 0;
    }
}
