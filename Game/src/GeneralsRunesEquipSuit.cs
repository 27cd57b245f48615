/*
 * Plain data holder of four integers: suit id, rune count, maximum count and position.
 */
using UnityEngine;
using LitJson;

public class GeneralsRunesEquipSuit
{
    public int runesSuitId;

    public int runesNum;


    public int runesNumMax;
    /// <summary>
    /// 符文的位置
    /// </summary>
    public int pos;
}
