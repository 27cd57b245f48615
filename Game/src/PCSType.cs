/// <summary>
/// Socket module number (dest) of the farmlands.
/// </summary>
public enum PCSType
{
    FarmlandList = 42,
}
