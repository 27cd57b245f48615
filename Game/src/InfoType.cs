/// <summary>
/// Button flags for Alert.Show: a confirmation, and a go-to-pay question, both with OK and cancel.
/// </summary>
public class InfoType
{
    public const int Confirm = 2;
    public const int GoToPay = 2;
}
