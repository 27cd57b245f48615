/*
 * Popup for making one medicine: it shows the medicine's icon and name, the player's gold and up
 * to four required materials, and offers three make buttons. Show builds and opens the instance
 * only when none exists; otherwise it reuses the open one. In both cases it swaps in the new
 * XmlAlchemySynthesis and recommits. Each make button sends RequestMakeMedicine to AlchemyModel
 * with option 1, 2 or 3 and closes. Close clears the static mInstance before it removes the popup,
 * so the next Show builds a fresh one.
 */
using UnityEngine;

public class AlchemyMedicinePopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Non-null while a popup is open; Close resets it.
    /// </summary>
    public static AlchemyMedicinePopup mInstance;

    private AlchemyModel mModel;
    private XmlAlchemySynthesis mData;

    private UILabel mLblTitle;
    private UILabel mLblName;
    private UILabel mLblDesc;
    private UILabel mLblDiamondNum;
    private UILabel mLblNormal;
    private UILabel mLblHight;
    private UILabel mLblSpecial;
    private UILabel mLblBtnDesc1;
    private UILabel mLblBtnDesc2;

    private UISprite mSprIcon;

    private UIButton mBtnClose;
    private UIButton mBtnNormal;
    private UIButton mBtnHight;
    private UIButton mBtnSpecial;

    /// <summary>
    /// The four material slots, filled in order by CommitData.
    /// </summary>
    private System.Collections.Generic.List<UIAlchemyMedicineItemItemRenderer> listRender;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<AlchemyModel>();
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblName = UnityHelper.GetLabel(transform, "Left/Name");
        mLblDesc = UnityHelper.GetLabel(transform, "Left/Desc/Label");
        mLblDiamondNum = UnityHelper.GetLabel(transform, "Left/DiamondNum");
        mLblNormal = UnityHelper.GetLabel(transform, "Right/Btn_normal/Label");
        mLblHight = UnityHelper.GetLabel(transform, "Right/Btn_hight/Label");
        mLblSpecial = UnityHelper.GetLabel(transform, "Right/Btn_special/Label");
        mLblBtnDesc1 = UnityHelper.GetLabel(transform, "Right/Desc_hight");
        mLblBtnDesc2 = UnityHelper.GetLabel(transform, "Right/Desc_special");

        mLblTitle.text = XmlModel.GetLanguage("alchemy_medicinePopTitle");
        mLblDesc.text = XmlModel.GetLanguage("alchemy_medicinePopDesc");
        mLblNormal.text = XmlModel.GetLanguage("alchemy_medicinePopNormal");
        mLblHight.text = XmlModel.GetLanguage("alchemy_medicinePopHight");
        mLblSpecial.text = XmlModel.GetLanguage("alchemy_medicinePopSpecial");
        mLblBtnDesc1.text = XmlModel.GetLanguage("alchemy_medicinePopHightCost");
        mLblBtnDesc2.text = XmlModel.GetLanguage("alchemy_medicinePopSpecialCost");

        mSprIcon = UnityHelper.GetSprite(transform, "Left/Icon");

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        mBtnNormal = UnityHelper.GetButton(transform, "Right/Btn_normal");
        mBtnHight = UnityHelper.GetButton(transform, "Right/Btn_hight");
        mBtnSpecial = UnityHelper.GetButton(transform, "Right/Btn_special");

        EventDelegate.Add(mBtnClose.onClick, Close);
        EventDelegate.Add(mBtnNormal.onClick, OnClickNormal);
        EventDelegate.Add(mBtnHight.onClick, OnClickHight);
        EventDelegate.Add(mBtnSpecial.onClick, OnClickSpecial);

        listRender = new System.Collections.Generic.List<UIAlchemyMedicineItemItemRenderer>();
        // i runs from 1 to 4 to match the child names item1 to item4, so CommitData has exactly
        // four slots to fill.
        for (int i = 1; i < 5; i++)
        {
            listRender.Add(UnityHelper.Get<UIAlchemyMedicineItemItemRenderer>(transform, "Middle/item/item" + i));
        }
        base.Start();
    }
    private void OnClickNormal()
    {
        // The second argument picks the make option: 1 for normal, 2 for the high button, 3 for
        // the special button.
        mModel.RequestMakeMedicine(mData.item_id, 1);
        Close();
    }
    private void OnClickHight()
    {
        mModel.RequestMakeMedicine(mData.item_id, 2);
        Close();
    }
    private void OnClickSpecial()
    {
        mModel.RequestMakeMedicine(mData.item_id, 3);
        Close();
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            mSprIcon.spriteName = mData.item_icon.ToString();
            mLblName.text = mData.item_name;
            // Shows the user's gold field as it is when CommitData runs; it isn't refreshed later.
            mLblDiamondNum.text = " x " + GlobalModel.GetUser().gold;
            // Each '|'-separated entry goes unchanged to a slot renderer, which splits it further
            // on '_'. The popup expects at most four entries.
            string[] strs = mData.synthetic_consumption.Split('|');
            for (int i = 0; i < strs.Length; i++)
            {
                listRender[i].Data = strs[i];
            }
            // Blanks the unused slots. Example: two entries fill item1 and item2, then this loop
            // runs 4 - 2 = 2 times and clears item3 and item4.
            for (int i = 0; i < 4 - strs.Length; i++)
            {
                listRender[strs.Length + i].Data = string.Empty;
            }
        }
    }
    private void Open(Transform parent = null)
    {
        // The parent comes through from Show; the two true flags are passed as PopupManager
        // expects.
        PopupManager.AddPopup(gameObject, true, true, parent);
    }
    private void Close()
    {
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }
    public static void Show(XmlAlchemySynthesis data ,TypeEventHandler handler = null, Transform parent = null)
    {
        // A second Show while the popup is open doesn't build another one; it only replaces the
        // data below.
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("AlchemyMedicinePopup", "Alchemy");
            GameObject instance = (GameObject)GameObject.Instantiate(go);
            mInstance = instance.GetComponent<AlchemyMedicinePopup>();
            mInstance.Open(parent);
        }
        // Set after Open; InvalidNow recommits so a reused popup shows the new medicine.
        mInstance.mData = data;
        mInstance.InvalidNow();
    }
    public static void Hide()
    {
        // Does nothing when no popup is open.
        if (mInstance != null)
            mInstance.Close();
    }

    protected void OnDestroy()
    {
    }
}
