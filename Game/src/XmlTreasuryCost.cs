/*
 * Row record of treasury opening costs whose string fields hold "type_num" pairs, parsed into
 * TREASURY_COST values on request.
 */
using System;
using UnityEngine;

public class XmlTreasuryCost
{
    public int cost_time;    //      体力恢复时间
    public string power_cost;    //   开启消耗行动力
    public string gold_cost; //       开启消耗钻石
    public string soldier_cost;  //   开启消耗兵力
    public string mobility_cost; //   机动消耗自身兵力
    public int mobility_battle;  //   机动增加次数
    private TREASURY_COST GetCost(string type)
    {
        TREASURY_COST value = new TREASURY_COST();
        // Needs an underscore with integers on both sides: "3_20" gives type 3 and num 20.
        string[] arry = type.Split('_');
        value.type = int.Parse(arry[0]);
        value.num = int.Parse(arry[1]);
        return value;
    }
    public TREASURY_COST GetPowerCost()
    {
        return GetCost(power_cost);
    }
    public TREASURY_COST GetGoldCost()
    {
        return GetCost(gold_cost);
    }
    public TREASURY_COST GetSoldierCost()
    {
        return GetCost(soldier_cost);
    }
    public TREASURY_COST GetMobilityPowerCost()
    {
        // mobility_cost holds two pairs split by '|'; the first is read as the power cost and the
        // second as the gem cost, as in "1_5|2_10".
        string[] curr = mobility_cost.Split('|');
        return GetCost(curr[0]);
    }
    public TREASURY_COST GetMobilityGemCost()
    {
        string[] curr = mobility_cost.Split('|');
        return GetCost(curr[1]);
    }
}
