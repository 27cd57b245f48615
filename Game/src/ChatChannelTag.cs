/// <summary>
/// Chat channel ids; ALL, HORN and NOTICE are read from the world channel.
/// </summary>
public class ChatChannelTag
{
    public const int ALL = 0;
    public const int WORLD = 1;
    public const int FAMILY = 2;
    public const int PRIVATE = 3;
    public const int HORN = 4;
    public const int NOTICE = 5;
}
