/*
 * Draws one upgrade-cost row as "owned / needed", white when enough is owned and red when not.
 * Types 27 to 30 compare against the matching user resource; any other type compares against
 * silver. The add button shows only on a shortage, and clicks raise ON_CLICK_BIG_MAP_RESOURCE only
 * while it is visible.
 */
using UnityEngine;

public class UIProdutionCenterUpgradeCostItemRenderer : UIItemRenderer
{
    private UISprite mSprIcon;
    private UILabel mLblValue;
    private UISprite mBtnAdd;

    protected override void Start()
    {
        mSprIcon = UnityHelper.GetSprite(transform, "Icon");
        mLblValue = UnityHelper.GetLabel(transform, "Value");
        mBtnAdd = UnityHelper.GetSprite(transform, "Add");

        UIEventListener.Get(this.gameObject).onClick = OnClickAdd;

        base.Start();
    }

    private void OnClickAdd(GameObject go)
    {
        // Clicks are ignored unless the add button is showing.
        if (!mBtnAdd.gameObject.activeSelf) return;
        if (eventHandler != null)
        {
            eventHandler(ProductionCenterEventType.ON_CLICK_BIG_MAP_RESOURCE, mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            UpgradeCostItemValue data = mData as UpgradeCostItemValue;

            XmlResourcesId xml = XmlModel.Get<XmlResourcesId>(data.type);

            // This first selects which branch runs; both branches then reset the button to whether
            // the user is short.
            mBtnAdd.gameObject.SetActive(data.type == 27 || data.type == 28 || data.type == 29 || data.type == 30);

            UserValue user = GlobalModel.GetUser();

            int cost = data.cost;

            if (mBtnAdd.gameObject.activeSelf)//需要购买
            {
                switch (data.type)
                {
                    case 27://粮食
                        string color = cost <= user.grain ? "[FFFFFF]" : "[FF0000]";
                        mLblValue.text = color + StringHelper.FormatNumber(user.grain) + "[-] / " + StringHelper.FormatNumber(cost);
                        // Having 800 grain against a cost of 1000 shows the label in red and keeps
                        // the add button.
                        mBtnAdd.gameObject.SetActive(cost > user.grain);
                        break;
                    case 28://木材
                        string color1 = cost <= user.wood ? "[FFFFFF]" : "[FF0000]";
                        mLblValue.text = color1 + StringHelper.FormatNumber(user.wood) + "[-] / " + StringHelper.FormatNumber(cost);
                        mBtnAdd.gameObject.SetActive(cost > user.wood);
                        break;
                    case 29://铁
                        string color2 = cost <= user.iron ? "[FFFFFF]" : "[FF0000]";
                        mLblValue.text = color2 + StringHelper.FormatNumber(user.iron) + "[-] / " + StringHelper.FormatNumber(cost);
                        mBtnAdd.gameObject.SetActive(cost > user.iron);
                        break;
                    case 30://灵晶
                        string color3 = cost <= user.mithral ? "[FFFFFF]" : "[FF0000]";
                        mLblValue.text = color3 + StringHelper.FormatNumber(user.mithral) + "[-] / " + StringHelper.FormatNumber(cost);
                        mBtnAdd.gameObject.SetActive(cost > user.mithral);
                        break;
                    
                }
            }
            else//不需要购买
            {
                // Other resource types are checked against silver, and here too the button appears
                // when silver is short.
                string color = cost <= user.silver ? "[FFFFFF]" : "[FF0000]";
                mLblValue.text = color + StringHelper.FormatNumber(user.silver) + "[-] / " + StringHelper.FormatNumber(cost);
                mBtnAdd.gameObject.SetActive(cost > user.silver);
            }


            mSprIcon.spriteName = xml.item_icon.ToString();
        }
    }
}
