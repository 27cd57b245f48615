/*
 * Material slot in the medicine popup: its data is one '_'-separated consumption entry. Field 1 is
 * the material id and field 2 the required count. The slot shows the material's icon and name,
 * with the owned count from AlchemyModel against the need. An empty string clears the slot and
 * hides its border, which is how the popup blanks unused slots.
 */
using UnityEngine;

public class UIAlchemyMedicineItemItemRenderer : UIItemRenderer
{
    private UISprite mSprIcon;
    private UISprite mSprBord;
    private UILabel mLblNum;
    private UILabel mLblName;

    private AlchemyModel mModel;
	protected override void Start()
	{
        mModel = ModelManager.GetModel<AlchemyModel>();
		mSprIcon = UnityHelper.GetSprite(transform, "icon");
        mSprBord = UnityHelper.GetSprite(transform, "bord");
        mLblNum = UnityHelper.GetLabel(transform, "Num");
        mLblName = UnityHelper.GetLabel(transform, "Name");
	    base.Start();
	}
	protected override void CommitData()
	{
        if (mData != null)
        {
            string data = mData.ToString();
            if (data != string.Empty)
            {
                mSprBord.gameObject.SetActive(true);
                string[] strs = data.Split('_');
                XmlAlchemyMaterial meterial = XmlModel.Get<XmlAlchemyMaterial>(int.Parse(strs[1]));
                mSprIcon.spriteName = meterial.item_icon.ToString();
                mLblName.text = meterial.item_name;
                int haveNum = mModel.GetMaterialNum(int.Parse(strs[1]));
                int needNum = int.Parse(strs[2]);
                string color = string.Empty;
                // Green when the player holds enough, red otherwise; only the owned count is
                // coloured. Example: have 2, need 5 renders [ff0000]2[-]/5.
                if (haveNum >= needNum)
                    color = "[00ff00]";
                else
                    color = "[ff0000]";
                mLblNum.text = color + haveNum.ToString() + "[-]/" + needNum.ToString();
            }
            else
            {
                mSprBord.gameObject.SetActive(false);
                mSprIcon.spriteName = string.Empty;
                mLblName.text = string.Empty;
                mLblNum.text = string.Empty;
            }
        }
	}
}
