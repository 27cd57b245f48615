/// <summary>
/// The city views of CityController.SwitchHome.
/// </summary>
public enum HomeType
{
    EXPEDITION_CONTROLLER = 2,
}
