/*
 * Protobuf-net data for one point-target activity, plus the progress math built on it. Each
 * progress query first sorts targets by point in place and then compares the player's point
 * against them. GetCurrentTargetIndex finds the first unreached target, GetCompletedStep derives a
 * count from that index, and CalculatePercent turns the comparison into a 0-to-1 fraction.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class EliteListValue
{
    [ProtoMember(1)]
    public int status;

    [ProtoMember(2)]
    public int point;

    [ProtoMember(3)]
    public int count_time;

    [ProtoMember(4)]
    public EliteTargetValue[] targets;
    /// <summary>
    /// point_source string = jointwcodes(point_source, amount, ",")（其中传过来的point_source是officeid，code是stageid,amount是次数）
    /// </summary>
    [ProtoMember(5)]
    public string point_source;

    public int index;            //index of elite activity list

    /// <summary>
    /// 排序目标列表
    /// </summary>
    public void SortTargets()
    {
        if (targets == null)
        {
            return;
        }
        // Sorts a copy by ascending point and writes it back into the same array, so anything
        // holding this array sees the new order.
        List<EliteTargetValue> list = new List<EliteTargetValue>(targets);
        list.Sort(delegate(EliteTargetValue left,EliteTargetValue right)
        {
            return left.point.CompareTo(right.point);
        });
        for (int i = 0; i < targets.Length; i++)
        {
            targets[i] = list[i];
        }
    }

    /// <summary>
    /// 是否在活动时间内
    /// </summary>
    public bool isActive
    {
        get
        {
            return 1 == this.status;
        }
    }

    /// <summary>
    /// 获取当前目标
    /// </summary>
    /// <returns></returns>
    public int GetCurrentTargetIndex()
    {
        if (targets != null)
        {
            this.SortTargets();
            for (int i = 0; i < targets.Length; i++)
            {
                // A target counts as reached when point equals or exceeds it. With targets 10, 20,
                // 30, point 15 returns 1 and point 30 returns 3, the length; no targets returns
                // -1.
                if (point < targets[i].point)
                {
                    return i;
                }
            }
            return targets.Length;
        }
        return -1;
    }

    public int GetStep
    {
        get
        {
            return (targets == null) ? 0 : targets.Length;
        }
    }

    /// <summary>
    /// 计算进度
    /// </summary>
    public float CalculatePercent()
    {
        float cur = 0;
        // Each target is an equal share of the bar. With no targets the divisor falls back to 1.
        float gap = 1f / (this.GetStep == 0 ? 1 : this.GetStep);
        this.SortTargets();
        if (targets != null)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                if (point < targets[i].point)
                {
                    // The first unreached target adds the covered part of its own segment. Targets
                    // 10, 20, 30 with point 15 give 1/3, plus (1 - 5/10) × 1/3, for a total of
                    // 0.5.
                    int targetPoint = (i <= 0) ? targets[i].point : targets[i].point - targets[i - 1].point;
                    cur += (1 - (float)(targets[i].point - point) / targetPoint) * gap;
                    break;
                }
                else
                {
                    cur += gap;
                }
            }            
        }
        return cur;
    }

    public int GetCompletedStep()
    {
        int index = this.GetCurrentTargetIndex();
        if (targets != null && index == targets.Length)
        {
            return targets.Length;
        }
        else if (index != -1)
        {
            // Returns one less than the current index: point 25 against 10, 20, 30 gives index 2
            // and returns 1.
            return index - 1;
        }
        return 0;
    }

    public int[] GetPointSource 
    {
        get
        {
            if (point_source == null || point_source.Equals(string.Empty))
            {
                return null;
            }
            // The string is split on '_', and every piece must be a whole number or int.Parse
            // throws.
            string[] array = point_source.Split('_');
            int[] p_source = new int[array.Length];
            for (int i = 0; i < p_source.Length; i++)
            {
                p_source[i] = int.Parse(array[i]);
            }
            return p_source;
            
        }

    }
    public void CheckCountTimeValid()
    {
        // Only a zero or negative count_time is replaced. The new value comes from the
        // activity_normal_counttime_valid language entry, or is 15 when that entry is missing or
        // not a whole number.
        if ( 0 >= count_time)
        {
            int defaultCountTime;
            if (!int.TryParse(XmlModel.GetLanguage("activity_normal_counttime_valid"), out defaultCountTime))
            {
                defaultCountTime = 15;
            }
            this.count_time = defaultCountTime;
        }
    }
}


[ProtoContract]
public class EliteTargetValue
{
    [ProtoMember(1)]
    public int point;
    /// <summary>
    /// string = reward_id + "," + rate + "|..."
    /// </summary>
    [ProtoMember(2)]
    public string reward;
    /// <summary>
    /// 是否能领取
    /// </summary>
    [ProtoMember(3)]
    public int value_worth;
    /// <summary>
    /// 是否已领取 0:没有领1：已经领取
    /// </summary>
    [ProtoMember(4)]
    public int is_get;

    public bool isCompleted;

    public string[] GetReward
    {
        get
        {
            if (reward == null || reward == string.Empty)
            {
                return null;
            }
            // '_' becomes ',' and '|' separates entries, so "5_2|7_1" yields "5,2" and "7,1".
            return reward.Replace('_', ',').Split('|');
        }
    }
}
