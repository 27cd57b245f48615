/// <summary>
/// String keys for world boss events, such as opening the view and rank, damage, timing and
/// purchases.
/// </summary>
public class WorldBossEventType
{
    public const string OPEN_WORLDBOSS = "openWorldBoss";
    public const string OPEN_WORLDBOSS_RANK = "openWorldBossRank";
    public const string SHOW_WORLDBOSS_HURT = "showWorldBossHurt";
    public const string RESET_WORLDBOSS_TIME = "resetWorldBossTime";
    public const string SHOW_WORLDBOSS_END = "showWorldBossEnd";
    public const string BUY_WORLDBOSS_LIVE = "buyWorldBossLive";
    public const string CHANGE_WORLDBOSS_STATE = "changeWorldBossState";
    public const string BUY_ATTACK_BOSS = "BuyAttackBoss";
}
