/*
 * Mutable record with no logic that pairs one ItemValue in itemEquip with a list of further
 * ItemValue entries, alongside counts, flags and ids.
 */
using System.Collections.Generic;

public class SmithyComposeItemValue
{
    public int id;
    public int count;
    public bool isCompose;
    public int quantity;
    public string tidAndTid;
    public bool isLight;
    public int quality_id;
    public int place;
    public ItemValue itemEquip;
    public List<ItemValue> mListNotEquip;

    /// <summary>
    /// Sets nothing, so mListNotEquip, itemEquip and tidAndTid stay null, and numbers and flags
    /// stay zero or false, until callers assign them.
    /// </summary>
    public SmithyComposeItemValue()
    {
    }
}
