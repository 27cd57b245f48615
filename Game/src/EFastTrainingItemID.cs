/// <summary>
/// Item ids (XmlEquip) of the speed-up items only training can use.
/// </summary>
public enum EFastTrainingItemID
{
}
