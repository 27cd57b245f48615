/*
 * Plain data holder carrying two rune info values, item1 and item2, with no behaviour.
 */
using UnityEngine;
using LitJson;

public class GeneralsRunesListItemValue {
    public StoneFuInfoVOListValue item1;

    public StoneFuInfoVOListValue item2;
}
