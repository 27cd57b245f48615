/*
 * Renders one palace entry in the palace list. Start caches widgets, subscribes to the GlobalModel
 * "HasHongDian" notification that adds a flag to the enter button, and sets the reward list
 * renderer; OnDestroy removes that subscription. CommitData shows the "hava" panel with status
 * text and rewards when lay_id is above 0, and otherwise the "null" panel with opening tips.
 * Clicking enter raises "ClickEnterButton", or asks for a purchase first; once confirmed,
 * OnConfirm raises "BuyEnterPlace" or offers the pay screen.
 */
using UnityEngine;

/// <summary>
/// 地宫每一项
/// </summary>
public class UIUnderPalaceItemRenderer : UIItemRenderer
{
    private UnderPalaceModel mModel;
    private GlobalModel mGloablModel;
    private UILabel mLblNum;
    private UILabel mLblAward;
    private UILabel mLblShow;
    private UIButton mBtnEnter;
    private UISprite mSpBg;
    private PalaceMapValue data;
    private UIListContent mItemContent;
	private GameObject mHava;
	private GameObject mNull;
	private UILabel mLblName;

	protected override void Start ()
    {
        mGloablModel = ModelManager.GetModel<GlobalModel>();
        // The matching RemoveObserver is in OnDestroy. The callback reads data, which is only set
        // in CommitData.
        mGloablModel.AddObserver("HasHongDian", SetHongDian);
        mModel = ModelManager.GetModel<UnderPalaceModel>();

		mHava = UnityHelper.GetObject(transform, "hava");
		mNull = UnityHelper.GetObject(transform, "null");

        mSpBg = UnityHelper.GetSprite(transform,"bg");
		mLblName = UnityHelper.GetLabel(transform,"hava/name");
        mLblShow = UnityHelper.GetLabel(mNull,"show");

        mLblNum = UnityHelper.GetLabel(mHava,"num");
        mLblAward = UnityHelper.GetLabel(mHava,"award");
        mLblAward.text = XmlModel.GetLanguage("task_reward");
        mBtnEnter = UnityHelper.GetButton(mHava,"enter");
        EventDelegate.Add(mBtnEnter.onClick, ClickEnter);
        UnityHelper.GetLabel(mBtnEnter, "Label").text = XmlModel.GetLanguage("under_enter");
        
        mItemContent = UnityHelper.Get<UIListContent>(mHava, "ScrollView/ListContent");
        mItemContent.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");

        base.Start();
    }
    
    private void SetHongDian(object datas)
    {
        // The flag is added only for auto or finished entries (is_auto 1 or is_broken 2); an
        // existing flag is not removed otherwise.
        if (data.is_auto == 1 || data.is_broken == 2)
        {
            CityController.AddFlag(mBtnEnter.transform, 40, 20, "flag");
        }
    }

    protected override void CommitData ()
    {
        if (mData != null)
        {
            data = mData as PalaceMapValue;
            // This applies a pending global flag at commit time, without waiting for a
            // notification.
            if (mGloablModel.isUnderHong)
            {
                SetHongDian(null);
            }
            XmlMausolenumDungeon xml = XmlModel.Get<XmlMausolenumDungeon>(data.mausoleum_id);
            mLblName.text = xml.name;
            // The background name is built from the id offset: mausoleum_id 16020003 gives "a3"
            // when lay_id is above 0 and "b3" otherwise.
            mSpBg.spriteName = data.lay_id > 0 ? "a"+ (data.mausoleum_id - 16020000) : "b" + (data.mausoleum_id - 16020000);
            if(data.lay_id > 0)
            {
                mHava.gameObject.SetActive(true);
                mNull.gameObject.SetActive(false);
                setLabelData(data);
                string[] str = new string[2];
                // Each '|'-separated piece becomes one reward cell, so "x|y" fills two cells.
                str = xml.rewards.Split('|');
                setReward(str);
            }
            else
            {
                mHava.gameObject.SetActive(false);
                mNull.gameObject.SetActive(true);
                // Only the tips are shown when the user level is strictly above xml.lv and pass is
                // 0. At exactly xml.lv, or when pass is nonzero, the required-level text is
                // prefixed.
                if (mGloablModel.User.level > xml.lv && data.pass == 0)
                {
                    mLblShow.text = xml.open_tips;
                }
                else
                {
                    mLblShow.text = XmlModel.GetLanguage("under_lv") + xml.lv +"\n"+ xml.open_tips;
                }
            }
        }
    }

