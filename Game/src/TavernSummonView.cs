/// <summary>
/// Kind of hero the summon view recruits or ranks up, sent as TavernModel.OpenSummonView's is_god:
/// the summon view's ordinary heroes are 0 (god heroes, from the charge view, are 1).
/// </summary>
public enum TavernSummonView
{
    HeroUps = 0,
}
