using UnityEngine;

/// <summary>
/// One row of the treasury table; isSelect and index are client state, with -1 meaning no index.
/// </summary>
public class XmlTreasury
{
    public int map_id;  //	秘境ID
    public string name; //	名字
    public string offset;
    public int width_bg;
    public string size; //	大小
    public int lv;  //	开启等级
    public string treasure; //	宝藏类型
    public int round;   //	最大回合数
    public int recommendpower;  //	推荐战力
    public float exploration;   //	开启时长
    public string background;   //	战斗背景
    public string icon; //	图标
    public bool isSelect =false;
    public int index = -1;
}
