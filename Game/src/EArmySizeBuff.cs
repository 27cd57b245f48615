/// <summary>
/// The sources of extra army size; the value picks the language key "bigmap_army_size_name{n}".
/// </summary>
public enum EArmySizeBuff
{
    UserLevel,
    Office,
    HeroQuality,
    Technology,
    Buff,
}
