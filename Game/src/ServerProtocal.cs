/// <summary>
/// Socket module number (dest) of the mails.
/// </summary>
public enum ServerProtocal
{
    MJ_ACTION_EMAIL = 39,
}
