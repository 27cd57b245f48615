/*
 * Drives a two-slot equipment screen: the left slot shows SelectedItem as the source, and the
 * right slot shows a target chosen from the player's items. Clicking the right slot opens
 * SmithyWashToNewEquipListPopup with candidates from GetWashToNewEquipsList. The chosen item
 * returns through CloseEventHander, which builds a preview copy carrying the source's property and
 * wash values, capped to the target's limits. Each of the two buttons checks both slots and its
 * cost in gold or in an item, then raises "OnClickWashTo" with both tids. The owner passes the
 * updated items back through UpdateWashToNewEquipSuccess.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SmityWashToNewEquipViewController : UIAutoCommitBehaviour
{
    private GlobalModel mGlobalModel;
    /// <summary>
    /// 被选中的装备
    /// </summary>
    protected ItemValue mSelectedItem;

    protected TypeEventHandler mTypeEventHandler;

    private bool mIsInit = false;

    /// <summary>
    /// Reused result of GetWashToNewEquipsList. Each call clears and refills this same list object,
    /// including the one an open popup was given.
    /// </summary>
    private List<ItemValue> mBackNewEquipList;

    /// <summary>
    /// The left slot holds mSelectedItem; the right slot holds the preview built from the item
    /// picked in the popup.
    /// </summary>
    private SmithyWashToNewEquipInfoController mLeftEquipInfo;

    private SmithyWashToNewEquipInfoController mRightEquipInfo;

    private UIButton mWashTo;
    private UIButton mWashTo2;
    private UIButton mBack;

    private UILabel mTips;

    /// <summary>
    /// Costs are read from the language table in InitView with int.Parse, which throws if the text
    /// is not a whole number.
    /// </summary>
    private int mNeedGold;
    private int mNeedStone;

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mBackNewEquipList = new List<ItemValue>();
        InitView();
        InitEvent();
    }


    /// <summary>
    /// Filled by SortEquip with equipment that has no cancel_bind_time, grouped by level and
    /// quality.
    /// </summary>
    private Dictionary<string, List<ItemValue>> mListStrengthenEquip = new Dictionary<string, List<ItemValue>>();

    private void InitView()
    {
        mLeftEquipInfo = UnityHelper.Get<SmithyWashToNewEquipInfoController>(transform, "LeftEquipInfo");
        mRightEquipInfo = UnityHelper.Get<SmithyWashToNewEquipInfoController>(transform, "RightEquipInfo");

        mLeftEquipInfo.SetTitle(XmlModel.GetLanguage("smithy_enchantDangqianzhuangbei"));
        mRightEquipInfo.SetTitle(XmlModel.GetLanguage("smithy_enchantChuanchengzhuangbei"));

        // Both slots report their clicks to Handler, which treats the two slots the same way.
        mLeftEquipInfo.TypeEventHandler = Handler;
        mRightEquipInfo.TypeEventHandler = Handler;

        mWashTo = UnityHelper.GetButton(transform, "WashTo");
        EventDelegate.Add(mWashTo.onClick, OnClickWashTo);
        UILabel wtd = UnityHelper.GetLabel(mWashTo, "LabelDesc");

        mWashTo2 = UnityHelper.GetButton(transform, "WashTo2");
        EventDelegate.Add(mWashTo2.onClick, OnClickWashTo2);
        UILabel wtd2 = UnityHelper.GetLabel(mWashTo2, "LabelDesc");

        wtd.text = XmlModel.GetLanguage("smithy_enchantChuancheng");
        UILabel wtp = UnityHelper.GetLabel(mWashTo, "LabelPrice");

        wtd2.text = XmlModel.GetLanguage("smithy_enchantChuancheng");
        UILabel wtp2 = UnityHelper.GetLabel(mWashTo2, "LabelPrice");

        mNeedGold = int.Parse(XmlModel.GetLanguage("smithy_enchantPrice"));
        mNeedStone = int.Parse(XmlModel.GetLanguage("smithy_enchant_stone_Price"));

        wtp.text = mNeedGold.ToString();
        wtp2.text = mNeedStone.ToString();

        mBack = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(mBack.onClick, OnClickBack);
        UILabel bk = UnityHelper.GetLabel(mBack, "Label");
        bk.text = XmlModel.GetLanguage("smithy_enchantControll1");

        mTips = UnityHelper.GetLabel(transform, "Tips");
        mTips.text = XmlModel.GetLanguage("smithy_enchantChuanchengtishi");

        UIButton buttonQues = UnityHelper.GetButton(transform, "Question");
        EventDelegate.Add(buttonQues.onClick, OnClickQuestion);

        // SetEquipAttribute needs both slots found above, so it runs only after the lookups.
        mIsInit = true;

        SetEquipAttribute();
    }

    private void InitEvent()
    {

    }

    private void OnClickQuestion()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("smithy_enchantChuanchengshuomingneirong"), XmlModel.GetLanguage("smithy_enchantChuanchengshuoming"));
    }


    private void OnClickWashTo()
    {
        // Both slots must be filled; the confirmation text is then formatted with the gold cost.
        if (mLeftEquipInfo.SelectedItem == null || mRightEquipInfo.SelectedItem == null)
        {
            LabelAlert.Show(XmlModel.GetLanguage("smithy_enchantXianfangruzhuangbei"));
            return;
        }
        Alert.Show(string.Format(XmlModel.GetLanguage("smithy_enchantQuerenchuancheng"), mNeedGold), string.Empty, 3, null, new CloseEventHandler((int args) =>
       {
           // 1 is the confirming button. Gold is checked only after confirming, against the user's
           // current total.
           if (args == 1)
           {
               if (GlobalModel.GetUser().gold >= mNeedGold)
               {
                   ASObject asObj = new ASObject();
                   asObj["tid"] = mLeftEquipInfo.SelectedItem.tid;
                   asObj["new_tid"] = mRightEquipInfo.SelectedItem.tid;
                   // The request carries the source tid, the target tid and type 4 for the gold
                   // path; OnClickWashTo2 sends type 5 instead.
                   asObj["type"] = 4;
                   mTypeEventHandler("OnClickWashTo", asObj);

               }
               else
               {
                   // With too little gold, a second alert offers to hide this module and open the
                   // "Pay" module.
                   Alert ale = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, new CloseEventHandler(delegate(int Detail)
                   {
                       if (Detail == 1)
                       {
                           ModuleManager.Hide();
                           ModuleManager.Show("Pay");
                       }
                   }), null, null, false);
                   ale.LabelYes = XmlModel.GetLanguage("under_pay");
               }
           }
       }), null, null, false);
    }

    private void OnClickWashTo2()
    {
        if (mLeftEquipInfo.SelectedItem == null || mRightEquipInfo.SelectedItem == null)
        {
            LabelAlert.Show(XmlModel.GetLanguage("smithy_enchantXianfangruzhuangbei"));
            return;
        }
        // Unlike the gold path, the count of item 12030055 is compared with mNeedStone before any
        // confirmation. When the count is short, only a notice naming that item appears.
        int count = mGlobalModel.GetItemsCountByID(12030055);
        if (count >= mNeedStone)
        {
            Alert.Show(XmlModel.GetLanguage("smithy_shifouchuancheng"), XmlModel.GetLanguage("com_tips"), 3, null, new CloseEventHandler((int args) =>
            {
                if (args == 1)
                {
                    ASObject asObj = new ASObject();
                    asObj["tid"] = mLeftEquipInfo.SelectedItem.tid;
                    asObj["new_tid"] = mRightEquipInfo.SelectedItem.tid;
                    asObj["type"] = 5;
                    mTypeEventHandler("OnClickWashTo", asObj);
                }
            }), null, null, false);
        }
        else
        {
            XmlEquip xmlStone = XmlModel.Get<XmlEquip>(12030055);
            LabelAlert.Show(string.Format(XmlModel.GetLanguage("smithy_fumoshibuzu"), xmlStone.item_name));
        }
    }

    private void OnClickBack()
    {
        mTypeEventHandler("OnClickBackToWashBase", null);
    }

    ///// <summary> 设置装备属性 </summary>
    private void SetEquipAttribute()
    {
        // Nothing is drawn until SelectedItem is set.
        if (mSelectedItem == null)
        {
            return;
        }
        mLeftEquipInfo.SelectedItem = mSelectedItem;
        mLeftEquipInfo.UpdateInfo();
        // The right slot is emptied whenever the source changes. Its placeholder then follows the
        // source's place value, which SetEuqipType maps to a sprite.
        mRightEquipInfo.CleanInfo();
        mRightEquipInfo.SetEuqipType(mSelectedItem.place);
    }

    private void Handler(string type, object data)
    {
        if (type == "OnClickAddEquip")
        {
            // Both events open the same candidate list, which excludes the source by tid.
            // mSelectedItem must be set here, or reading its tid throws.
            SmithyWashToNewEquipListPopup.Show(GetWashToNewEquipsList(mSelectedItem.tid), new EventHandler(CloseEventHander));
        }
        else if (type == "OnShowEquipInfo")
        {
            SmithyWashToNewEquipListPopup.Show(GetWashToNewEquipsList(mSelectedItem.tid), new EventHandler(CloseEventHander));
        }
    }

    public void UpdateWashToNewEquipSuccess(List<ItemValue> list)
    {
        // Each returned item replaces the slot whose tid it matches, and that slot is redrawn.
        // Both slots must hold an item, because both tids are read for every entry.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].tid == mLeftEquipInfo.SelectedItem.tid)
            {
                mLeftEquipInfo.SelectedItem = list[i];
                mLeftEquipInfo.UpdateInfo();
            }
            if (list[i].tid == mRightEquipInfo.SelectedItem.tid)
            {
                mRightEquipInfo.SelectedItem = list[i];
                mRightEquipInfo.UpdateInfo();
            }
        }
    }

    /// <summary>
    /// Builds the right slot's preview from the chosen item: a fresh ItemValue filled by copy, then
    /// given the source's property idx values and wash_finall entries.
    /// </summary>
    private void CloseEventHander(object data)
    {

        ItemValue itemValue = new ItemValue();
        itemValue.copy(data as ItemValue);
        itemValue.isNew = false;
        itemValue.isSelect = false;
        XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(itemValue.item_id);

        // With no property array on the target, the source's array object itself is assigned and
        // so is shared. Otherwise only idx is taken, index by index, which needs a source property
        // array no longer than the target's.
        if (itemValue.property == null)
        {
            itemValue.property = mSelectedItem.property;
        }
        else
        {
            for (int i = 0; i < mSelectedItem.property.Length; i++)
            {
                itemValue.property[i].idx = mSelectedItem.property[i].idx;
            }
        }

        // A null source wash_finall leaves the preview with none.
        if (mSelectedItem.wash_finall == null)
        {
            itemValue.wash_finall = mSelectedItem.wash_finall;
        }
        else
        {
            // One slot per entry of the left item, so no slot stays null.
            itemValue.wash_finall = new WashTempValue[mSelectedItem.wash_finall.Length];
            for (int i = 0; i < mSelectedItem.wash_finall.Length; i++)
            {
                WashTempValue wash_finall = new WashTempValue();
                wash_finall.idx = mSelectedItem.wash_finall[i].idx;
                wash_finall.value = mSelectedItem.wash_finall[i].value;
                wash_finall.type = mSelectedItem.wash_finall[i].type;
                itemValue.wash_finall[i] = wash_finall;
            }
        }
        // wash_add and wash_finall use the same caps: entry 0 at intensifyLv * limit_lv, and every
        // later entry at intensifyLv * 10. For example, intensifyLv 3 and limit_lv 50 cap entry 0
        // at 150, so "200" becomes "150", while a later "40" becomes "30". Null or empty values
        // are skipped, and float.Parse throws on other text that is not a number.
        if (itemValue.wash_add != null)
        {
            for (int i = 0; i < itemValue.wash_add.Length; i++)
            {
                if (i == 0)
                {
                    if (itemValue.wash_add[i].value != null && itemValue.wash_add[i].value != "" && float.Parse(itemValue.wash_add[i].value) > itemValue.intensifyLv * xmlEquip.limit_lv)
                    {
                        // The cap here uses the target's level, as the comparison above does.
                        itemValue.wash_add[i].value = (itemValue.intensifyLv * xmlEquip.limit_lv).ToString();
                    }
                }
                else
                {
                    if (itemValue.wash_add[i].value != null && itemValue.wash_add[i].value != "" && float.Parse(itemValue.wash_add[i].value) > itemValue.intensifyLv * 10)
                    {
                        itemValue.wash_add[i].value = (itemValue.intensifyLv * 10).ToString();
                    }
                }

            }
        }
        // Here the caps apply to the wash_finall just copied from the source, bringing the
        // source's values within the target's limits.
        if (itemValue.wash_finall != null)
        {
            for (int i = 0; i < itemValue.wash_finall.Length; i++)
            {
                if (i == 0)
                {
                    if (itemValue.wash_finall[i].value != null && itemValue.wash_finall[i].value != "" && float.Parse(itemValue.wash_finall[i].value) > itemValue.intensifyLv * xmlEquip.limit_lv)
                    {
                        itemValue.wash_finall[i].value = (itemValue.intensifyLv * xmlEquip.limit_lv).ToString();
                    }
                }
                else
                {
                    if (itemValue.wash_finall[i].value != null && itemValue.wash_finall[i].value != "" && float.Parse(itemValue.wash_finall[i].value) > itemValue.intensifyLv * 10)
                    {
                        itemValue.wash_finall[i].value = (itemValue.intensifyLv * 10).ToString();
                    }
                }
            }
        }
        // The slot's item is assigned first, because setting it alone does not redraw; UpdateInfo
        // then draws it.
        mRightEquipInfo.SelectedItem = itemValue;
        mRightEquipInfo.UpdateInfo();
    }

    /// <summary>
    /// 获取可传承装备列表
    /// </summary>
    public List<ItemValue> GetWashToNewEquipsList(int selectedTID)
    {
        // SortEquip rebuilds mListStrengthenEquip; the filter below reads mGlobalModel.Items
        // directly.
        SortEquip();
        mBackNewEquipList.Clear();
        // Ids of heroes with status 1. Items worn by those heroes stay eligible, as do unworn
        // items with hero_id 0. Add throws if two such heroes share an id.
        Dictionary<int, int> herolist = new Dictionary<int, int>();
        for (int i = 0; i < mGlobalModel.Heros.Count; i++)
        {
            if (mGlobalModel.Heros[i].status == 1)
            {
                herolist.Add(mGlobalModel.Heros[i].hero_id, 1);
            }
        }
        for (int i = 0; i < mGlobalModel.Items.Count; i++)
        {
            // Items with cancel_bind_time set are never offered.
            if (mGlobalModel.Items[i].cancel_bind_time > 0)
            {
                continue;
            }
            if (mGlobalModel.Items[i].item_type == 1)
            {
                XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(mGlobalModel.Items[i].item_id);
                XmlEquip xmlSelectEquip = XmlModel.Get<XmlEquip>(mSelectedItem.item_id);
                if (mGlobalModel.Items[i].hero_id == 0 || herolist.ContainsKey(mGlobalModel.Items[i].hero_id))
                {
                    // A target must have limit_lv of at least 45 and next_item 0, must not be the
                    // source by tid, and must match the left item's place and the source's
                    // att_type.
                    if (xmlEquip.limit_lv >= 45 && xmlEquip.next_item == 0
                        && mGlobalModel.Items[i].tid != selectedTID
                        && mGlobalModel.Items[i].place == mLeftEquipInfo.SelectedItem.place
                        && xmlEquip.att_type == xmlSelectEquip.att_type)
                    {
                        mBackNewEquipList.Add(mGlobalModel.Items[i]);
                    }
                }
            }
        }
        return mBackNewEquipList;
    }

    private void SortEquip()
    {
        mListStrengthenEquip.Clear();
        foreach (var item in mGlobalModel.Items)
        {
            if (item.item_type != 1)
            {
                continue;
            }
            if (item.cancel_bind_time > 0)//不可穿戴
            {
                continue;
            }
            // The key joins level and quality; for example, intensifyLv 5 and quality_id 3 give
            // "5_3". Each group is then sorted by item_id in ascending order.
            string label = item.intensifyLv + "_" + item.quality_id;
            if (!mListStrengthenEquip.ContainsKey(label))
            {
                mListStrengthenEquip.Add(label, new List<ItemValue>());
            }
            mListStrengthenEquip[label].Add(item);
        }
        foreach (var item in mListStrengthenEquip)
        {
            item.Value.Sort(delegate(ItemValue x, ItemValue y) { return x.item_id.CompareTo(y.item_id); });
        }
    }

    #region 属性
    public ItemValue SelectedItem
    {
        get { return mSelectedItem; }
        set { mSelectedItem = value; }
    }

    public TypeEventHandler TypeEventHandler
    {
        get { return mTypeEventHandler; }
        set { mTypeEventHandler = value; }
    }
    #endregion

    /// <summary> 更新装备信息 </summary>
    public void UpdateInfo()
    {
        // Before Start this does nothing; InitView draws the selection itself once it runs.
        if (mIsInit)
        {
            SetEquipAttribute();
        }
    }
}
