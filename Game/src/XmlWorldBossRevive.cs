/*
 * Revive row whose gem_cost is the third underscore field of revive_cost, so "1_2_50" gives 50.
 */
using System;
using UnityEngine;

public class XmlWorldBossRevive
{
    public int revive_round;    //	复活回合
    public string revive_cost;  //	免费点复活倍数
    public int gem_cost //钻石数量
    {
        get{
            return int.Parse(revive_cost.Split('_')[2]);
        }
    }
}
