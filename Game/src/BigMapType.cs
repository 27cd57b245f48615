/// <summary>
/// Kinds of map buff (big_type).
/// </summary>
public enum BigMapType
{
    WorldBuff = 1,
}
