/*
 * Plain data holder pairing an attribute info list value with a boolean change flag.
 */
using UnityEngine;
using LitJson;

public class GeneralsRunesAttributeStringthenItemValue {

    /// <summary>
    /// 符文生成的属性加成
    /// </summary>
    public StoneFuAttributeInfoListValue attribute;

    public bool isChange;
}
