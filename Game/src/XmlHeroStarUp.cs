/// <summary>
/// Config row giving the pieces needed to go from star_before to star_after.
/// </summary>
[TConfigPath("XMLTherostarup")]
public class XmlHeroStarUp
{
	public int id;

	public int star_before;

	public int star_after;

	public int need_piece;
}
