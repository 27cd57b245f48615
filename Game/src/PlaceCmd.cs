/// <summary>
/// Commands of the place module (ModuleKind.Place).
/// </summary>
public enum PlaceCmd
{
    Info = 1,
    ChangeMessage = 2,
    BuyProtect = 3,
    AttackCity = 4,
    ChangeCity = 5,
    WorldInfo = 6,
    OfflineLog = 7,
}
