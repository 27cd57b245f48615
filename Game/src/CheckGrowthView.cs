/*
 * Shows the growth tab of the hero-inspection popup: the inspected hero's items, split into three
 * lists for command, strength and intelligence. Start finds the labels and lists under the
 * command, intelligence and Strength nodes. It gives each list the same item renderer and click
 * handler, then fills them once through SetScrollViewData, which reads the first entry of
 * CheckHeroData.medicamentList from the shared GeneralsModel. Nothing here requests or refreshes
 * that data, so it must already be in the model when Start runs.
 */
using System;
using System.Collections.Generic;

// 查看英雄信息界面：培养
public class CheckGrowthView : Script
{
    #region MemberVariables

    private GeneralsModel mModel;

    private UILabel mLblCom;        // 指挥
    private UILabel mLblStr;        // 武力
    private UILabel mLblInt;        // 智力

    private UILabel mLblComNone;    // 指挥-无
    private UILabel mLblStrNone;    // 武力-无
    private UILabel mLblIntNone;    // 智力-无

    private UIListContent mComScrollView;   // 指挥列表
    private UIListContent mStrScrollView;   // 武力列表
    private UIListContent mIntScrollView;   // 智力列表

    #endregion

    #region Interface

    #region OverrideFunction

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        mModel = ModelManager.GetModel<GeneralsModel>();
        mLblCom = UnityHelper.GetLabel(transform, "command/Label");
        mLblCom.text = XmlModel.GetLanguage("generalsHeroPopu_commanders");
        // The intelligence node's label gets the strengths text and the Strength node's label gets
        // the intelligences text. SetScrollViewData pairs the lists the same way, so category "2"
        // items appear under the node that carries the strengths text.
        mLblInt = UnityHelper.GetLabel(transform, "intelligence/Label");
        mLblInt.text = XmlModel.GetLanguage("generalsHeroPopu_strengths");
        mLblStr = UnityHelper.GetLabel(transform, "Strength/Label");
        mLblStr.text = XmlModel.GetLanguage("generalsHeroPopu_intelligences");

        mLblComNone = UnityHelper.GetLabel(transform, "command/none");
        mLblIntNone = UnityHelper.GetLabel(transform, "intelligence/none");
        mLblStrNone = UnityHelper.GetLabel(transform, "Strength/none");
        // All three "none" labels share one text; SetScrollViewData shows or hides each one
        // depending on whether its list ended up empty.
        mLblStrNone.text = mLblIntNone.text = mLblComNone.text = XmlModel.GetLanguage("generalsHeroPopu_null");

        mComScrollView = UnityHelper.Get<UIListContent>(transform, "command/ScrollView/ListContent");
        // All three lists use the same renderer prefab and send their events to OnClickItem.
        mComScrollView.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mComScrollView.eventHandler = OnClickItem;

        mIntScrollView = UnityHelper.Get<UIListContent>(transform, "intelligence/ScrollView/ListContent");
        mIntScrollView.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mIntScrollView.eventHandler = OnClickItem;

        mStrScrollView = UnityHelper.Get<UIListContent>(transform, "Strength/ScrollView/ListContent");
        mStrScrollView.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mStrScrollView.eventHandler = OnClickItem;

        SetScrollViewData();
    }

    #endregion

    #endregion

    #region PrivateFunction

    private void SetScrollViewData()
    {
        List<ItemValue> comList = new List<ItemValue>();
        List<ItemValue> intList = new List<ItemValue>();
        List<ItemValue> strList = new List<ItemValue>();

        // Without hero data or a medicament list, nothing is assigned, and the none labels keep
        // whatever state the prefab gave them.
        if (mModel.CheckHeroData != null && mModel.CheckHeroData.medicamentList != null)
        {
            // Only the first medicament entry is read; its array holds one GeneralsCultureData per
            // slot.
            GeneralsCultureData[] data = mModel.CheckHeroData.medicamentList[0].array;
            if (data != null)
            {
                for (int i = 0; i < data.Length; ++i)
                {
                    // Slots with itemId 0 or below count as empty and are skipped.
                    if (data[i].itemId > 0)
                    {
                        XmlEquip equip = XmlModel.Get<XmlEquip>(data[i].itemId);

                        ItemValue item = new ItemValue();
                        item.item_id = data[i].itemId;
                        // num carries the slot position rather than a count; the lists are still
                        // sorted by item_id below.
                        item.num = data[i].pos;     // 这里是排序

                        // 获取属于哪个类型的增加
                        string[] types = equip.contains_content.Split('_');
                        // contains_content is split on '_' and its second field picks the list: a
                        // value whose second field is "2" goes to intList, and a field other than
                        // "1", "2" or "3" drops the item.
                        switch (types[1])
                        {
                            case "1":   // 指挥
                                comList.Add(item);
                                break;
                            case "2":   // 武力
                                intList.Add(item);
                                break;
                            case "3":   // 智力
                                strList.Add(item);
                                break;
                            default:
                                break;
                        }
                    }
                }

                // 物品id排序
                comList.Sort((left, right) => { return left.item_id.CompareTo(right.item_id); });
                strList.Sort((left, right) => { return left.item_id.CompareTo(right.item_id); });
                intList.Sort((left, right) => { return left.item_id.CompareTo(right.item_id); });

                // The lists take a ListCollection as DataProvider, so each sorted list is copied
                // into one.
                ListCollection comData = new ListCollection();
                ListCollection strData = new ListCollection();
                ListCollection intData = new ListCollection();
                for (int i = 0; i < comList.Count; ++i)
                {
                    comData.Add(comList[i]);
                }

                for (int i = 0; i < strList.Count; ++i)
                {
                    strData.Add(strList[i]);
                }

                for (int i = 0; i < intList.Count; ++i)
                {
                    intData.Add(intList[i]);
                }

                mComScrollView.DataProvider = comData;
                mStrScrollView.DataProvider = strData;
                mIntScrollView.DataProvider = intData;
            }

            // This also runs when the array was null; all three lists are then empty and every
            // none label is shown.
            mLblComNone.gameObject.SetActive(comList.Count <= 0);
            mLblIntNone.gameObject.SetActive(intList.Count <= 0);
            mLblStrNone.gameObject.SetActive(strList.Count <= 0);
        }
    }

    #endregion

    #region EventFunction

    // 点击某个物品事件
    private void OnClickItem(string type, object data)
    {
        // The sound plays for every event the lists raise, not only for Select.
        AudioManager.PlaySound("switch_interface");

        if (type == "Select")
        {
            ItemValue item = data as ItemValue;
            if (item != null)
            {
                ItemDescPopup.Show(item.item_id, null, 1);
            }
        }
    }

    #endregion
}
