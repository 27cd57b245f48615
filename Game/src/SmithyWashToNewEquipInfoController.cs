/*
 * Shows one equipment slot of the screen: an item icon, level and quality labels, and a list of
 * attribute rows whose added values come from the item's wash_finall entries. The owner sets
 * SelectedItem, the title and the equip type, then calls UpdateInfo or CleanInfo. Until Start has
 * run InitView and set mIsInit, those setters only store their values, and InitView applies them.
 * Clicks on the placeholder sprite or on the item renderer are not handled here; they go to the
 * owner through mTypeEventHandler as "OnClickAddEquip" or "OnShowEquipInfo", so TypeEventHandler
 * must be assigned before any click.
 */
using System;
using UnityEngine;

public class SmithyWashToNewEquipInfoController : UIAutoCommitBehaviour
{
    #region 变量
    /// <summary>
    /// 图标
    /// </summary>
    private UISprite mItem;
    /// <summary>
    /// 品阶
    /// </summary>
    private UILabel mLbQuality;

    /// <summary>
    /// 等级
    /// </summary>
    private UILabel mLbLevel;

    /// <summary>
    /// 标题
    /// </summary>
    private UILabel mTitle;
    /// <summary>
    /// 装备类型
    /// </summary>
    private UISprite mItemAdd;

    /// <summary>
    /// 被选中的装备
    /// </summary>
    protected ItemValue mSelectedItem;

    /// <summary>
    /// Renderer shown instead of the placeholder once an item is selected; its own clicks are
    /// routed to OnClickItem.
    /// </summary>
    protected UIItemItemRenderer mItemRenderer;

    private UIListContent mListContent;

    protected TypeEventHandler mTypeEventHandler;

    /// <summary>
    /// Becomes true once InitView has found its widgets. UpdateInfo, CleanInfo and SetEuqipType
    /// leave the view alone while it is false, so calls made before Start reach the screen only
    /// through the stored fields.
    /// </summary>
    private bool mIsInit = false;

    /// <summary>
    /// Row data for mListContent, created in Start before InitView and rebuilt in place by
    /// SetEquipAttribute.
    /// </summary>
    private ListCollection mListCollection;

    /// <summary>
    /// Stored by SetTitle and copied to the label only in InitView, so a title set after Start has
    /// run is not shown.
    /// </summary>
    private string mTitleText;

    /// <summary>
    /// Stored by SetEuqipType; values 1 to 4 each pick a placeholder sprite, and any other value
    /// leaves the sprite as it is.
    /// </summary>
    private int mEquipType;
    #endregion

    #region 函数

    protected override void Start()
    {
        mListCollection = new ListCollection();

        // InitView must run first, because InitEvent hooks the click on mItemAdd, which InitView
        // looks up.
        InitView();
        InitEvent();
    }

    private void InitView()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mItemAdd = UnityHelper.GetSprite(transform, "ItemAdd");
        UIPanel scrollView = UnityHelper.Get<UIPanel>(transform, "Attribute/ScrollView");
        mListContent = scrollView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("SmithyAttributeItemRenderer", "Smithy");
        mItem = UnityHelper.GetSprite(transform, "ItemAdd");
        mLbQuality = UnityHelper.GetLabel(transform, "LbQuality");
        mLbLevel = UnityHelper.GetLabel(transform, "LbLevel");
        mItemRenderer = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
        // Clicks on the filled slot go through OnClickItem, which always reports
        // "OnShowEquipInfo".
        mItemRenderer.eventHandler = new TypeEventHandler(OnClickItem);

        mIsInit = true;

        // Applies the values the owner stored before Start, so SetTitle and SetEuqipType may be
        // called before this object is initialised.
        mTitle.text = mTitleText;

