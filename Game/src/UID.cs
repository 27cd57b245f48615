/// <summary>
/// Build ids (XmlBuild.id) of the home buildings looked up by id.
/// </summary>
public enum UID
{
    Camp = 22000007,
}
