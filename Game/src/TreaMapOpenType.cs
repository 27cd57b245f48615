/// <summary>
/// How the treasure map opens: on the player's own map or on one joined.
/// </summary>
public enum TreaMapOpenType
{
    Self,
    Join,
}
