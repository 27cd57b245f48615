/*
 * Row record of time ids, values and their display strings.
 */
using UnityEngine;

public class XmlTargetTime2
{
    public int ttime_id;
    public int pass_time;
    public int ttime_change;
    public string passTime_show;
    public string changeTime_show;
}
