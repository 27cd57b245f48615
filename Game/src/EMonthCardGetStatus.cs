/// <summary>
/// A month card's Is_get: 0 when today's reward is taken.
/// </summary>
public enum EMonthCardGetStatus
{
    CANT_GET = 0,
}
