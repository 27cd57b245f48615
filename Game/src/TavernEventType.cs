/// <summary>
/// String keys for tavern, shop, charge and challenge events. Matching is on the string value, so
/// each constant must keep its text exactly.
/// </summary>
public class TavernEventType
{
    public const string UPDATE_CRYSTAL_VIEW = "Update_crystal_view";
    public const string ACTIVATION_CRYSTAL = "Activation_crystal";
    public const string EXCHANGE_SUCCESS = "Exchange_success";
    public const string HERO_CONTROLLER = "HeroController";
    public const string HERO_CONTROLLER_FAILED = "HeroControllerFailed";
    public const string SHOW_HARVEST = "Show_harvest";
    /// <summary>
    /// Keys here mix lowercase snake case and Pascal case, so code that builds a key must copy the
    /// exact text.
    /// </summary>
    public const string OPEN_SHOP = "open_shop";
    public const string OPEN_GEM_SHOP = "open_gem_shop";
    public const string OPEN_CHARGE_VIEW = "open_charge_view";
    public const string CHARGE_GOLD = "charge_gold";
    public const string CHECK_STATUS = "check_status";
    public const string ITEM_GOD_HERO_CAN_RECRUIT = "item_god_hero_can_recruit";
    public const string Level_UP = "level_up";
    public const string OPEN_CHALLENGE = "OpenChallenge";
    public const string CHALLENGE_SUCCEED = "ChallengeSucceed";
    public const string CHALLENGE_SWEEP_SUCCEED = "ChallengeSweepSucceed";
    public const string CHALLENGE_SWEEP_FAILED = "ChallengeSweepFailed";
}
