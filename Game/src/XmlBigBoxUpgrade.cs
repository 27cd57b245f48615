/// <summary>
/// Maps a big box level to its exp and quality probability text.
/// </summary>
public class XmlBigBoxUpgrade
{
	public int bigbox_level;
	public int exp;
	public string quality_probability;
}
