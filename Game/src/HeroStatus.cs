/// <summary>
/// A hero's status in the tavern: on duty, owned, or not owned.
/// </summary>
public enum HeroStatus
{
    Use = 0,
    Has = 1,
    Null = 2,
}
