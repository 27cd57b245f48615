/// <summary>
/// The level a page opens at, parsed from an open_point "type_level".
/// </summary>
public struct SOpenLevel
{
    public ELevelType type;

    public int level;
}
