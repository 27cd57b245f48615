/*
 * A gem recharge shop that lists XmlRecharge records in pairs as a scrolling list and shows the
 * user's gold. The list is rebuilt on "gem_shop_update" and on any resource push with a positive
 * "mcard" value. Up and down arrows show whether there is more to scroll. UIShopGemItemRender
 * draws one offer: gem art, a month-card background, a first-charge double badge or an activity
 * countdown. A click is passed to OnClickItem, which starts the platform payment.
 */
using System;
using UnityEngine;
using System.Collections;

public class ShopGemController : Controller
{
    private ShopModel mModel;
    private GlobalModel mGlobalModel;
    private UIListContent mListContent;
    private ListCollection mEquipmentCollection;
    private UILabel LblGoldNum;
    /// <summary>
    /// Number of list cells, which is the recharge count halved and rounded up; the arrow checks
    /// use it.
    /// </summary>
    private int itemNum;
    private UISprite mListUp;
    private UISprite mListDown;
    /// <summary>
    /// Scroll x offset at the start of the list; RefreshListPanelCuesArrow compares the panel
    /// position against it.
    /// </summary>
    private float mTopNum = 14;

    protected override void Start()
	{
        mModel = ModelManager.GetModel<ShopModel>();
        // RechargeId must exist before any item renders, because the renderer's CommitData calls
        // ContainsKey on it.
        if (mModel.RechargeId == null)
        {
            mModel.initRechargeId();
        }
        mModel.AddObserver("gem_shop_update", UpdateData);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateResource", UpdateUIList);
        mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ShopGemItemRender", "Pay");
        mListContent.eventHandler = OnClickItem;
        mListContent.DataProvider = null;
        mListContent.onValidate = OnListValidata;
        mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
        LblGoldNum = UnityHelper.GetLabel(transform, "Diamond/Label");
        LblGoldNum.text = GlobalModel.GetUser().gold.ToString();
        PanelCuesArrow();
        UpdateData();
    }
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("gem_shop_update", UpdateData);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateResource", UpdateUIList);
        }
        base.OnDestroy();
    }

    void OnListValidata()
    {
        // Runs only while mIsOpenBuyMcard is set, and then clears it. It springs the panel with x
        // = -(num-4)*200-70, so 5 cells gives -270, and fewer than 4 cells don't move it.
        if (mModel.mIsOpenBuyMcard)
        {
            ArrayList rechargeList = XmlModel.GetAll("XmlRecharge");
            int num = rechargeList.Count / 2;
            if (rechargeList.Count % 2 == 1)
            {
                num = num + 1;
            }
            if (num > 3)
            {
                SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-(num - 4) * 200 - 70, 60, 0), 10);
            }

            mModel.mIsOpenBuyMcard = false;
            // The up arrow shows when the total cell width is larger than the panel's view width.
            mListUp.gameObject.SetActive(itemNum * mListContent.itemSize > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x ? true : false);
            mListDown.gameObject.SetActive(false);
        }
    }

    void UpdateUIList(object data = null)
    {
        LblGoldNum.text = GlobalModel.GetUser().gold.ToString();
        // Gold is refreshed on every push, but the list is rebuilt only for the first "mcard"
        // entry with a positive value. That rebuild skips the animation and the arrow reset that
        // UpdateData does.
        PushResourceValue[] values = data as PushResourceValue[];
        if (values == null)
        {
            return;
        }
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i].type.Equals("mcard") && values[i].value > 0)
            {
                ArrayList rechargeList = XmlModel.GetAll("XmlRecharge");
                mEquipmentCollection = new ListCollection();
                int num = rechargeList.Count / 2;
                if (rechargeList.Count % 2 == 1)
                {
                    num = num + 1;
                }
                itemNum = num;
                for (int j = 0; j < num; j++)
                {
                    var key = (rechargeList[j] as XmlRecharge).cid.ToString();
                    if ((j + num) != rechargeList.Count)
                    {
                        key = key + "_" + (rechargeList[j + num] as XmlRecharge).cid;
                    }
                    mEquipmentCollection.Add(key);
                }
                mListContent.DataProvider = mEquipmentCollection;
                break;
            }
        }
    }

    void UpdateData(object data = null)
    {
        ArrayList rechargeList = XmlModel.GetAll("XmlRecharge");
        mEquipmentCollection = new ListCollection();
        // Pairs record i with record i+num. With 7 records, num is 4 and the keys are "c0_c4",
        // "c1_c5", "c2_c6" and "c3", since index 3+4 equals the count.
        int num = rechargeList.Count / 2;
        if (rechargeList.Count % 2 == 1)
        {
            num = num + 1;
        }
        itemNum = num;
        for (int i = 0; i < num; i++)
        {
            var key = (rechargeList[i] as XmlRecharge).cid.ToString();
            if ((i + num) != rechargeList.Count)
            {
                key = key + "_" + (rechargeList[i + num] as XmlRecharge).cid;
            }
            mEquipmentCollection.Add(key);
        }
        mListContent.DataProvider = mEquipmentCollection;
        // While a month-card purchase flow is pending, the animated refresh is skipped and
        // OnListValidata does the scrolling.
        if (!mModel.mIsOpenBuyMcard)
        {
            mListContent.InvalidAnimateNow(1);
        }
        ListArrow();
    }

    private void BuySuccess(object data)
    {
        LblGoldNum.text = GlobalModel.GetUser().gold.ToString();
    }

    private void OnClickItem(string type, object data)
    {
        XmlRecharge equip = data as XmlRecharge;
        LoginModel model = ModelManager.GetModel<LoginModel>();
        // The price, server id and user id are passed with the pid followed by ",,".
        PlatformManager.GetInstance().Pay(equip.price, model.Parameter.server_id, GlobalModel.GetUser().id, equip.pid + ",,");
    }
    private void PanelCuesArrow()//调用一次，，引用里的箭头
    {
        mListUp = UnityHelper.GetSprite(transform, "Up");
        mListDown = UnityHelper.GetSprite(transform, "Down");
    }
    private void ListArrow()//进来时一次，，商品数量大于panel原始大小时，将箭头设为开
    {
        // On entry the list is at its start, so the up arrow is hidden and the down arrow depends
        // only on the total cell width.
        mListDown.gameObject.SetActive(itemNum * mListContent.itemSize > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x ? true : false);
        mListUp.gameObject.SetActive(false);
    }
    private void RefreshListPanelCuesArrow()//拖动后会调用
    {
        // The up arrow shows when the panel has moved left of mTopNum. The down arrow shows while
        // x is above mTopNum - total width + view width: 6 cells of 200 in an 800 view gives 14 -
        // 1200 + 800 = -386.
        mListUp.gameObject.SetActive(mListContent.transform.parent.localPosition.x < mTopNum ? true : false);
        mListDown.gameObject.SetActive(mListContent.transform.parent.localPosition.x > (mTopNum - ((itemNum * mListContent.itemSize)) + mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x) ? true : false);
    }
}

