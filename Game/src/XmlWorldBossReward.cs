/*
 * Row record with a reward id, award text and two four-slot string arrays.
 */
using UnityEngine;

public class XmlWorldBossReward
{
    public int id;  //	奖励ID
    public string award_id; //	奖励
    public string[] award_explain_ = new string[4]; //	奖励说明
    public string[] award_ = new string[4];        //	效果图标
}
