/// <summary>
/// Plain data holder, not serialized, pairing an XmlFormation with a level and two boolean flags.
/// </summary>
public class FormationData
{
	public int level;

	public XmlFormation formation;

	public bool is0n;

	public bool isSelecte;
}
