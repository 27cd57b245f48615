/// <summary>
/// The prison sort orders; the value picks the language key "warhall_hero_sort{n}".
/// </summary>
public enum EPrisonSortType
{
    Quality,
    StarQuality,
    Star,
    Power,
    Level,
}
