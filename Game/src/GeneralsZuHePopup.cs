/*
 * Popup that fills a list with ten consecutive integer ids and draws each with the
 * GeneralsZuHeItemRenderer prefab. Show places the view 100 units left before adding it to the
 * parent. The close button plays the close sound and removes the popup.
 */
using UnityEngine;

public class GeneralsZuHePopup : UIAutoCommitBehaviour {

    ListCollection mListCollection;
    UIListContent mListContent;
    UIButton mBtnClose;
    // Use this for initialization
    protected override void Start()
    {
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsZuHeItemRenderer", "Generals");


        mListContent.DataProvider = SetListCollection();

        mBtnClose = UnityHelper.GetButton(transform, "close");
        EventDelegate.Add(mBtnClose.onClick, Close);
        base.Start();
    }

    private ListCollection SetListCollection()
    {
        mListCollection = new ListCollection();
        // Adds ids 18010041 through 18010050; the range is fixed in code, not read from any data.
        for(int i = 0;i<10;i++)
        {
            mListCollection.Add(18010041 + i);
        }
        return mListCollection;
    }

    public static void Show(Transform parent)
    {
        GameObject mObj = Instantiate(AssetManager.LoadAtModule("GeneralsZuheView", "Generals")) as GameObject;
        GeneralsZuHePopup mPopup = mObj.GetComponent<GeneralsZuHePopup>();
        mPopup.transform.localPosition = new Vector3(-100,0,0);
        PopupManager.AddPopup(mObj,true,true,parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(gameObject);
    }
}
