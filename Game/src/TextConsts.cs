/// <summary>
/// Constants shared by requests and replies.
/// </summary>
public class TextConsts
{
    /// <summary>
    /// The "type" of a queue speed-up: what the queue is.
    /// </summary>
    public enum QUEUE_SPEED_TYPE
    {
        BULID_UP = 1,
        MEETING = 3,
        TOWN_INNER = 4,
        TOWN_WORLD = 5,
        TOWN_CHEST = 6,
        TOKEN_SNOOP = 7,
    }
}
