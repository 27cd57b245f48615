/*
 * Popup that shows summon outcome settings: a list of kept rewards, a list of sold rewards with
 * their summed price, and a row of toggles for which sell types are chosen. Show sets mData before
 * the popup is added. CommitData fills the labels and lists from that data. On close, the toggles
 * are turned back into a comma-separated string and sent to the model only if it differs from the
 * one received.
 */
using UnityEngine;
using System;

public class FanXianSettingPopup : Popup
{
    private FanXianModel mModel = null;
    private UILabel mLblTitle;
    private UILabel mLblResult;
    private UILabel mLblAward;
    private UILabel mLblSell;
    private UILabel mLblPrice;
    private UILabel mLblSettingShow;

    private UIListContent mResultScroll;
    private UIListContent mSellScroll;

    private UIButton mBtnClose;

    private GenuineEnergyObtainedValue mData;

    private UIGrid mToggleGrid;
    private UIToggle[] toggles;
    /// <summary>
    /// A click on the popup's own background object closes it through the same path as the close
    /// button, so the selection is saved either way.
    /// </summary>
    protected override void Start()
    {
        mModel = ModelManager.GetModel<FanXianModel>();

        mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mLblResult = UnityHelper.GetLabel(transform, "resultShow");
        mLblAward = UnityHelper.GetLabel(transform, "skill");
        mLblSell = UnityHelper.GetLabel(transform, "sell");
        mLblPrice = UnityHelper.GetLabel(transform, "sellNum");
        mLblSettingShow = UnityHelper.GetLabel(transform, "settingShow");


        mResultScroll = UnityHelper.Get<UIListContent>(transform, "ResultScrollView/ListContent");
        mResultScroll.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mResultScroll.eventHandler = OnClickItem;

        mSellScroll = UnityHelper.Get<UIListContent>(transform, "SellScrollView/ListContent");
        mSellScroll.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mSellScroll.eventHandler = OnClickItem;

        mBtnClose = UnityHelper.GetButton(transform, "close");
        EventDelegate.Add(mBtnClose.onClick, close);

        mToggleGrid = UnityHelper.Get<UIGrid>(transform, "Toggles");
        // Passing true includes inactive toggles, which keeps the index-to-number mapping fixed
        // whether or not a toggle is shown.
        toggles = mToggleGrid.GetComponentsInChildren<UIToggle>(true);

        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject go)
        {
            close();
        };
        base.Start();
    }

    protected override void CommitData()
    {
        mLblTitle.text = XmlModel.GetLanguage("fangxian_titleSetting");
        mLblAward.text = XmlModel.GetLanguage("fangxian_skill");
        mLblSell.text = XmlModel.GetLanguage("fangxian_sell");
        mLblResult.text = XmlModel.GetLanguage("fangxian_settingLabel");
        mLblSettingShow.text = XmlModel.GetLanguage("fangxian_settingShow");
        SetPopupData();
    }


    /// <summary>
    /// Either list is left untouched when its array is null. The sell price is the sum of every
    /// sold reward's price, so prices 10 and 25 show 35.
    /// </summary>
    private void SetPopupData()
    {
        int price = 0;
        ListCollection result = new ListCollection();
        ListCollection sell = new ListCollection();
        if (mData.obtainRewards != null)
        {
            for (int i = 0; i < mData.obtainRewards.Length; ++i)
            {
                result.Add(mData.obtainRewards[i]);
            }
            mResultScroll.DataProvider = result;
        }

        if (mData.sellRewards != null)
        {
            for (int i = 0; i < mData.sellRewards.Length; ++i)
            {
                sell.Add(mData.sellRewards[i]);

                price += int.Parse(mData.sellRewards[i].price.ToString());
            }
            mSellScroll.DataProvider = sell;
        }

        if (mData.sell_type != string.Empty)
        {
            string[] type = mData.sell_type.Split(new char[] { ',' });
            for (int i = 0; i < type.Length; i++)
            {
                // Toggle numbers count from the end of the array. With 5 toggles, number 1 selects
                // toggles[4] and number 5 selects toggles[0].
                toggles[toggles.Length - int.Parse(type[i])].value = true;
            }
        }

        mLblPrice.text = price.ToString();
    }

    private void OnClickItem(string type, object data)
    {
        AwardListObtainedValue value = data as AwardListObtainedValue;
        SkillShowPopup.Show(value, transform);
    }

    /// <summary>
    /// mData must be assigned before InvalidNow, because CommitData reads it without a null check.
    /// </summary>
    public static void Show(GenuineEnergyObtainedValue value)
    {
        GameObject resource = AssetManager.LoadAtModule("FanXianSettingPopup", "FanXian");
        GameObject gameObject = Instantiate(resource) as GameObject;
        FanXianSettingPopup seeding = gameObject.GetComponent<FanXianSettingPopup>();
        seeding.mData = value;
        PopupManager.AddPopup(gameObject, true, true);
        seeding.InvalidNow();
    }

    /// <summary>
    /// Builds the string in array order using the reversed numbering. With 5 toggles and indexes 2
    /// and 4 on, it becomes "3,1". With none on, it stays empty.
    /// </summary>
    private void close()
    {
        string num = string.Empty;
        for (int i = 0; i < toggles.Length; ++i)
        {
            if (toggles[i].value)
            {
                if (num == string.Empty)
                {
                    num += (toggles.Length - i);
                }
                else
                {
                    num += ("," + (toggles.Length - i));
                }
               
            }
        }

        // This is a plain string comparison, so the request goes out only when the text differs
        // from the stored sell_type.
        if (num != mData.sell_type)
        {
            mModel.RequestSelectSellQuality(num);

        }

        OnClose();
    }
}
