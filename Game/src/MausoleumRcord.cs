/// <summary>
/// States of an under-palace battle, as its is_broken: ready, paused, cleared, failed.
/// </summary>
public class MausoleumRcord
{
    public const int STATUS_WAIT = 0;
    public const int STATUS_PASS = 1;
    public const int STATUS_BREAK = 2;
    public const int STATUS_FAIL = 3;
}
