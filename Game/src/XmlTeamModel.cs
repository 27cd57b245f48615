/*
 * Row record for a team layout whose string fields pack lists. armry and scale are '|'-separated
 * and split once on first use. effect_pos and hero_offset hold two underscore-separated coordinate
 * pairs, one per side, and are parsed into vectors on every call.
 */
using System;
using UnityEngine;

public class XmlTeamModel
{
    public string id; //素材ID
    public int type;//站位类型：1=策略 2=出手（远击）3=被攻击 4=出手（田忌）
    public int gapX; //部队放在underTeamPanel的物体时，组件到本物体的坐标偏移
    public int gapY; //部队放在underTeamPanel的物体时，组件到本物体的坐标偏移
    public string hero_offset;//士兵相对坐标的偏移，对部队里主将位置的影响
    public string effect_pos; //左右阵容中心点 策略、被攻击、普通的坐标 
    public string scale; //缩放（对应副将人数，0为主将站位，1_2为主副将站位）
    public string armry; //兵种
    private string[] mArmrys;
    private string[] mScales;

    /// <summary>
    /// The split result is cached, so a change to armry after the first read is not seen here.
    /// </summary>
    public string[] armrys
    {
        get
        {
            if (mArmrys == null)
                mArmrys = armry.Split('|');
            return mArmrys;
        }
    }

    public string[] scales
    {
        get
        {
            if (mScales == null)
                mScales = scale.Split('|');
            return mScales;
        }
    }

    public string GetArmry(int index)
    {
        if (index >= 0 && index < armrys.Length)
        {
            return armrys[index];
        }
        // Out-of-range indexes return "0" instead of throwing.
        return "0";
    }

    public float GetScale(int index)
    {
        if (index >= 0 && index < scales.Length)
        {
            // In range, the entry is parsed with float.Parse; out of range, the result is 0.
            return float.Parse(scales[index]);
        }
        return 0f;
    }

    public Vector3 GetEffectPos(bool isOwn)
    {
        // Expects "x_y|x_y", and isOwn takes the second pair, so "-100_50|100_50" with isOwn true
        // gives (100, 50, 0). Any other shape returns Vector3.zero.
        string[] strs = effect_pos.Split('|');
        if (strs.Length == 2)
        {
            string[] strs2 = strs[isOwn ? 1 : 0].Split('_');
            if (strs2.Length == 2)
            {
                return new Vector3(float.Parse(strs2[0]), float.Parse(strs2[1]));
            }
        }
        return Vector3.zero;
    }

    public Vector3 GetHeroOffset(bool isOwn)
    {
        // Uses the same "x_y|x_y" format and side selection as GetEffectPos.
        string[] strs = hero_offset.Split('|');
        if (strs.Length == 2)
        {
            string[] strs2 = strs[isOwn ? 1 : 0].Split('_');
            if (strs2.Length == 2)
            {
                return new Vector3(float.Parse(strs2[0]), float.Parse(strs2[1]));
            }
        }
        return Vector3.zero;
    }
}
