/*
 * Shows the outcome of a bulk summon. Show loads the prefab, stores the reply in mData, adds the
 * popup through PopupManager and then calls InvalidNow. Start looks up the labels and the two item
 * lists and wires both buttons to Close. CommitData sets the fixed texts and then calls
 * SetPopupData, which copies the reply into the lists. Clicking a list item opens a SkillShowPopup
 * for that item.
 */
using UnityEngine;

/// <summary>
/// Result popup for a bulk summon. It lists kept awards, sold awards and the total sale price.
/// </summary>
public class FanXianSummonsPopup : UIAutoCommitBehaviour
{
    private UILabel mLblTitle;
    private UILabel mLblResult;
    private UILabel mLblAward;
    private UILabel mLblSell;
    private UILabel mLblSellShow;

    private UIListContent mResultScroll;
    private UIListContent mSellScroll;

    private UIButton mBtnClose;
    private UIButton mBtnConfim;

    private GenuineEnergyCallMushValue mData;

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform,"Title/Label");
        mLblResult = UnityHelper.GetLabel(transform,"resultShow");
        mLblAward = UnityHelper.GetLabel(transform,"skill");
        mLblSell = UnityHelper.GetLabel(transform,"sell");
        mLblSellShow = UnityHelper.GetLabel(transform,"sellNum");

        mResultScroll = UnityHelper.Get<UIListContent>(transform, "ResultScrollView/ListContent");
        mResultScroll.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mResultScroll.eventHandler = OnClickItem;

        mSellScroll = UnityHelper.Get<UIListContent>(transform, "SellScrollView/ListContent");
        mSellScroll.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mSellScroll.eventHandler = OnClickItem;

        // Both buttons close the popup the same way; neither sends anything.
        mBtnConfim = UnityHelper.GetButton(transform, "close");
        EventDelegate.Add(mBtnConfim.onClick, Close);

        // The node named "Back" is stored in mBtnClose and gets the confirm label, while the node
        // named "close" is stored in mBtnConfim.
        mBtnClose = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(mBtnClose.onClick,Close);
        UnityHelper.GetLabel(mBtnClose.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
        base.Start();

    }
    protected override void CommitData()
    {
        mLblTitle.text =XmlModel.GetLanguage("fangxian_summontitle");
        mLblAward.text =XmlModel.GetLanguage("fangxian_skill");
        mLblSell.text =XmlModel.GetLanguage("fangxian_sell");
        SetPopupData();
    }
	
	private void SetPopupData()
	{
	    // The localized text is a format string, and mData.num fills its {0} slot.
	    mLblResult.text = string.Format(XmlModel.GetLanguage("fangxian_result"),mData.num);
        ListCollection result = new ListCollection();
        ListCollection sell = new ListCollection();
        // A null array leaves that list's DataProvider unassigned, while an empty array assigns an
        // empty collection.
        if (mData.award_give != null)
        {
            for (int i = 0; i < mData.award_give.Length; ++i)
            {
                result.Add(mData.award_give[i]);
            }
            mResultScroll.DataProvider = result;
        }

        if (mData.award_drop != null)
        {
            for (int i = 0; i < mData.award_drop.Length; ++i)
            {
                sell.Add(mData.award_drop[i]);
            }
            mSellScroll.DataProvider = sell;
        }

        // The total is taken directly from sale_price in the reply, not added up from award_drop.
        mLblSellShow.text = mData.sale_price.ToString();
	}

    private void OnClickItem(string type, object data)
    {
        // The as cast gives null for any entry that is not a CommonRewardValue.
        CommonRewardValue value = data as CommonRewardValue;
        SkillShowPopup.Show(value, transform);

    }

    /// <summary>
    /// mData is set before InvalidNow so that CommitData has data when it runs.
    /// </summary>
    public static void Show(GenuineEnergyCallMushValue value)
    {
        GameObject resource = AssetManager.LoadAtModule("FanXianSummonsPopup", "FanXian");
        GameObject gameObject = Instantiate(resource) as GameObject;
        FanXianSummonsPopup seeding = gameObject.GetComponent<FanXianSummonsPopup>();
        seeding.mData = value;
        PopupManager.AddPopup(gameObject, true, true);
        seeding.InvalidNow();
    }

    private void Close()
    {
        // The popup is removed through PopupManager, the same manager that added it in Show.
        PopupManager.RemovePopup(this.gameObject);
    }
}
