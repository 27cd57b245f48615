/// <summary>
/// Commands of the payment module (PluginType.Payment).
/// </summary>
public enum PaymentType
{
    DOMONTH_CARD = 1,
    DOMONTH_CARD_AWARD = 2,
}
