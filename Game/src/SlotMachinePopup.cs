/*
 * Shows slot machine rules built from the XmlSlotDesc configs, each matched to a value passed to
 * Show. SetData supplies the values right after instantiation, and Start builds the list, which
 * keeps config order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 老虎机规则popup
/// </summary>
public class SlotMachinePopup : Popup
{
    private MachineChooseListValue[] mData;

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "lbTitle").text = XmlModel.GetLanguage("activity_slotshuomingtips");

        UIButton btnClose = UnityHelper.GetButton(transform, "btnCloce");
        EventDelegate.Add(btnClose.onClick, OnClose);
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go) { OnClose(); };
        UIListLayoutTiled list = UnityHelper.Get<UIListLayoutTiled>(transform, "SlotDescIItemView/ScrollView/ListContent");
        list.ItemRenderer = AssetManager.LoadAtModule("SlotDescItemRender", "Activity/item");

        ListCollection data = new ListCollection();
        List<XmlSlotDesc> allSlotDescList = XmlModel.GetAll<XmlSlotDesc>();
        foreach (XmlSlotDesc item in allSlotDescList)
        {
            foreach (MachineChooseListValue value in mData)
            {
                // A config matches the value whose id is one more than its index, so config index
                // 0 pairs with id 1. Configs with no match are left out.
                if (item.index == value.id - 1)
                {
                    // The number gets "00%" appended as text, so a num of 3 shows as "300%". This
                    // writes into the config object itself.
                    item.num = value.num + "00%";
                    data.Add(item);
                    break;
                }
            }
        }
        list.DataProvider = data;
        list.InvalidAnimateNow((int)IAWItemIndex.Order);
    }

    public void SetData(MachineChooseListValue[] data)
    {
        mData = data;
    }

    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.PlayCloseSound();
    }

    public static void Show(MachineChooseListValue[] data)
    {
        GameObject prefab = AssetManager.LoadAtModule("SlotMachinePopup", "Activity");
        if (null == prefab)
        {
            return;
        }
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go);
        SlotMachinePopup script = go.GetComponent<SlotMachinePopup>();
        script.SetData(data);
    }
}