    /// <summary>
    /// 设置label显示数据
    /// </summary>
    private void setLabelData(PalaceMapValue data)
    {
        // Status 0 shows free entries first, or else the price of the next purchase. Statuses 1
        // and 2 show fixed texts, and any other value leaves the previous label text.
        switch(data.is_broken)
        {
            case 0:
                if (data.free_time > 0)
                {
                    mLblNum.text = XmlModel.GetLanguage("under_free") + data.free_time;
                }
                else if (data.buy_proc >= 0)
                {
                    // The next purchase row is buy_proc + 1, so buy_proc 0 reads buy row 1. Once
                    // buy_proc reaches 3, the over-limit text overwrites the price.
                    XmlMausolenumBuy xmlBuy = XmlModel.Get<XmlMausolenumBuy>(data.buy_proc + 1);
                    mLblNum.text = string.Format(XmlModel.GetLanguage("under_cost"), xmlBuy.buy_price);
                    if (data.buy_proc >= 3)
                    {
                        mLblNum.text = XmlModel.GetLanguage("under_overTime");
                    }
                }
                break;
            case 1:
                mLblNum.text = XmlModel.GetLanguage("under_jinxing");
                break;
            case 2:
                mLblNum.text = XmlModel.GetLanguage("under_finish");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 设置奖励几项
    /// </summary>
    /// <param name="str">String.</param>
    private void setReward(string[] str)
    {
        // Each reward string is one data item for the ItemItemRender cells.
        ListCollection rewardList = new ListCollection();
        for (int i = 0; i < str.Length; i++)
        {
            rewardList.Add(str[i]);
        }
        mItemContent.DataProvider = rewardList;
    }
    /// <summary>
    /// 进入副本
    /// </summary>
    private void ClickEnter()
    {
        AudioManager.PlayButtonSound();
        // A map already under auto-challenge blocks entry with a short label message.
        if (mModel.isHasAutoMap(data.mausoleum_id))
        {
            LabelAlert.Show(XmlModel.GetLanguage("under_hasAuto"), null,1.5f,888);
        }
        else
        {
            // The first enter clears both this button's flag and the global isUnderHong flag, so
            // later commits do not add the flag back.
            if (CityController.HasFlag(mBtnEnter.transform))
            {
                CityController.RemoveFlag(mBtnEnter.transform);
                mGloablModel.isUnderHong = false;
            }

            // Status 1, and any status other than 0, enter directly. Status 0 needs a free entry
            // or a purchase.
            if (data.is_broken == 1)
            {
                if (eventHandler != null)
                {
                    eventHandler("ClickEnterButton", mData);
                }
            }
            else if (data.is_broken ==0)
            {
                if (data.free_time > 0)
                {
                    if (eventHandler != null)
                    {
                        eventHandler("ClickEnterButton", mData);
                    }
                }
                else if (data.buy_proc >= 0)
                {
                    // This matches setLabelData: below 3 purchases a confirm dialog is offered,
                    // and from 3 on entry is refused.
                    if (data.buy_proc < 3)
                    {
                        XmlMausolenumBuy xml = XmlModel.Get<XmlMausolenumBuy>(data.buy_proc + 1);
                        Alert.Show(string.Format(XmlModel.GetLanguage("under_tip"), xml.buy_price), string.Empty, 3, null, OnConfirm);
                    }
                    else
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("under_over"), null,1.5f,888);
                    }
                }
            }
            else
            {
                if (eventHandler != null)
                {
                    eventHandler("ClickEnterButton", mData);
                }
            }
        }
    }

    /// <summary>
    /// 是否确认购买
    /// </summary>
    /// <param name="type">Type.</param>
    private void OnConfirm(int type)
    {
        // A type of 1 is the confirm answer. Entry goes ahead if gold covers the price or the user
        // holds at least one item 12030204; the controller then marks the map as in progress.
        if (type == 1)
        {
            XmlMausolenumBuy xml = XmlModel.Get<XmlMausolenumBuy>(data.buy_proc + 1);
            if (mGloablModel.User.gold >= xml.buy_price || mGloablModel.GetItemCount(12030204) > 0)
            {
                if (eventHandler != null)
                {
                    eventHandler("BuyEnterPlace", mData);
                }
            }
            else
            {
                // Choosing 1 in this prompt opens the Pay module.
                Alert alert =  Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate (int detail)
                {
                    if (detail == 1)
                    {
                        ModuleManager.Show("Pay", false);
                    }
                });
                alert.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }
    }
	protected void OnDestroy()
	{
        // The guard covers an object destroyed before Start has run.
        if(mGloablModel != null)
            mGloablModel.RemoveObserver("HasHongDian", SetHongDian);
    }


}
