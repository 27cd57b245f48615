/// <summary>
/// What a map tile holds (its belong_type); the four temples are 7 to 10.
/// </summary>
public class BigMapBelongType
{
    public const int User = 0;
    public const int Resource = 2;
    public const int Borderland = 6;
    public const int TempleWest = 7;
    public const int TempleHorth = 10;
}
