/// <summary>
/// Wraps one EmailValue with a client-side isSelect flag; not a protobuf contract.
/// </summary>
public class EmailData
{
	public EmailValue emailValue;
	
	public bool isSelect;
}
