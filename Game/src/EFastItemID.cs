/// <summary>
/// Item ids (XmlEquip) of the speed-up items every queue can use.
/// </summary>
public enum EFastItemID
{
    _1_minute = 12010001,
    _5_minute = 12010002,
}
