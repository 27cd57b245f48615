/// <summary>
/// Config row for one soldier AI step: next index, action, prefab, time, speed, position and talk.
/// </summary>
[TConfigPath("XMLTsoliderai")]
public class XmlSoliderAI
{
	public int index;

	public string tid;

	public int next;

	public int action;

	public string prefab;

	public float time;

	public float speed;

	public int posX;

	public int posY;

	public string talk;
}
