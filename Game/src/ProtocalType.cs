/// <summary>
/// Socket module number (dest) of the camp's hero commands.
/// </summary>
public enum ProtocalType
{
    Hero = 41,
}
