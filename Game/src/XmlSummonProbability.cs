/*
 * Row record of summon level, probability, price, rewards and scene strings.
 */
using UnityEngine;

public class XmlSummonProbability
{
    public int summon_level;
    public int good_probability;
    public int price;
    public string rewards;
    public string summon_scene;
}
