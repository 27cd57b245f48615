/// <summary>
/// Bounds of the place buildings' ids (XmlBuild.id), as PlaceController picks them.
/// </summary>
public enum BuildId
{
    Place = 12000000,
    Center = 13000000,
}