        if (mEquipType == 1)
        {
            mItemAdd.spriteName = "wuqi";
        }
        else if (mEquipType == 2)
        {
            mItemAdd.spriteName = "shang";
        }
        else if (mEquipType == 3)
        {
            mItemAdd.spriteName = "sit";
        }
        else if (mEquipType == 4)
        {
            mItemAdd.spriteName = "xia";
        }
        // Draws any item assigned before Start; with none, only the placeholder is made visible.
        SetEquipAttribute();
    }

    private void InitEvent()
    {
        UIEventListener.Get(mItemAdd.gameObject).onClick = OnClickHandle;
    }


    /// <summary> 设置装备属性 </summary>
    private void SetEquipAttribute()
    {
        // With no item, only the placeholder is switched on; the labels and rows keep whatever
        // they held before.
        if (mSelectedItem == null)
        {
            mItem.gameObject.SetActive(true);
            return;
        }
        // The flags are cleared on the ItemValue object itself, so every holder of that same
        // object sees the change.
        mSelectedItem.isNew = false;
        mSelectedItem.isSelect = false;
        mItemRenderer.gameObject.SetActive(true);
        mItemRenderer.Data = mSelectedItem;
        mItem.gameObject.SetActive(false);
        XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(mSelectedItem.item_id);
        XmlStrengthen xmlStrengthen = XmlModel.Get<XmlStrengthen>(mSelectedItem.item_id);
        // Level label in colour markup; for example, intensifyLv 7 gives "[ffff00]Lv.7[-]".
        mLbLevel.text = "[ffff00]Lv." + mSelectedItem.intensifyLv + "[-]";
        // QulityStr is indexed by quality_id from the equip table, so quality_id must fall inside
        // that array.
        mLbQuality.text = ColorConfig.QulityStr[xmlEquip.quality_id] + xmlEquip.quality + "[-]";

        // Rows are rebuilt from scratch: up to five fixed-stat rows in a fixed order, each added
        // only if its stat is above zero, then one row per property entry.
        mListCollection.Clear();
        if (mSelectedItem.equip_phy_att > 0)
        {
            SmithyAttributeItemValue smithyAttributeItemValue1 = new SmithyAttributeItemValue();
            smithyAttributeItemValue1.equipId = mSelectedItem.item_id;
            smithyAttributeItemValue1.intensifyLv = mSelectedItem.intensifyLv;
            smithyAttributeItemValue1.type = 11;
            smithyAttributeItemValue1.baseValue = mSelectedItem.equip_phy_att.ToString();
            // index is the 1-based position in the list. For example, with no physical attack but
            // a nonzero physical defence, the defence row gets index 1.
            smithyAttributeItemValue1.index = mListCollection.Count + 1;
            mListCollection.Add(smithyAttributeItemValue1);
        }
        if (mSelectedItem.equip_phy_def > 0)
        {
            SmithyAttributeItemValue smithyAttributeItemValue2 = new SmithyAttributeItemValue();
        smithyAttributeItemValue2.equipId = mSelectedItem.item_id;
        smithyAttributeItemValue2.intensifyLv = mSelectedItem.intensifyLv;
            smithyAttributeItemValue2.type = 12;
            smithyAttributeItemValue2.baseValue = mSelectedItem.equip_phy_def.ToString();
            smithyAttributeItemValue2.index = mListCollection.Count + 1;
        mListCollection.Add(smithyAttributeItemValue2);
    }
        if (mSelectedItem.equip_magic_att > 0)
        {
            SmithyAttributeItemValue smithyAttributeItemValue3 = new SmithyAttributeItemValue();
        smithyAttributeItemValue3.equipId = mSelectedItem.item_id;
        smithyAttributeItemValue3.intensifyLv = mSelectedItem.intensifyLv;
            smithyAttributeItemValue3.type = 13;
            smithyAttributeItemValue3.baseValue = mSelectedItem.equip_magic_att.ToString();
            smithyAttributeItemValue3.index = mListCollection.Count + 1;
        mListCollection.Add(smithyAttributeItemValue3);
        }
        if (mSelectedItem.equip_magic_def > 0)
        {
            SmithyAttributeItemValue smithyAttributeItemValue4 = new SmithyAttributeItemValue();
        smithyAttributeItemValue4.equipId = mSelectedItem.item_id;
        smithyAttributeItemValue4.intensifyLv = mSelectedItem.intensifyLv;
            smithyAttributeItemValue4.type = 14;
            smithyAttributeItemValue4.baseValue = mSelectedItem.equip_magic_def.ToString();
            smithyAttributeItemValue4.index = mListCollection.Count + 1;
        mListCollection.Add(smithyAttributeItemValue4);
        }
        if (mSelectedItem.equip_hp > 0)
        {
            SmithyAttributeItemValue smithyAttributeItemValue5 = new SmithyAttributeItemValue();
                smithyAttributeItemValue5.equipId = mSelectedItem.item_id;
                smithyAttributeItemValue5.intensifyLv = mSelectedItem.intensifyLv;
                smithyAttributeItemValue5.type = 9;
                smithyAttributeItemValue5.baseValue = mSelectedItem.equip_hp.ToString();
                smithyAttributeItemValue5.index = mListCollection.Count + 1;
        mListCollection.Add(smithyAttributeItemValue5);
        }
        // Each property row takes its type code from idx and its number as text.
        if (mSelectedItem.property != null && mSelectedItem.property.Length > 0)
        {
            for (int i = 0; i < mSelectedItem.property.Length; i++)
            {
                SmithyAttributeItemValue smithyAttributeItemValue6 = new SmithyAttributeItemValue();
                smithyAttributeItemValue6.type = mSelectedItem.property[i].idx;
                smithyAttributeItemValue6.baseValue = mSelectedItem.property[i].num.ToString();
                smithyAttributeItemValue6.index = mListCollection.Count + 1;
                mListCollection.Add(smithyAttributeItemValue6);
            }
        }
        // wash_finall entry i fills addValue of row i by position. Entries past the last row match
        // nothing, and rows past the last entry are left untouched.
        if (mSelectedItem.wash_finall != null && mSelectedItem.wash_finall.Length > 0)
        {
            for (int i = 0; i < mSelectedItem.wash_finall.Length; i++)
            {
                for (int j = 0; j < mListCollection.Count; j++)
                {
                    SmithyAttributeItemValue smithyAttributeItemValue6 = mListCollection[j] as SmithyAttributeItemValue;
                    if (i == j)
                    {
                        smithyAttributeItemValue6.addValue = mSelectedItem.wash_finall[i].value;
                        mListCollection.UpdateItem(smithyAttributeItemValue6);
                    }
                }
            }
        }
        // Assigning the collection hands the rebuilt rows to the list for display.
        mListContent.DataProvider = mListCollection;
    }

    /// <summary>
    /// A placeholder click asks the owner to pick an item when the slot is empty, and otherwise to
    /// show the item.
    /// </summary>
    private void OnClickHandle(GameObject go)
    {
        if (mSelectedItem == null)
        {
            mTypeEventHandler("OnClickAddEquip", null);

        }
        else
        {
            mTypeEventHandler("OnShowEquipInfo", null);
        }
    }

    /// <summary>
    /// The renderer's type and data are ignored; a click on the filled slot always maps to
    /// "OnShowEquipInfo".
    /// </summary>
    private void OnClickItem(string type, object data)
    {
        mTypeEventHandler("OnShowEquipInfo", null);
    }

    #endregion

    #region 公开函数
    /// <summary> 更新装备信息 </summary>
    public void UpdateInfo()
    {
        // Before Start this does nothing. InitView calls SetEquipAttribute itself, so a selection
        // set early is still drawn.
        if (mIsInit)
        {
            SetEquipAttribute();
        }
    }

    public void SetTitle(string title)
    {
        mTitleText = title;
    }

    /// <summary> 清空该装备信息 </summary>
    public void CleanInfo()
    {
        // Resets the slot to empty: rows cleared, renderer hidden, placeholder shown, selection
        // dropped and both labels emptied. Before Start it returns at once, so a SelectedItem set
        // earlier survives.
        if (!mIsInit)
        {
            return;
        }
        if (mListCollection != null)
        {
            mListCollection.Clear();
        }
        if (mItemRenderer != null)
        {
            mItemRenderer.gameObject.SetActive(false);
        }
        mItemAdd.gameObject.SetActive(true);
        mSelectedItem = null;
        mLbLevel.text = string.Empty;
        mLbQuality.text = string.Empty;
    }

    public void SetEuqipType(int type)
    {
        mEquipType = type;
        // The type is stored even before Start so that InitView can apply it; after Start the
        // sprite changes at once.
        if (!mIsInit)
        {
            return;
        }
        if (type == 1)
        {
            mItemAdd.spriteName = "wuqi";
        }
        else if (type == 2)
        {
            mItemAdd.spriteName = "shang";
        }
        else if (type == 3)
        {
            mItemAdd.spriteName = "sit";
        }
        else if (type == 4)
        {
            mItemAdd.spriteName = "xia";
        }
    }


    #endregion

    #region 属性
    /// <summary>
    /// Setting this does not redraw the slot; call UpdateInfo afterwards.
    /// </summary>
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
}
