/*
 * Shows the family history as a singleton popup whose list always holds at least six rows. Show
 * builds the popup from its prefab on first use, stores the data and calls InvalidNow; CommitData
 * then rebuilds the list from mData, padding short histories with placeholder rows whose mtime is
 * -1. Close clears the singleton so the next Show creates a new popup.
 */
using UnityEngine;

public class FamilyHistoryPopup : UIAutoCommitBehaviour
{
    private static FamilyHistoryPopup mInstance;

    /// <summary>
    /// Stays null until Show assigns it; CommitData leaves the list untouched while it is null.
    /// </summary>
    private FamilyHistoryValue mData = null;

    private UIListContent mList;
    private UILabel mLblTitle;
    private UIButton mBtnClose;

    protected override void Start()
    {
        mList = UnityHelper.Get<UIListContent>(this.transform, "ListHistory/List");
        mList.DataProvider = new ListCollection();
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyHistoryItemRenderer", "Family");

        mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
        mLblTitle.text = XmlModel.GetLanguage("family_history");

        mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, Close);

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The provider is cleared on every commit, so each Show replaces the rows rather than
            // appending. With 4 entries, rows 0 to 3 hold real values and rows 4 and 5 are
            // placeholders; 6 or more entries get no padding, and a null or empty listVO yields
            // six placeholders.
            mList.DataProvider.Clear();
            if (mData.listVO != null && mData.listVO.Length > 0)
            {
                for (int i = 0; i < mData.listVO.Length; i++)
                {
                    FamilyHistoryData val = new FamilyHistoryData();
                    val.value = mData.listVO[i];
                    val.index = i;
                    mList.DataProvider.Add(val);
                }

                if (mData.listVO.Length < 6)
                {
                    for (int i = mData.listVO.Length; i < 6; i++)
                    {
                        FamilyHistoryData val = new FamilyHistoryData();
                        val.value = new HistoryValue();
                        val.value.mtime = -1;
                        val.index = i;
                        mList.DataProvider.Add(val);
                    }
                }
            }
            else
            {
                for (int i = 0; i < 6; i++)
                {
                    FamilyHistoryData val = new FamilyHistoryData();
                    val.value = new HistoryValue();
                    val.value.mtime = -1;
                    val.index = i;
                    mList.DataProvider.Add(val);
                }
            }

            mList.InvalidAnimateNow(2);
        }
    }


    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();

        // Cleared before removal so Show and Hide no longer reach this instance.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(FamilyHistoryValue val, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyHistoryPopup", "Family");
            GameObject obj = GameObject.Instantiate(go) as GameObject;
            mInstance = obj.GetComponent<FamilyHistoryPopup>();
            mInstance.Open(parent);
        }

        // Set after the popup exists, so a repeat Show only swaps data and refreshes the open
        // popup.
        mInstance.mData = val;

        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
            mInstance.Close();
    }

    protected void OnDestroy()
    {
    }
}
