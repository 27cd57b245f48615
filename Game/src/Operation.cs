/// <summary>
/// Alert buttons as flags: OK | Cancel shows both; the button pressed is reported as Alert.YES
/// (OK) or Alert.NO.
/// </summary>
public enum Operation
{
    OK = 1,
    Cancel = 2,
}
