/// <summary>
/// String identifiers for battle modes. BattleModel sends them as battle_type and keeps the current
/// one, and both result popups compare against them to choose per-mode behaviour.
/// </summary>
public class BattleType
{
    public const string BATTLE_NONE = "battlenone";
    public const string BATTLE_REPORT = "battlereport";   // 战报
    public const string BATTLE_EXPE_REPORT = "battleexpereport";   // 试炼战报
    public const string BATTLE_ARENA = "battlearena";   // 论剑
    public const string BATTLE_MAP = "battlemap";   // 地图
    public const string BATTLE_PLACE = "placebattle";   // 美人
    public const string BATTLE_FARM = "farmlangbattle";   // 兵种厂
    public const string BATTLE_BOSS = "worldboss";   // 世界boss
    public const string BATTLE_FAMILY = "familyboss";   // 将脉boss
    public const string BATTLE_UNDERPALACE = "palacebattle";   // 地下宫殿
    public const string BATTLE_NEWER = "newerfight"; // 新手战斗
}
