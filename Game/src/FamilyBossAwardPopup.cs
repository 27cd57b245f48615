/*
 * Lists the family boss rewards. Start sets the title, close button and list, and CommitData
 * refills the list from every XmlFamilyBossAward entry. Show creates the popup only when no
 * instance exists and then asks for a refresh. Hide and the close button both go through Close,
 * which clears the instance and removes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyBossAwardPopup : UIAutoCommitBehaviour
{
    public static FamilyBossAwardPopup mInstance;

    private UILabel mLblTitle;
    private UIButton mBtnClose;
    private UIListContent mList;

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTitle.text = XmlModel.GetLanguage("family_bossAwardTitle");
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mList = UnityHelper.Get<UIListContent>(transform, "ListAward/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyBossAwardItemRenderer","Family");
        mList.DataProvider = new ListCollection();

        base.Start();
    }

    #region ui event
    void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        Hide();
    }
    #endregion

    #region logic

    protected override void CommitData()
    {
        List<XmlFamilyBossAward> data = XmlModel.GetAll<XmlFamilyBossAward>();

        // Cleared first so each commit replaces the rows instead of appending to them.
        mList.DataProvider.Clear();
        for (int i = 0; i < data.Count; i++)
        {
            mList.DataProvider.Add(data[i]);
        }
    }

    void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    void Close()
    {
        // Cleared before removal so the next Show instantiates a new popup.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyBossAwardPopup","Family");
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            mInstance = obj.GetComponent<FamilyBossAwardPopup>();
            mInstance.Open(parent);
        }

        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    protected void OnDestroy()
    {
    }

    #endregion
}
