/*
 * Shows one culture slot through an inner UIItemItemRenderer and forwards clicks as clickItemData.
 * Compared with the model's maxNum: with maxNum 3, an empty slot at pos 3 shows the add icon, an
 * empty slot at pos 5 is hidden, and a filled slot at pos 5 stays visible without the icon.
 */
using UnityEngine;

public class UIGeneralsCultureItemItemRenderer : UIItemRenderer
{
    GeneralsModel mModel;
    UIItemItemRenderer item;
    UISprite mSpAdd;
    protected override void Start ()
    {
        mModel = ModelManager.GetModel<GeneralsModel>();
        item=UnityHelper.Get<UIItemItemRenderer>(transform,"ItemItemRender");
        UIEventListener.Get(this.gameObject).onClick = OnChooseItem;
        mSpAdd = UnityHelper.GetSprite(transform,"add");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null) {
            var data = mData as GeneralsCultureData;
            item.Data = data;
            mSpAdd.gameObject.SetActive(mModel.maxNum >= data.pos && (data.itemId <= 0));
            gameObject.SetActive(!(mModel.maxNum < data.pos && data.itemId <= 0));
        }
    }
    void OnChooseItem(GameObject go)
    {
        if (eventHandler != null) {
            eventHandler ("clickItemData", mData);
        }
    }
}
