/*
 * Drives the smithy's enchant tab. A base view lists eligible equipment, and a wash view and a
 * wash-to-new-equipment view replace it through SetActive. Start wires the child views, the two
 * sub-controllers and the SmithyModel observers, builds the list once through SortEquip and
 * ShowListEquip, and selects the first entry. The selected ItemValue lives in mSelectItemValue and
 * is pushed to both sub-controllers on each click; they report back as named events to Handler,
 * which sends wash requests to SmithyModel. Results arrive through the two observers, which copy
 * the new wash fields into the shared item objects and refresh the views.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmithyEnchantController : Controller
{
    private GlobalModel mGlobalModel;
    private SmithyModel mSmithyModel;
    
    //基础视图
    private GameObject mBaseView;
    //洗练视图
    private GameObject mWashView;
    //转移至新装备视图
    private GameObject mWashToNewEquipView;

    //洗练控制器
    private SmityWashViewController mSmityWashViewController;
    //转移至新装备控制器
    private SmityWashToNewEquipViewController mSmityWashToNewEquipViewController;

    //记录是否是第一次打开
    private bool mIsFirstOpen = true;

    //装备渲染
    private UIListLayoutTiled mUIListLayoutTiled;
    //装备数据
    private ListCollection mListCollection;
    //装备图标
    private UIItemItemRenderer mEquipIcom;
    //装备信息
    private ItemDescView mEquipInfo;
    //金币
    private UILabel mLblGold;
    //钻石
    private UILabel mLblGem;
    //附魔按钮
    private UIButton mBtnEnchant;
    //附魔按钮文字
    private UILabel mLblBtnEnchant;

    //洗炼按钮
    private UIButton mBtnWash;
    //洗炼按钮文字
    private UILabel mLblBtnWash;

    //转移至新装备按钮
    private UIButton mBtnWashToNew;
    //转移至新装备按钮文字
    private UILabel mLblBtnWashToNew;

    //无装备提示
    private UILabel mNoEquipTips;
    //附魔内容
    private UILabel[] mEnchantInfo;
    //附魔锁定图标
    private UISprite[] mSprLock;
    //附魔符石
    private ItemValue mEnchantRock;
    //记录是否已锁定(0-3)
    private int[] mLockData = new int[4];
    //记录选取的装备
    private ItemValue mSelectItemValue;
    //记录选取的锁数量
    private int mLockCount;
    //已强化过的装备数据
    private Dictionary<string, List<ItemValue>> mListStrengthenEquip = new Dictionary<string, List<ItemValue>>();

    /// <summary>
    /// Order matters here: the list renderer and labels must exist before ShowListEquip fills them,
    /// and mIsFirstOpen stays true until the end so that ShowListEquip actually builds the list on
    /// this first call.
    /// </summary>
    protected override void Start()
    {
        //表现层
        mBaseView = UnityHelper.GetObject(transform, "BaseView");
        mWashView = UnityHelper.GetObject(transform, "WashView");
        mWashToNewEquipView = UnityHelper.GetObject(transform, "WashToNewEquipView");

        //初始化洗练控制器
        mSmityWashViewController = UnityHelper.Get<SmityWashViewController>(transform, "WashView");
        // Both sub-controllers report their button events through Handler.
        mSmityWashViewController.TypeEventHandler = Handler;

        // 初始化转移至新装备控制器
        mSmityWashToNewEquipViewController = UnityHelper.Get<SmityWashToNewEquipViewController>(transform, "WashToNewEquipView");
        mSmityWashToNewEquipViewController.TypeEventHandler = Handler;

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSmithyModel = ModelManager.GetModel<SmithyModel>();

        // Both observers are removed in OnDestroy, so they are active only while this component
        // lives.
        mSmithyModel.AddObserver("show_enchantreplacesuccess", EnchantSuccess);
        //转到新装备成功
        mSmithyModel.AddObserver("wash_to_new_equip_success", WashToNewEquipSuccess);

        mUIListLayoutTiled = UnityHelper.GetObject(mBaseView, "ScrollView/ListCount").GetComponent<UIListLayoutTiled>();
        mUIListLayoutTiled.ItemRenderer = AssetManager.LoadAtModule("SmithyWashItemEquipmentRender", "Smithy");
        // DataProvider stays null until ShowListEquip assigns the built collection.
        mUIListLayoutTiled.DataProvider = null;
        mUIListLayoutTiled.EventHandler = OnClickItem;

        mLblGold = UnityHelper.GetLabel(mBaseView, "Bottom/LabelGold");
        // The labels start from the user's current silver and gold; the success callbacks later
        // move them to the new values.
        mLblGold.text = mGlobalModel.User.silver.ToString();

        mLblGem = UnityHelper.GetLabel(mBaseView, "Bottom/LabelGem");
        mLblGem.text = mGlobalModel.User.gold.ToString();

        mBtnEnchant = UnityHelper.GetButton(mBaseView, "Button");
        EventDelegate.Add(mBtnEnchant.onClick, OnBtnEnchant);
        mLblBtnEnchant = UnityHelper.GetLabel(mBtnEnchant, "Label");
        mLblBtnEnchant.text = XmlModel.GetLanguage("smithy_enchantJianding");

        mBtnWash = UnityHelper.GetButton(mBaseView, "ButtonWash");
        EventDelegate.Add(mBtnWash.onClick, OnClickWash);
        mLblBtnWash = UnityHelper.GetLabel(mBtnWash, "Label");
        mLblBtnWash.text = XmlModel.GetLanguage("smithy_enchant");

        mBtnWashToNew = UnityHelper.GetButton(mBaseView, "ButtonWashToNew");
        EventDelegate.Add(mBtnWashToNew.onClick, OnClickWashToNew);
        mLblBtnWashToNew = UnityHelper.GetLabel(mBtnWashToNew, "Label");
        mLblBtnWashToNew.text = XmlModel.GetLanguage("smithy_enchantChuancheng");

        mEnchantInfo = new UILabel[4];
        mSprLock = new UISprite[4];

        mNoEquipTips = UnityHelper.GetLabel(mBaseView, "ListBg/NoEquipTips");
        mNoEquipTips.text = XmlModel.GetLanguage("smithy_enchantMeiyouzhuangbei");

        for (int i = 0; i < 4; i++)
        {
            mLockData[i] = 0;
        }

        mEquipInfo = UnityHelper.GetObject(mBaseView, "ItemDescView").GetComponent<ItemDescView>();
        // Item details and icon stay hidden unless an item gets selected below.
        mEquipInfo.gameObject.SetActive(false);

        mEquipIcom = UnityHelper.GetObject(mEquipInfo, "ItemItemRender").GetComponent<UIItemItemRenderer>();
        mEquipIcom.gameObject.SetActive(false);

        UIButton btnQuestion = UnityHelper.GetButton(transform, "BaseView/Question");
        EventDelegate.Add(btnQuestion.onClick, OnClickQuestion);

        ShowListEquip();

        // With an empty list nothing is selected, so UpdataEnchatCost hides all three action
        // buttons.
        if (mListCollection.Count > 0)
        {
            mEquipInfo.gameObject.SetActive(true);
            mEquipIcom.gameObject.SetActive(true);
            mSelectItemValue = mListCollection[0] as ItemValue;
            mEquipIcom.Data = "7," + mSelectItemValue.item_id + ",1";
            mEquipInfo.SetData(mSelectItemValue.item_id, 0);
            // The click path is reused so that the row highlight, the details and both
            // sub-controllers all receive the first entry; OnClickItem first clears and then sets
            // isSelect on this same item.
            OnClickItem(string.Empty, mSelectItemValue);
        }

        UpdataEnchatCost();

        //引导打开附魔页面
        if (GlobalModel.GetInstance().isInGuide)
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenEnchant", null);
        }

        // From here on ShowListEquip only rebuilds when SmithyModel.IsAfterCompose is set.
        mIsFirstOpen = false;
    }

    /// <summary>
    /// The listed ItemValue objects are the ones held in GlobalModel.Items, so isSelect is cleared
    /// here; otherwise it would stay set on that shared item.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mSmithyModel != null)
        {
            mSmithyModel.RemoveObserver("show_enchantreplacesuccess", EnchantSuccess);
            mSmithyModel.RemoveObserver("wash_to_new_equip_success", WashToNewEquipSuccess);
        }

        if (mSelectItemValue != null)
        {
            mSelectItemValue.isSelect = false;
            mSelectItemValue = null;
        }
    }

    //问号回调
    private void OnClickQuestion()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("smithy_enchantFumogongnengshuomingneirong"),
            XmlModel.GetLanguage("smithy_enchantFumogongnengshuoming"),
            null, true);
    }

    /// <summary>
    /// This button shows only while an item is selected and has no property (see UpdataEnchatCost),
    /// so mSelectItemValue is set when this runs. It sends a wash request for that item's tid with
    /// type 0, active 1 and num 0.
    /// </summary>
    private void OnBtnEnchant()
    {
        AudioManager.PlayButtonSound();
        ASObject data = new ASObject();
        data["tid"] = mSelectItemValue.tid;
        data["type"] = 0;   //附魔

        data["active"] = 1;  //激活属性

        data["num"] = 0;

        mSmithyModel.RequestWashItem(data);        
    }

    //附魔/转移/洗练成功后的回调
    private void EnchantSuccess(object data)
    {
        // Anything that is not an ItemValue is ignored.
        ItemValue item = data as ItemValue;
        if (item == null)
        {
            return;
        }

        // The fields are copied into the existing object rather than replacing it, so the list
        // row, the selection and the sub-controllers keep pointing at one instance.
        mSelectItemValue.property = item.property;
        mSelectItemValue.wash_finall = item.wash_finall;
        mSelectItemValue.wash_add = item.wash_add;
        mListCollection.UpdateItem(mSelectItemValue);
        mGlobalModel.UpdateEquip(item);

        // Only the view currently shown is refreshed; the wash-to-new view is not updated here.
        if (mBaseView.activeSelf)
        {
            mEquipInfo.SetData(mSelectItemValue, 0);
            ShowEnchantInfo();
            UpdataEnchatCost();
        }
        else if (mWashView.activeSelf)
        {
            mSmityWashViewController.SelectedItem = mSelectItemValue;
            mSmityWashViewController.UpdateInfo();
        }
        // A zero balance is written directly; any other value is tweened to over 0.5 seconds.
        if (mGlobalModel.User.silver == 0)
        {
            mLblGold.text = mGlobalModel.User.silver.ToString();
        }
        else
        {
            UITweenNumber.Begin(mLblGold, mGlobalModel.User.silver, 0.5f);
        }
        if (mGlobalModel.User.gold == 0)
        {
            mLblGem.text = mGlobalModel.User.gold.ToString();
        }
        else
        {
            UITweenNumber.Begin(mLblGem, mGlobalModel.User.gold, 0.5f);
        }
    }

    // 转移至新装备成功后的回调
    private void WashToNewEquipSuccess(object data)
    {
        // Expects a List<ItemValue>; each returned item is matched to the list entries by tid.
        List<ItemValue> list = data as List<ItemValue>;

        mSmityWashToNewEquipViewController.UpdateWashToNewEquipSuccess(list);

        for (int i = 0; i < list.Count; i ++)
        {
            // The first pass copies property, wash_finall and wash_add into every listed entry
            // with the same tid, so when two items come back, both rows get their new fields.
            for (int j = 0; j < mListCollection.Count; j++)
            {
                ItemValue item = mListCollection[j] as ItemValue;
                if (item.tid == list[i].tid)
                {
                    item.property = list[i].property;
                    item.wash_finall = list[i].wash_finall;
                    item.wash_add = list[i].wash_add;
                    mListCollection.UpdateItem(list[i]);
                }
            }
            // The selected item gets the same fields whenever its tid is among the results.
            if (mSelectItemValue.tid == list[i].tid)
            {
                mSelectItemValue.property = list[i].property;
                mSelectItemValue.wash_finall = list[i].wash_finall;
                mSelectItemValue.wash_add = list[i].wash_add;
            }

            // The second pass redraws every row and marks the one whose tid equals the selection,
            // so the highlight survives the update; where the tid matches a result, the returned
            // object itself is passed to UpdateItem.
            for (int j = 0; j < mListCollection.Count; j ++)
            {
                ItemValue itemValue = mListCollection[j] as ItemValue;
                if (itemValue.tid == list[i].tid)
                {
                    itemValue = list[i];
                }
                if (itemValue.tid == mSelectItemValue.tid)
                {
                    itemValue.isSelect = true;
                }
                mListCollection.UpdateItem(itemValue);
            }

            mGlobalModel.UpdateEquip(list[i]);
        }

        // Afterwards the controller returns to the base view and redraws details, buttons and
        // balances.
        mWashToNewEquipView.SetActive(false);
        mBaseView.SetActive(true);
        mEquipInfo.SetData(mSelectItemValue, 0);
        ShowEnchantInfo();
        UpdataEnchatCost();
        if (mGlobalModel.User.silver == 0)
        {
            mLblGold.text = mGlobalModel.User.silver.ToString();
        }
        else
        {
            UITweenNumber.Begin(mLblGold, mGlobalModel.User.silver, 0.5f);
        }
        if (mGlobalModel.User.gold == 0)
        {
            mLblGem.text = mGlobalModel.User.gold.ToString();
        }
        else
        {
            UITweenNumber.Begin(mLblGem, mGlobalModel.User.gold, 0.5f);
        }
    }

    /// <summary>
    /// Rebuilds only on the first open or after SmithyModel.IsAfterCompose was set. It clears that
    /// flag, so a later call returns early again.
    /// </summary>
    public void ShowListEquip()
    {
        if (!mIsFirstOpen && !mSmithyModel.IsAfterCompose)
        {
            return;
        }

        mSmithyModel.IsAfterCompose = false;

        List<ItemValue> canList = new List<ItemValue>();
        List<ItemValue> canNotList = new List<ItemValue>();
        List<ItemValue> noOwner = new List<ItemValue>();

        //找英雄
        Dictionary<int, int> heroDict = new Dictionary<int, int>();
        for (int i = 0; i < mGlobalModel.Heros.Count; i++)
        {
            if (mGlobalModel.Heros[i].status == 1)
            {
                heroDict.Add(mGlobalModel.Heros[i].hero_id, 1);
            }
        }

        // SortEquip refills mListStrengthenEquip with buckets keyed "intensifyLv_quality_id".
        SortEquip();
        mListCollection = new ListCollection();
        // Buckets are read from intensifyLv 100 down to 1 and quality 6 down to 1, so higher
        // enhancement comes first and, at equal enhancement, higher quality. Keys outside those
        // ranges, such as "0_3", are never read, and those items are left out.
        for (int i = 100; i > 0; i--)
        {
            for (int j = 6; j > 0; j --)
            {
                string key = i + "_" + j;
                if (!mListStrengthenEquip.ContainsKey(key))
                {
                    continue;
                }

                foreach (ItemValue value in mListStrengthenEquip[key])
                {
                    // Items with a hero_id are split by the user's level: at level 50, an item at
                    // intensifyLv 49 goes to canList and one at 50 to canNotList. Items with
                    // hero_id 0 go to noOwner.
                    if (value.hero_id != 0)
                    {
                        if (value.intensifyLv >= mGlobalModel.User.level)
                        {
                            canNotList.Add(value);
                        }
                        else
                        {
                            canList.Add(value);
                        }
                    }
                    else
                    {
                        noOwner.Add(value);
                    }
                }
            }
        }

        // The final order is canList, then canNotList, then noOwner, each keeping the bucket order
        // above.
        mListCollection = new ListCollection();
        for (int i = 0; i < canList.Count; i++)
        {
            mListCollection.Add(canList[i]);
        }
        for (int i = 0; i < canNotList.Count; i++)
        {
            mListCollection.Add(canNotList[i]);
        }
        for (int i = 0; i < noOwner.Count; i++)
        {
            mListCollection.Add(noOwner[i]);
        }

        mUIListLayoutTiled.DataProvider = mListCollection;
        // The no-equipment tip shows only when the list is empty.
        mNoEquipTips.gameObject.SetActive(mListCollection.Count <= 0);
    }

    /// <summary>
    /// Also called from Start and ResetToBaseView with an empty type. data must be an ItemValue,
    /// since it is dereferenced right away.
    /// </summary>
    private void OnClickItem(string type, object data)
    {
        // Clears the previous highlight and redraws that row before marking the new one.
        if (mSelectItemValue != null)
        {
            mSelectItemValue.isSelect = false;
            mUIListLayoutTiled.DataProvider.UpdateItem(mSelectItemValue);
        }
        mSelectItemValue = data as ItemValue;
        mSelectItemValue.isSelect = true;

        mUIListLayoutTiled.DataProvider.UpdateItem(mSelectItemValue);

        mEquipIcom.Data = "7," + mSelectItemValue.item_id + ",1";
        mEquipInfo.SetData(mSelectItemValue, 0);
        if (mSelectItemValue.wash_finall != null)
        {
            ShowEnchantInfo();
        }
        UpdataEnchatCost();

        // Both sub-controllers receive each new selection, so opening the wash or wash-to-new view
        // works on the item chosen here.
        if (mSmityWashViewController != null)
        {
            mSmityWashViewController.SelectedItem = mSelectItemValue;
        }

        if (mSmityWashToNewEquipViewController != null)
        {
            mSmityWashToNewEquipViewController.SelectedItem = mSelectItemValue;
        }
    }

    //返回选中的装备
    public ItemValue SelectItemValue
    {
        get { return mSelectItemValue; }
    }

    //显示附魔信息
    private void ShowEnchantInfo()
    {
        for (int i = 0; i < 4; i++)
        {
        }
    }

    private void EnchantInfo(UILabel lbl, WashTempValue value, UIButton btn, UISprite sprLock)
    {
        if (value == null)
        {
            lbl.text = string.Empty;
            if (btn.isEnabled && mLockData[int.Parse(btn.name.Substring(6))] == 1)
            {
                OnBtnEnchantLock(btn.gameObject);
            }
            btn.isEnabled = false;

            sprLock.gameObject.SetActive(false);
        }
        else
        {
            XmlEnchant enchant = XmlModel.Get("XmlEnchant", value.idx) as XmlEnchant;
            lbl.text = enchant.description + float.Parse(value.value) / 10.0f + "%";
            btn.isEnabled = true;

            sprLock.gameObject.SetActive(true);
        }
    }

    private void OnBtnEnchantLock(GameObject obj)
    {
        AudioManager.PlayButtonSound();
        int index = int.Parse(obj.name.Substring(6));

        if (mLockData[index] == 1)
        {
            mSprLock[index].spriteName = "lock2";
            mSprLock[index].MakePixelPerfect();
            mLockData[index] = 0;
            mEnchantInfo[index].color = new Color(139.0f / 255, 30.0f / 255, 0.0f);
            mLockCount--;
        }
        else
        {
            if (mLockCount >= 2)
            {
                LabelAlert.Show(XmlModel.GetLanguage("smithy_enchantlockmaxnum"), null, 1.5f, 888);
            }
            else
            {
                mSprLock[index].spriteName = "lock1";
                mSprLock[index].MakePixelPerfect();
                mLockData[index] = 1;
                mEnchantInfo[index].color = new Color(93.0f / 255, 26.0f / 255, 26.0f / 255);
                mLockCount++;
            }
        }
        UpdataEnchatCost();
    }

    /// <summary>
    /// Only picks which buttons show: none without a selection, only the enchant button while the
    /// item has no property, and the wash and wash-to-new buttons once it has one.
    /// </summary>
    private void UpdataEnchatCost()
    {
        if (mSelectItemValue == null)
        {
            mBtnEnchant.gameObject.SetActive(false);
            mBtnWash.gameObject.SetActive(false);
            mBtnWashToNew.gameObject.SetActive(false);
        }
        else if (mSelectItemValue.property == null)
        {
            mBtnEnchant.gameObject.SetActive(true);
            mBtnWash.gameObject.SetActive(false);
            mBtnWashToNew.gameObject.SetActive(false);
        }
        else
        {
            mBtnEnchant.gameObject.SetActive(false);
            mBtnWash.gameObject.SetActive(true);
            mBtnWashToNew.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps only items with item_type 1, cancel_bind_time not above 0, an XmlEquip limit_lv of at
    /// least 45 and next_item 0; for example, equipment with limit_lv 40 is skipped.
    /// </summary>
    private void SortEquip()
    {
        mListStrengthenEquip.Clear();
        foreach (ItemValue item in mGlobalModel.Items)
        {
            XmlEquip equip = XmlModel.Get<XmlEquip>(item.item_id);
            if (item.item_type != 1)
            {
                continue;
            }

            if (item.cancel_bind_time > 0)
            {
                continue;
            }

            if (equip.limit_lv < 45 || equip.next_item != 0)
            {
                continue;
            }

            // The key joins enhancement level and quality, e.g. intensifyLv 12 and quality_id 5
            // give "12_5".
            string key = item.intensifyLv + "_" + item.quality_id;
            if (!mListStrengthenEquip.ContainsKey(key))
            {
                List<ItemValue> list = new List<ItemValue>();
                mListStrengthenEquip.Add(key, list);
            }
            mListStrengthenEquip[key].Add(item);


        }

        foreach (KeyValuePair<string, List<ItemValue>> kvp in mListStrengthenEquip)
        {
            // Within each bucket, items are ordered by ascending item_id.
            kvp.Value.Sort(delegate(ItemValue x, ItemValue y) { return x.item_id.CompareTo(y.item_id); });
        }
    }

    /// <summary>
    /// The wash view is shown and refreshed before the base view is hidden; the wash controller
    /// already holds the selection from OnClickItem.
    /// </summary>
    private void OnClickWash()
    {
        mWashView.SetActive(true);
        mSmityWashViewController.UpdateInfo();
        mBaseView.SetActive(false);
    }

    private void OnClickWashToNew()
    {
        mWashToNewEquipView.SetActive(true);
        mSmityWashToNewEquipViewController.UpdateInfo();
        mBaseView.SetActive(false);
    }

    /// <summary>
    /// Dispatches the named events from the two sub-controllers; unknown names do nothing.
    /// </summary>
    private void Handler(string type, object data)
    {
        // Returning from the wash view re-marks the selection and redraws its row, details and
        // buttons.
        if (type == "OnClickBack")
        {
            mWashView.SetActive(false);
            mBaseView.SetActive(true);
            mSelectItemValue.isSelect = true;
            mListCollection.UpdateItem(mSelectItemValue);
            mEquipInfo.SetData(mSelectItemValue, 0);
            ShowEnchantInfo();
            UpdataEnchatCost();
        }
        else if (type == "OnClickWash")
        {
            // While IsWashint is true, further wash requests are dropped; this method sets the
            // flag but never clears it.
            if (!mSmithyModel.IsWashint)
            {
                mSmithyModel.RequestWashItem(data as ASObject);
            }
            mSmithyModel.IsWashint = true;
        }
        else if (type == "OnClickCancelWash")
        {
            OnCancelWash();
        }
        else if (type == "OnClickChange")
        {
            // Requests a change for the selected tid with 1 as the second argument; OnCancelWash
            // makes the same call with 2.
            mSmithyModel.RequestWashItemChange(mSelectItemValue.tid, 1);
        }
        else if (type == "OnClickWashTo")
        {
            mSmithyModel.DoWashToNewEquip(data as ASObject);
        }
        else if (type == "OnClickBackToWashBase")
        {
            mWashToNewEquipView.SetActive(false);
            mBaseView.SetActive(true);
            mSelectItemValue.isSelect = true;
            mListCollection.UpdateItem(mSelectItemValue);
            mEquipInfo.SetData(mSelectItemValue, 0);
            ShowEnchantInfo();
            UpdataEnchatCost();
        }
    }

    /// <summary>
    /// Public because SmithyController calls it after the player confirms leaving the tab. Clearing
    /// wash_add locally before the request means SmithyController's wash_add checks find no pending
    /// result afterwards.
    /// </summary>
    public void OnCancelWash()
    {
        mWashView.SetActive(false);
        mBaseView.SetActive(true);
        mSelectItemValue.isSelect = true;

        mSelectItemValue.wash_add = null;
        mListCollection.UpdateItem(mSelectItemValue);
        mEquipInfo.SetData(mSelectItemValue, 0);
        ShowEnchantInfo();
        UpdataEnchatCost();

        mSmithyModel.RequestWashItemChange(mSelectItemValue.tid, 2);
    }

    /// <summary>
    /// Called by SmithyController when the enchant tab is selected again. It shows only the base
    /// view and replays OnClickItem on the current selection to refresh details, buttons and both
    /// sub-controllers.
    /// </summary>
    public void ResetToBaseView()
    {
        if (!mBaseView.activeSelf)
        {
            mBaseView.SetActive(true);
        }
        if (mWashView.activeSelf)
        {
            mWashView.SetActive(false);
        }
        if (mWashToNewEquipView.activeSelf)
        {
            mWashToNewEquipView.SetActive(false);
        }

        if (mSelectItemValue != null)
        {
            mSelectItemValue.isSelect = true;
            mListCollection.UpdateItem(mSelectItemValue);
            OnClickItem(string.Empty, mSelectItemValue);
        }
    }

    public bool SmithyWashGoActive()
    {
        // SmithyController.ChangeSelect uses this so it prompts only while the wash view is
        // showing.
        return mWashView != null && mWashView.activeSelf;
    }

    //返回是否已经是第一次打开过了
    public bool IsFirstOpen
    {
        // True only until Start finishes; SmithyController checks it to decide whether to call
        // ShowListEquip.
        get { return mIsFirstOpen; }
        set { mIsFirstOpen = value; }
    }
}
