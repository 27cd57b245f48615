/// <summary>
/// Commands of the rune module (Protocol.STONEFU).
/// </summary>
public class Fu
{
    public const int STONEFU_UPLOAD = 1;
    public const int STONEFU_EQUIP = 2;
    public const int STONEFU_INTENSIFY = 3;
    public const int STONEFU_SALE = 4;
}
