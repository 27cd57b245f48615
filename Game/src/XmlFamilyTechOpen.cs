/// <summary>
/// Config row pairing a family tech id with a level.
/// </summary>
[TConfigPath("XMLTfamilytechopen")]
public class XmlFamilyTechOpen
{
	public int id;

	public int level;
}
