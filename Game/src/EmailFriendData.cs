/// <summary>
/// Pairs a friend name with an int index; no serialization attributes are applied.
/// </summary>
public class EmailFriendData
{
	public string friendName;
	
	public int index;
}
