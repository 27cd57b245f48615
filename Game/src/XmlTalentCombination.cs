/*
 * Talent combination row whose ContainTalent checks an underscore-separated id list.
 */
using System;
using UnityEngine;

public class XmlTalentCombination
{
    public int id; //天赋组合ID
    public string name; //名称
    public string details; //描述
    public string talentId; //天赋ID
    public int count; //加成次数

    public bool ContainTalent(int id)
    {
        bool rt = false;
        // Each whole part is compared to the id's decimal text, so "12_305" matches 12 and 305 but
        // not 30.
        string[] strs = talentId.Split('_');
        foreach(string str in strs)
        {
            if (str.Equals(id.ToString()))
            {
                rt = true;
                break;
            }
        }
        return rt;
    }
}
