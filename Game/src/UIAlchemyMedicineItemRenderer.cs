/*
 * List cell that takes either AlchemyMedicineData or AlchemySyntheticData and shows the item, its
 * selected state and how many the player owns. For both kinds a tap reports "clickItem" to the
 * owner's eventHandler unless the cell is already selected. The owned count comes from
 * GlobalModel's item list, not from AlchemyModel.
 */
using UnityEngine;

public class UIAlchemyMedicineItemRenderer : UIItemRenderer
{
    private AlchemyModel mModel;
	private UIItemItemRenderer mItem;
    private UISprite mSprSelected;
    private UISprite mSprBack;
    private UILabel mLblNum;
    private GameObject mFlag;
	protected override void Start()
	{
        mModel = ModelManager.GetModel<AlchemyModel>();
		mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
        mSprSelected = UnityHelper.GetSprite(transform, "Selected");
        mSprBack = UnityHelper.GetSprite(transform, "Back");
        // Hidden at start; CommitData shows it for synthetic data whose isShowBack is set.
        mSprBack.gameObject.SetActive(false);
        mLblNum = UnityHelper.GetLabel(transform, "Num");
        mFlag = UnityHelper.GetObject(transform, "Flag");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
	    base.Start();
	}
    protected override void CommitData()
    {
        if (mData != null)
        {
            if (mData is AlchemyMedicineData)
            {
                AlchemyMedicineData data = mData as AlchemyMedicineData;
                mItem.Data = data.xml.item_id;
                mSprSelected.gameObject.SetActive(data.isSelected);
                mLblNum.text = GetItemNum(data.xml.item_id);
                // The flag marker exists only on medicine data; synthetic data leaves it as it
                // was.
                mFlag.SetActive(data.isFlag);
            }
            else if(mData is AlchemySyntheticData)
            {
                AlchemySyntheticData data = mData as AlchemySyntheticData;
                mItem.Data = data.xml.item_id;
                mSprSelected.gameObject.SetActive(data.isSelected);
                if(data.isShowBack)
                {
                    mSprBack.gameObject.SetActive(true);
                }
                mLblNum.text = GetItemNum(data.xml.item_id);
            }
        }
    }
    /// <summary>
    /// Sums num over every stack with this id and skips temporary items; for example stacks of 3
    /// and 4 plus a temporary 2 give "7".
    /// </summary>
    private string GetItemNum(int id)
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        int num = 0;
        for (int i = 0; i < model.Items.Count; i++)
        {
            if (model.Items[i].item_id == id && !model.Items[i].isTemp)
                num += model.Items[i].num;
        }
        return num.ToString();
    }

    private void OnClickItem(GameObject go)
    {
        if (mData is AlchemyMedicineData)
        {
            // A tap on the already selected cell sends nothing, so the owner only hears about
            // changes of selection.
            if ((mData as AlchemyMedicineData).isSelected)
                return;
            eventHandler("clickItem", mData);
        }
        else if(mData is AlchemySyntheticData)
        {
            if ((mData as AlchemySyntheticData).isSelected)
                return;
            eventHandler("clickItem", mData);
        }
    }

    private void GetStatus()
    {
        XmlAlchemySynthesis data = mData as XmlAlchemySynthesis;
        string[] consumptions = data.synthetic_consumption.Split('|');
        int count = 0;
        for (int i = 0; i < consumptions.Length; i++)
        {
            int haveNum = 0;
            int needNum = 0;
            string[] strs = consumptions[i].Split('_');
            haveNum = mModel.GetMaterialNum(int.Parse(strs[1]));
            needNum = int.Parse(strs[2]);
            if (haveNum >= needNum)
            {
                count++;
            }
        }
    }
}
