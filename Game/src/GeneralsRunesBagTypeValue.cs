/*
 * Plain data holder pairing an integer suit id with a list of rune info values.
 */
using UnityEngine;
using LitJson;

using System.Collections.Generic;
public class GeneralsRunesBagTypeValue {

    public int mRunesSuitId;  //符文动态表id和分类id等顺序,方正规则动态表的符文id位置所在的脚标,正常情况下放正确的合集符文数据

    public List<StoneFuInfoVOListValue> mList;
}
