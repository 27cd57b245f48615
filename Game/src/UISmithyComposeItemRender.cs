/// <summary>
/// Renders one compose row. It shows an equipment item and its next_item as two cells, counts owned
/// copies (unequipped list plus one equipped) against the required quantity, colors the count green
/// or red and sets isCompose. A click sends the row's value, then its transform, to the list's
/// handler.
/// </summary>
public class UISmithyComposeItemRender : UIItemRenderer
{
    private UIItemItemRenderer[] mItemRender;
    private UILabel mLblComposeCount;
    private UISprite mSprLight;
    private UISprite mSprArrow;
    private UILabel mLblName1;
    private UILabel mLblName2;
    /// <summary>
    /// CommitData replaces this with the list's own value object and writes count and isCompose
    /// into it, so the handler receives that updated object.
    /// </summary>
    public SmithyComposeItemValue mItemValue;

    protected override void Start()
    {
        mItemRender = new UIItemItemRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            mItemRender[i] = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender" + (i + 1));
        }
        mLblComposeCount = UnityHelper.GetLabel(transform, "LblComposeCount");
        mSprLight = UnityHelper.GetSprite(transform, "light");
        mSprArrow = UnityHelper.GetSprite(transform, "bg 1");
        mLblName1 = UnityHelper.GetLabel(transform, "LblName1");
        mLblName2 = UnityHelper.GetLabel(transform, "LblName2");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        mItemValue = new SmithyComposeItemValue();
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mItemValue = mData as SmithyComposeItemValue;
            mSprLight.gameObject.SetActive(mItemValue.isLight);
            // Item data string of bid, id and count for the source; the second cell uses
            // next_item.
            mItemRender[0].Data = "7," + mItemValue.id + ",1";
            XmlEquip equpData = XmlModel.Get<XmlEquip>(mItemValue.id);
            mItemRender[1].Data = "7," + equpData.next_item + ",1";
            mLblName1.text = equpData.item_name;
            // Reset before recounting, so repeated CommitData calls do not accumulate. Two
            // unequipped plus one equipped is 3; against a quantity of 3 it shows green "3/3" and
            // isCompose is true.
            mItemValue.count = 0;
            if (mItemValue.mListNotEquip != null)
            {
                mItemValue.count = mItemValue.mListNotEquip.Count;
            }
            if (mItemValue.itemEquip != null)
            {
                mItemValue.count++;
            }
            mItemValue.isCompose = mItemValue.count < equpData.quantity ? false : true;
            string redOrGreen = string.Empty;
            if (mItemValue.count >= equpData.quantity)
            {
                redOrGreen = "[00ff00]";
                mSprArrow.spriteName = "winBackGreen";
            }
            else
            {
                redOrGreen = "[ff0000]";
                mSprArrow.spriteName = "arrow4";
            }
            mLblComposeCount.text = redOrGreen + mItemValue.count + "/" + equpData.quantity + "[-]";
            // equpData is reused to hold the next item's record, which supplies the second name.
            equpData = XmlModel.Get<XmlEquip>(equpData.next_item);
            mLblName2.text = equpData.item_name;
        }
    }

    private void OnClickItem(UnityEngine.GameObject go)
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            // "UpdateEquip" is sent before "Select", each only when a handler is set.
            eventHandler("UpdateEquip", mItemValue);
			eventHandler("Select", gameObject.transform);
        }
    }
}
