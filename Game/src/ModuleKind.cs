/// <summary>
/// Socket module number (dest) of the places.
/// </summary>
public enum ModuleKind
{
    Place = 40,
}
