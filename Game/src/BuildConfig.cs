/// <summary>
/// Build ids (XmlBuild.id) of the home buildings, named after the tables their levels are read from.
/// </summary>
public class BuildConfig
{
    public const int townID = 22000001;
    public const int smithyID = 22000002;
    public const int storageID = 22000003;
    public const int campID = 22000004;
    public const int warHallID = 22000005;
    public const int meetingID = 22000006;
    public const int trainingID = 22000007;
    public const int farmID = 22000008;
    public const int marketID = 22000009;
    public const int dailyId = 22000010;
    public const int dishId = 22000011;
    public const int invokeId = 22000012;
    public const int wallID = 22000013;
    public const int escortID = 22000014;
}
