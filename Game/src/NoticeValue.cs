/// <summary>
/// Two plain strings, type and userId; no serialization attributes are applied.
/// </summary>
public class NoticeValue
{
	public string type;
	
	public string userId;
}
