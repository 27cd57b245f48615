/*
 * Temple level row whose cost, contribution and gain columns stay as raw strings for callers to
 * parse.
 */
using UnityEngine;

public class XmlTemple
{
    public int temple_lv;	//祭天台等级
    public int cost_exp;	//升级消耗经验
    public int divine_box_less;	//激励宝箱购买数量下限
    public int divine_box_max;	//激励宝箱购买数量上限
    public string cost_silver;	//消耗绑定银币
    public string silver_contribution;
    public string silver_gain_exp;
    public string cost_gold;	//消耗绑定钻石
    public string gold_contribution;
    public string gold_gain_exp;
    public string box_sub;
}
