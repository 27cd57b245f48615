/*
 * Popup that lists the global hero collection and, when an entry is picked, passes its id and the
 * stored position to the generals model, then closes itself. Show sets posId on the new component
 * before the popup is added, so the value is in place before Start wires the list and close
 * button.
 */
using UnityEngine;

public class GeneralsTraningChoosePopup : UIAutoCommitBehaviour
{

    UIListContent mListContent;
    private GeneralsModel mModel;
    private UIButton mBtnClose;
    private int posId;
    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<GeneralsModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mBtnClose = UnityHelper.GetButton(transform, "btnClose");
        EventDelegate.Add(mBtnClose.onClick, onCloseHandler);
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsTraningChooseItemRenderer","Generals");
        mListContent.DataProvider = mGlobalModel.mHeroCollection;
        mListContent.eventHandler = OnChooseHandler;
        base.Start();
    }
    public static void Show(Transform parent,int id)
    {
        GameObject mObj = Instantiate(AssetManager.LoadAtModule("GeneralsTraningChooseView", "Generals")) as GameObject;
        GeneralsTraningChoosePopup mPopup = mObj.GetComponent<GeneralsTraningChoosePopup>();
        mPopup.posId = id;
        PopupManager.AddPopup(mObj, true, false, parent);
    }
        
    void onCloseHandler()
    {
        PopupManager.RemovePopup(gameObject);
    }

    private void OnChooseHandler(string type, object data)
    {
        // The event data is cast straight to int, so the item renderer must send an integer id or
        // the unboxing cast throws.
        mModel.ChooseHeroUp((int)data, posId,1);
        onCloseHandler();
    }

}
