/// <summary>
/// Holds one arena level with upgrade costs and capacities. Wounder starts from this row's wounded
/// value and adds the wounded value that XmlResidence gives for each house building found in the
/// city's building cache, read fresh on every call.
/// </summary>
public class XmlArena
{
	public int level;
	public int coins_required;
	public int time_required;
	public int prosperity_value;
	public int soldier;
	public int wounded;
	public int quick_upgrade;
	public int mercenaries;		// soldiers one levy (RequestRescuit) gives
	public float conscript;		// food one recruited soldier costs
	public string lvup_required;
	public string lvup_limit;
	public string  lvup_gift;

    private static int[] HouseID = {   // 升级竞技场时 受影响的建筑
                                        22000004,
                                        22000010,
                                        22000011,
                                        22000012
                                    };

    public int Wounder
    {
        get
        {
            int wounded = this.wounded;
            // Needs the CityModel building cache loaded. Example: base 100 plus two matched
            // buildings whose residence rows give 20 and 30 yields 150.
            foreach (BuildingValue value in ModelManager.GetModel<CityModel>().buildsCache.blist)
            {
                foreach (int id in HouseID)
                {
                    if (id == value.bid)
                    {
                        // The residence row is looked up by the building's current level clv; a
                        // missing row adds nothing.
                        var arena = XmlModel.Get<XmlResidence>(value.clv);
                        if (arena != null)
                        {
                            wounded += arena.wounded;
                        }
                        // Stops scanning ids after a match, so each building adds at most once.
                        break;
                    }
                }
            }

            return wounded;
        }
    }
}