public class UIShopGemItemRender : UIItemRenderer
{
    GameObject item;
    UILabel mLblBuyNum;
    UILabel mLblItemInfo;
    UIButton mBtn;
    UILabel mLBlBtn;
    UISprite Bg;
    UISprite mSpr;
    UISprite mSprDouble;
    UILabel mLblDoubleInfo;
    UITexture mHeroIcon;
    UILabel mTimer;
    /// <summary>
    /// Seconds left in the activity, worked out from activityValue.etime minus the current ticks.
    /// </summary>
    private int mColdTime;

    protected override void Start()
    {
        item = UnityHelper.GetObject(transform, "item1");
        mBtn = UnityHelper.GetButton(item, "Btn");
        mLblBuyNum = UnityHelper.GetLabel(mBtn, "LblBuyNum");
        mLblItemInfo = UnityHelper.GetLabel(mBtn, "LblItemInfo");
        mLBlBtn = UnityHelper.GetLabel(mBtn, "Lbl");
        mSpr = UnityHelper.GetSprite(mBtn, "Spr");
        Bg = UnityHelper.GetSprite(mBtn, "GameObject");
        mSprDouble = UnityHelper.GetSprite(mBtn, "Sprite");
        mLblDoubleInfo = UnityHelper.GetLabel(mSprDouble, "Label");
        mLblDoubleInfo.text = XmlModel.GetLanguage("shop_double_gem");
        mHeroIcon = UnityHelper.Get<UITexture>(mBtn, "HeroIcon");
        mTimer = UnityHelper.GetLabel(mBtn, "Timer");

        EventDelegate.Add(mBtn.onClick, OnBtn1);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            RechargeItemValue mValue = mData as RechargeItemValue;
            // Any mData that is not a RechargeItemValue leaves the cell unchanged.
            if (mValue == null) { return; }
            mLblItemInfo.text = mValue.xml.dec;
            mLblBuyNum.text = mValue.xml.category.ToString();
            mLBlBtn.text = XmlModel.GetLanguage("shop_gem_item_laber") + mValue.xml.price.ToString();

            // The gem sprite comes from the second part of pic_num, so "x_3" gives "Gem3"; pic_num
            // needs at least one '_'.
            string[] child = mValue.xml.pic_num.Split('_');
            mSpr.spriteName = "Gem" + child[1];
            // The background shows only for a monthly offer when the user's mcard is positive and
            // this offer's cid is no higher than it.
            if ((int.Parse(mValue.xml.if_monthly) > 0) && GlobalModel.GetUser().mcard > 0)
            {
                if (mValue.xml.cid <= GlobalModel.GetUser().mcard)
                {
                    Bg.gameObject.SetActive(true);
                }
                else
                {
                    Bg.gameObject.SetActive(false);
                }
            }
            else
            {
                Bg.gameObject.SetActive(false);
            }

            // 活动第一次充值翻倍 月卡无活动
            if (int.Parse(mValue.xml.if_monthly) > 0)
            {
                mSprDouble.gameObject.SetActive(false);
            }
            else
            {
                // The double badge shows when this pid is not yet in RechargeId and coefficient is
                // above 1.
                if(!ModelManager.GetModel<ShopModel>().RechargeId.ContainsKey(mValue.xml.pid) && mValue.xml.coefficient > 1)
                {
                    mSprDouble.gameObject.SetActive(true);
                }
                else
                {
                    mSprDouble.gameObject.SetActive(false);
                }
            }

            // This default button sprite is replaced below when an activity is attached.
            mBtn.normalSprite = "panel3";

            if (mValue.activityValue != null) {
                mSpr.gameObject.SetActive(false);
                mTimer.gameObject.SetActive(true);
                // An activity hides the gem art and shows the countdown. A positive hero_id loads
                // that hero's body texture with "hero_panel", and any other value uses
                // "gift_panel".
                mColdTime = mValue.activityValue.etime - (int)TimeHelper.ticks;
                time();
                UpdateManager.GetInstance().AddTimerHandler(UpdataFreeTime, 1, -1);

                if (mValue.activityValue.hero_id > 0) {
                    mHeroIcon.gameObject.SetActive(true);
                    XmlHero heroXml = XmlModel.Get("XmlHero", mValue.activityValue.hero_id) as XmlHero;
                    mHeroIcon.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(heroXml.body_photo_id));

                    mBtn.normalSprite = "hero_panel";
                } else {
                    mHeroIcon.gameObject.SetActive(false);
                    mBtn.normalSprite = "gift_panel";
                }
            } else {
                // Without an activity, the countdown is stopped and the gem art comes back.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
                mTimer.gameObject.SetActive(false);
                mSpr.gameObject.SetActive(true);
                mHeroIcon.gameObject.SetActive(false);
            }
        }
    }

    private void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
    }

    private void time() {
        int hours = mColdTime / 3600;
        // Above 99 whole hours, e.g. 400000 seconds giving 111, a fixed language string replaces
        // the clock.
        if (hours > 99) {
            mTimer.text = XmlModel.GetLanguage("shop_pay_jinxingzhong");
        } else {
            mTimer.text = TimeHelper.GetStringAllHour(mColdTime);
        }
    }
    private void UpdataFreeTime() {
        // The countdown timer stops at zero without redrawing, so the label keeps its last value.
        mColdTime--;
        if (mColdTime <= 0) {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
        } else {
            time();
        }
    }

    private void OnBtn1()
    {
        AudioManager.PlayButtonSound();
        if (this.eventHandler != null)
        {
            RechargeItemValue mValue = mData as RechargeItemValue;
            // Once a visible countdown has reached zero, the click shows an alert instead of
            // passing the selection on.
            if (mTimer.gameObject.activeSelf && mColdTime <= 0) {
                LabelAlert.Show(XmlModel.GetLanguage("shop_pay_huodongyijiesui"), null, 1.5f, 888);
            } else {
                this.eventHandler("Select", this.mData);
            }
        }
    }
}

/// <summary>
/// A protobuf message; member numbers 1 and 2 fix the wire tags for xml and activityValue.
/// </summary>
[ProtoBuf.ProtoContract]
public class RechargeItemValue
{
    [ProtoBuf.ProtoMember(1)]
    public XmlRecharge xml;
    [ProtoBuf.ProtoMember(2)]
    public PackageListValue activityValue;
}
