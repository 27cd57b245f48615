/// <summary>
/// Client-side copy of the player's profile. SetData copies fields one by one from a PlayerValue,
/// and the two GetResource overloads map a resource id to the matching stored amount. isGuide
/// derives tutorial status from step_point and is_newer. The class holds the data only and does no
/// validation of the copied values.
/// </summary>
public class UserValue
{
    public int id;
    public string accountId;
    public string nickname;
    public int level;
    public int hero_id;
    public int sex;
    public int exp;
    public int max_exp;
    public int is_newer;
    public int step_point;
    public int family_id;
    public string family_name;
    public int family_place;
    public string huid;
    public int gold;
    public int silver;
    public int vip_lv;
    public int vip_point;
    public int battle_num;
    public int orders;
    public int orders_max;
    public int army_num;
    public int forage;
    public FirstPlayModelValue first_pay_flag;
    public int haspay;
    public int avatarID;
    public int prestige;
    public int place_id;
    public int region_id;
    public int map_id;
    public int bag_num;
    public EquipBuffValue[] equip_buff;
    public int migrate;
    public int fchange;
    public EquipBuffValue[] warcity_buff;
    public int ser_day;
    public int mcard;
    public int mday;
    public int headchange;
    public int is_free;
    public int grain;
    public int wood;
    public int iron;
    public int mithral;
    public int[] pay_money;
    public int reg_day;
    public int sskill;
    public int strain;
    public int smagic;
    public int getfamily;
    public int ostat;
    public string pname;

    public bool isGuide
    {
        get
        {
            // True only while step_point is at most 20 and is_newer is 0: step 20 gives true, step
            // 21 gives false, and any nonzero is_newer gives false.
            return step_point <= 20 && is_newer == 0;
        }
    }

    /// <summary>
    /// Overwrites the listed fields with the values in data, which must not be null. Fields of this
    /// class that are not assigned here keep their previous values, so callers that need them must
    /// set them separately.
    /// </summary>
    public void SetData(PlayerValue data)
    {
        this.id = data.id;
        this.accountId = data.accountId;
        this.nickname = data.nickname;
        this.level = data.level;
        this.hero_id = data.hero_id;
        this.sex = data.sex;
        this.exp = data.exp;
        this.max_exp = data.max_exp;
        this.is_newer = data.is_newer;
        this.step_point = data.step_point;
        this.family_id = data.family_id;
        this.family_name = data.family_name;
        this.family_place = data.family_place;
        this.huid = data.huid;
        this.gold = data.gold;
        this.silver = data.silver;
        this.vip_lv = data.vip_lv;
        this.vip_point = data.vip_point;
        this.orders = data.orders;
        this.orders_max = data.orders_max;
        this.army_num = data.army_num;
        this.forage = data.forage;
        this.first_pay_flag = data.first_pay_flag;
        this.haspay = data.haspay;
        this.avatarID = data.avatarID;
        this.prestige = data.prestige;
        this.place_id = data.place_id;
        this.region_id = data.region_id;
        this.map_id = data.map_id;
        this.bag_num = data.bag_num;
        this.equip_buff = data.equip_buff;
        this.migrate = data.migrate;
        this.fchange = data.fchange;
        this.warcity_buff = data.warcity_buff;
        this.ser_day = data.ser_day;
        this.mcard = data.mcard;
        this.mday = data.mday;
        this.headchange = data.headchange;
        this.pay_money = data.pay_money;
        this.reg_day = data.reg_day;
        this.grain = data.grain;
        this.wood = data.wood;
        this.iron = data.iron;
        this.mithral = data.mithral;
        this.sskill = data.sskill;
        this.strain = data.strain;
        this.smagic = data.smagic;
        this.getfamily = data.getfamily;
        this.ostat = data.ostat;
        this.pname = data.pname;
        this.is_free = data.is_free;
    }

    /// <summary>
    /// FOODSTUFF_ID reads grain, WOOD_ID wood, IRON_ID iron and MITHRIL_ID mithral.
    /// </summary>
    public int GetResource(ArenaTrainSoldierValue.EResourceID id)
    {
        switch (id)
        {
            case ArenaTrainSoldierValue.EResourceID.FOODSTUFF_ID:
                {
                    return this.grain;
                }
            case ArenaTrainSoldierValue.EResourceID.WOOD_ID:
                {
                    return this.wood;
                }
            case ArenaTrainSoldierValue.EResourceID.IRON_ID:
                {
                    return this.iron;
                }
            case ArenaTrainSoldierValue.EResourceID.MITHRIL_ID:
                {
                    return this.mithral;
                }
        }
        // Any other EResourceID value returns 0.
        return 0;
    }
    /// <summary>
    /// Same four resources keyed by OpenType instead of EResourceID.
    /// </summary>
    public int GetResource(OpenType id)
    {
        switch (id)
        {
            case OpenType.Grain:
                {
                    return this.grain;
                }
            case OpenType.Wood:
                {
                    return this.wood;
                }
            case OpenType.Iron:
                {
                    return this.iron;
                }
            case OpenType.Mithral:
                {
                    return this.mithral;
                }
        }
        // Every OpenType other than the four listed returns silver, unlike the EResourceID
        // overload which returns 0.
        return this.silver;
    }
}
