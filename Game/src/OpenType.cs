/// <summary>
/// The resource a top-up opens on; Grain to Mithral are the resource ids 27 to 30 less 26.
/// </summary>
public enum OpenType
{
    Gold = 0,
    Grain = 1,
    Wood = 2,
    Iron = 3,
    Mithral = 4,
}
