/*
 * Shows the contents of one recharge row and starts its payment. Show loads and adds the prefab,
 * then SetData stores the row, the double-bonus flag and an optional bundle package. When Unity
 * runs Start, InitView finds the widgets and CommitData fills either the normal-pack layout or the
 * bundle layout. The normal layout builds reward icons in a grid from '|' lists of
 * underscore-joined ids. The bundle layout builds a tiled list from the hero, the awards and the
 * guild gifts. Confirm sends price, server id, user id and an extra string to the platform payment
 * call, then closes the popup.
 */
using System;
using UnityEngine;

/// <summary>
/// Popup for one recharge row. Layout Type1 covers normal packs (cid below 10), and Type2 covers
/// bundles with their reward list.
/// </summary>
public class RechargeDetailPopup : Popup
{
    UISprite mBg;
    GameObject mGoButton; //购买按钮框
    UIButton mBtnRecharge; // 充值按钮
    UIButton mBtnCancel;
    /// <summary>
    /// 普通充值标签
    /// </summary>
    private UISprite mType1;
    /// <summary>
    /// 活动礼包充值标签
    /// </summary>
    private UISprite mType2;
    /// <summary>
    /// 普通充值标签的文本说明
    /// </summary>
    private UILabel[] mType1Desc1Labels, mType1Desc2Labels;
    /// <summary>
    /// 活动礼包充值标签的文本说明
    /// </summary>
    private UILabel[] mType2Desc1Labels;
    private UILabel mTitle;
    private UILabel mType2Title;
    UILabel mPrice;
    /// <summary>
    /// 道具列表容器
    /// </summary>
    private UIGrid mItemGrid;
    /// <summary>
    /// Tiled list in the bundle layout. Its data provider is mListCollection.
    /// </summary>
    private UIListLayoutTiled mListLayoutTiled;
    private ListCollection mItemCollection;
    /// <summary>
    /// Expected to be an XmlRecharge. CommitData and OnClickRecharge both read it with an "as"
    /// cast.
    /// </summary>
    private object mData;
    /// <summary>
    /// Set by Show from the caller. It only affects plain packs, where it makes the bonus equal to
    /// the base gems.
    /// </summary>
    private bool mIsDouble;
    /// <summary>
    /// Left null for normal packs. Bundle rows need it for the reward title, the reward list and
    /// the purchase limit check.
    /// </summary>
    private PackageListValue mPackageListValue;
    /// <summary>
    /// Rebuilt in the bundle branch of CommitData each time a package is present.
    /// </summary>
    private ListCollection mListCollection;
    #region 框架函数
    /// <summary>
    /// InitView must run before InitEvent, because InitEvent binds handlers to the buttons that
    /// InitView looks up.
    /// </summary>
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }
    #endregion

    void InitView()
    {
        mBg = UnityHelper.GetSprite(this.transform, "Bg");
        mGoButton = UnityHelper.GetObject(this.transform, "Button");
        mBtnRecharge = UnityHelper.GetButton(this.transform, "Button/Confirm");
        mBtnCancel = UnityHelper.GetButton(this.transform, "Button/Cancel");

        mType1 = UnityHelper.GetSprite(this.transform, "Type1");
        mType2 = UnityHelper.GetSprite(this.transform, "Type2");

        // GetComponentsInChildren returns labels in hierarchy order. CommitData therefore
        // addresses them by index: up to index 6 in Desc1 and index 1 in Desc2 of Type1.
        mType1Desc1Labels = UnityHelper.GetObject(mType1, "Desc1").GetComponentsInChildren<UILabel>();
        mType1Desc2Labels = UnityHelper.GetObject(mType1, "Desc2").GetComponentsInChildren<UILabel>();

        mType2Desc1Labels = UnityHelper.GetObject(mType2, "Desc1").GetComponentsInChildren<UILabel>();


        // The price text is written to the confirm button's own label, so the button shows the
        // price.
        mPrice = UnityHelper.GetLabel(mBtnRecharge, "Label");
        UnityHelper.GetLabel(mBtnCancel, "Label").text = XmlModel.GetLanguage("com_close");

        mTitle = UnityHelper.GetLabel(this.transform, "Title");
        mTitle.text = XmlModel.GetLanguage("shop_pay_jianglineirong");
        mType2Title = UnityHelper.GetLabel(mType2, "Desc2/Title");
       

        mListLayoutTiled = UnityHelper.GetObject(mType2, "Desc2/ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        mListLayoutTiled.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mListLayoutTiled.EventHandler = OnClickListItem;
        mListLayoutTiled.DataProvider = null;

        mItemGrid = UnityHelper.Get<UIGrid>(mType1, "Desc1/ItemGrid");

        // Runs in Start, so SetData, which is called right after instantiation, has filled mData
        // before the first draw.
        CommitData();
    }

    /// <summary>
    /// Handler for icons in the normal-pack grid. The sound plays for every event, but only a
    /// "Select" event with reward data opens the item tip.
    /// </summary>
    void OnClickItem(string type, object data)
    {
        AudioManager.PlaySound("switch_interface");
        if (type == "Select")
        {
            CommonRewardValue value = data as CommonRewardValue;
            if (value != null)
            {
                ItemDescPopup.Show(value, null, 1);
            }
        }
    }

    /// <summary>
    /// With no data, nothing is filled in and the prefab's default layout stays as it is.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlRecharge value = mData as XmlRecharge;

            mPrice.text = XmlModel.GetLanguage("shop_gem_item_laber") + value.price;
            // The grid starts hidden. Only a non-empty add_equip or guild_gift turns it back on
            // further down.
            mItemGrid.gameObject.SetActive(false);
            if (value.cid < 10)
            {
                mBg.height = 530;
                mBg.transform.localPosition = Vector3.zero;
                // The offset works out to a y of -194 for the normal layout, against -255 for
                // bundles.
                mGoButton.transform.localPosition = new Vector3(0, -195 + 1, 0);
                mTitle.transform.localPosition = new Vector3(0, 224, 0);
                mType1.gameObject.SetActive(true);
                mType2.gameObject.SetActive(false);
                mType1Desc1Labels[0].text = XmlModel.GetLanguage("shop_pay_jichujiangli");
                mType1Desc1Labels[1].text = "#D# " + value.gem;
                mType1Desc1Labels[2].text = XmlModel.GetLanguage("shop_pay_ewaijiangli");
                mType1Desc2Labels[0].text = XmlModel.GetLanguage("shop_pay_hejijiangli");


                // if_monthly at 0 or below means a plain pack. The bonus equals the base gems only
                // when doubling applies, so 300 gems show a total of 600.
                if (int.Parse(value.if_monthly) <= 0)
                {
                    if (mIsDouble)
                    {
                        mType1Desc1Labels[3].text = "#D# " + value.gem;
                        mType1Desc2Labels[1].text = "#D# " + (value.gem + value.gem);
                    }
                    else
                    {
                        mType1Desc1Labels[3].text = "0";
                        mType1Desc2Labels[1].text = "#D# " + value.gem;
                    }
                    // Labels 4 and 5 are cleared for plain packs, but the item blocks below can
                    // still write label 4.
                    mType1Desc1Labels[4].text = string.Empty;
                    mType1Desc1Labels[5].text = string.Empty;
                }
                else
                {
                    mType1Desc1Labels[3].text = "0";
                    // Monthly cards: cid 8 pays add_equip gems per day for 30 days, for example
                    // 100 gives 3000, or 9000 when add_equip is empty. cid 9 shows unlimited.
                    if (value.cid == 8)
                    {
                        mType1Desc1Labels[4].text = XmlModel.GetLanguage("shop_pay_jiangli30tian");
                        if (value.add_equip != string.Empty)
                        {
                            // The monthly branch reads add_equip as one number, but the block
                            // below splits the same field into bid_id_num triples separated by
                            // '|'.
                            mType1Desc1Labels[5].text = "#D# " + int.Parse(value.add_equip) * 30;
                            mType1Desc2Labels[1].text = "#D# " + (value.gem + int.Parse(value.add_equip) * 30);
                        }
                        else
                        {
                            mType1Desc1Labels[5].text = "#D# " + 9000;
                            mType1Desc2Labels[1].text = "#D# " + (value.gem + 9000);
                        }
                    }
                    else if (value.cid == 9)
                    {
                        mType1Desc1Labels[4].text = XmlModel.GetLanguage("shop_pay_jiangliwuxian");
                        mType1Desc1Labels[5].text = XmlModel.GetLanguage("shop_pay_wuxian");
                        mType1Desc2Labels[1].text = XmlModel.GetLanguage("shop_pay_wuxian");
                    }
                }

                // This block also runs for monthly cards. Whenever add_equip is non-empty, it
                // overwrites label 4 with the item-reward text.
                if (value.add_equip != string.Empty)
                {
                    mItemGrid.gameObject.SetActive(true);
                    string[] storage = value.add_equip.Split('|');
                    for (int i = 0; i < storage.Length; i++)
                    {
                        // A single entry is skipped, so a plain number here creates no icons.
                        if (storage.Length > 1)
                        {
                            // Each entry is read as bid_id_num. For example, "1_200_5" gives bid
                            // 1, id 200 and num 5, and shows a copy of the item renderer at 0.8
                            // scale.
                            GameObject go = AssetManager.LoadAtControls("ItemItemRender");
                            GameObject prefab = GameObject.Instantiate(go) as GameObject;
                            prefab.transform.parent = mItemGrid.transform;
                            prefab.transform.localPosition = Vector3.zero;
                            prefab.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                            CommonRewardValue vaue = new CommonRewardValue();
                            vaue.bid = int.Parse(storage[i].Split('_')[0]);
                            vaue.id = int.Parse(storage[i].Split('_')[1]);
                            vaue.num = int.Parse(storage[i].Split('_')[2]);
                            UIItemItemRenderer itemRender = prefab.GetComponent<UIItemItemRenderer>();
                            itemRender.eventHandler = OnClickItem;
                            itemRender.Data = vaue;
                        }
                    }
                    // Asks the grid to lay out the newly added children on its next update.
                    mItemGrid.repositionNow = true;
                    mType1Desc1Labels[4].text = XmlModel.GetLanguage("shop_pay_daojujiangli");
                }
                // Guild gift entries have only bid and id, and the count is fixed at 1. For
                // example, "3_12|3_15" makes two icons.
                if (value.guild_gift != string.Empty)
                {
                    mItemGrid.gameObject.SetActive(true);
                    string[] temp = value.guild_gift.Split('|');

                    for (int i = 0; i < temp.Length; i++)
                    {
                        GameObject go = AssetManager.LoadAtControls("ItemItemRender");
                        GameObject prefab = GameObject.Instantiate(go) as GameObject;
                        prefab.transform.parent = mItemGrid.transform;
                        prefab.transform.localPosition = Vector3.zero;
                        prefab.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                        CommonRewardValue vaue = new CommonRewardValue();
                        vaue.bid = int.Parse(temp[i].Split('_')[0]);
                        vaue.id = int.Parse(temp[i].Split('_')[1]);
                        vaue.num = 1;
                        UIItemItemRenderer itemRender = prefab.GetComponent<UIItemItemRenderer>();
                        itemRender.eventHandler = OnClickItem;
                        itemRender.Data = vaue;
                    }
                    mItemGrid.repositionNow = true;
                    // The grid moves lower for monthly cards so there is room for the extra row in
                    // label 6.
                    if (int.Parse(value.if_monthly) <= 0)
                    {
                        mType1Desc1Labels[4].text = XmlModel.GetLanguage("shop_pay_daojujiangli");
                        mItemGrid.transform.localPosition = new Vector3(160.8f, -18.8f, 0f);
                    }
                    else
                    {
                        mType1Desc1Labels[4].text = XmlModel.GetLanguage("shop_pay_jiangli30tian");
                        mType1Desc1Labels[6].text = XmlModel.GetLanguage("shop_pay_daojujiangli");
                        mItemGrid.transform.localPosition = new Vector3(160.8f, -62f, 0f);
                    }
                }
            }
            else
            {
                // The bundle layout uses a taller background: 660 against 530 for normal packs.
                mType1.gameObject.SetActive(false);
                mType2.gameObject.SetActive(true);
                mBg.height = 660;
                mBg.transform.localPosition = Vector3.zero;
                mGoButton.transform.localPosition = new Vector3(0, -255, 0);
                mTitle.transform.localPosition = new Vector3(0, 280, 0);
                mType2Desc1Labels[0].text = XmlModel.GetLanguage("shop_pay_jichujiangli");
                mType2Desc1Labels[1].text = "#D# " + value.gem;

                
                if (mPackageListValue != null)
                {
                    XmlActiveConfig xmlActiveConfig = XmlModel.Get<XmlActiveConfig>(mPackageListValue.active_id);
                    // XmlActiveConfig is dereferenced with no null check. Types other than 4 show
                    // the mail note, and type 4 shows the day count.
                    if (xmlActiveConfig.active_type != 4)
                    {
                        mType2Title.text = XmlModel.GetLanguage("shop_pay_youjianfasong");
                    }
                    else
                    {
                        // The package's day count is formatted into the language template for type
                        // 4 activities.
                        mType2Title.text = string.Format(XmlModel.GetLanguage("shop_pay_youjianfasong15tian"), mPackageListValue.day);
                       
                    }

                }
                if (mPackageListValue != null)
                {
                    mListCollection = new ListCollection();

                    CommonRewardValue heroItem = new CommonRewardValue();
                  
                    //武将id
                    if (mPackageListValue.hero_id > 0)
                    {
                        // Hero rewards are shown as an item of bid 7, using the id after the first
                        // '_' of the hero's item_id.
                        heroItem.bid = 7;
                        // The hero is looked up by hero_id in the XmlHeropag table.
                        XmlHeropag hero = XmlModel.Get("XmlHeropag", mPackageListValue.hero_id) as XmlHeropag;
                        // For example, an item_id of "7_1005" gives an icon id of 1005.
                        heroItem.id = int.Parse(hero.item_id.Split('_')[1]);
                        heroItem.num = 1;
                        mListCollection.Add(heroItem);
                    }
                    //道具id
                    if (mPackageListValue.awardList != null && mPackageListValue.awardList.Length > 0)
                    {
                        foreach (CommonRewardValue item in mPackageListValue.awardList)
                        {
                            // The award values are copied, so scaling them by day below does not
                            // change the package's own awardList.
                            CommonRewardValue value2 = new CommonRewardValue();
                            value2.bid = item.bid;
                            value2.ctype = item.ctype;
                            value2.id = item.id;
                            value2.num = item.num;
                            mListCollection.Add(value2);  
                        }  
                    }
                }
                //特权月卡
                if (mPackageListValue != null)
                {
                    XmlActiveConfig xmlActiveConfig = XmlModel.Get<XmlActiveConfig>(mPackageListValue.active_id);
                    // Type 4 rewards are multiplied by the day count, for example 2 items over 15
                    // days show 30. This runs before guild gifts are added, so those are not
                    // multiplied.
                    if (xmlActiveConfig.active_type == 4)
                    {
                        // The hero item is already in the list at this point, so it is scaled too.
                        // One hero over 15 days shows 15.
                        foreach (CommonRewardValue item in mListCollection)
                        {
                            item.num = item.num * mPackageListValue.day;
                            mListCollection.UpdateItem(item);
                        }

                       
                    }
                   
                    
                }
                //导入家族物品
                if (value.guild_gift != string.Empty)
                {
                    // Unlike the normal layout, gifts are added as list entries and not as grid
                    // icons, with num fixed at 1 each.
                    string[] temp = value.guild_gift.Split('|');

                    for (int i = 0; i < temp.Length; i++)
                    {

                        CommonRewardValue value2 = new CommonRewardValue();
                        value2.bid = int.Parse(temp[i].Split('_')[0]);
                        value2.id = int.Parse(temp[i].Split('_')[1]);
                        value2.num = 1;
                        mListCollection.Add(value2);
                    }
                }


                // The tiled list renders every entry collected above: hero, awards, then guild
                // gifts.
                mListLayoutTiled.DataProvider = mListCollection;
            }
        }
    }

    /// <summary>
    /// 点击奖励列表的道具图标，弹出道具提示窗
    /// </summary>
    /// <param name="type"></param>
    /// <param name="obj"></param>
    private void OnClickListItem(string type, object obj)
    {
        // Unlike OnClickItem, every event type from the tiled list opens the item tip.
        AudioManager.PlayButtonSound();
        ItemDescPopup.Show(obj, null, 1);
    }


    #region Method

    #region Initialize
    void InitEvent()
    {
        // EventDelegate.Add appends to the button's onClick list. Both handlers run on the UI
        // click.
        EventDelegate.Add(mBtnRecharge.onClick, OnClickRecharge);
        EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);
    }

    private void OnClickCancel()
    {
        OnClose();
    }
    #endregion



    #region OnClick
    void OnClickRecharge()
    {
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        XmlRecharge item = mData as XmlRecharge;
        // The same cid 10 boundary that picks the Type2 layout in CommitData marks a bundle here.
        if (item.cid >= 10)
        {
            // No purchase request is sent once the limit is used up. A missing package here
            // throws.
            if (mPackageListValue.limt_buy - mPackageListValue.buyNum <= 0)
            {
                LabelAlert.Show(XmlModel.GetLanguage("activity_chaoguogoumaicishu"), null, 1.5f, 888);
                return;
            }
            // The extra field is "pid,,active_id" for bundles and "pid,," for normal packs. The
            // popup closes without waiting for the payment result.
            PlatformManager.GetInstance().Pay(item.price, loginModel.Parameter.server_id, GlobalModel.GetUser().id, item.pid + ",," + mPackageListValue.active_id);
        }
        else
        {
            // For example, pid 6 sends "6,," as the extra field.
            PlatformManager.GetInstance().Pay(item.price, loginModel.Parameter.server_id, GlobalModel.GetUser().id, item.pid + ",,");
        }
        OnClose();
    }

    /// <summary>
    /// The cancel button and a purchase both close through here, so the close sound plays either
    /// way.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.PlayCloseSound();
    }

    #endregion

    #endregion
    /// <summary>
    /// The "new" modifier hides the base Popup.Show. Callers pass the double flag and a package
    /// only for bundle rows.
    /// </summary>
    static public new void Show(object data, bool isDouble = false, PackageListValue packageListValue = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("RechargeDetailPopup", "Pay");
        // With no prefab loaded, the popup is not shown at all.
        if (null == prefab)
        {
            return;
        }


        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go, true, false, null);
        // The prefab root must carry a RechargeDetailPopup component for GetComponent to return
        // it.
        go.GetComponent<RechargeDetailPopup>().SetData(data, isDouble, packageListValue);

    }
    /// <summary>
    /// Only stores the values and does not call CommitData. Data set after Start has run therefore
    /// does not redraw the popup.
    /// </summary>
    public void SetData(object data, bool isDouble, PackageListValue packageListValue = null)
    {
        mData = data;
        mIsDouble = isDouble;

        mPackageListValue = packageListValue;

    }
}
