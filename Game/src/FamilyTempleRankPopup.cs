/*
 * Shows a single ranking popup that lists the family entries from a FamilyRankingValue. Show
 * creates the popup from the FamilyTempleRankPopup asset of the Family module on first use and
 * keeps it in the static mInstance. It then stores the data and calls InvalidNow, and CommitData
 * fills the list from mData. Close clears mInstance before removing the popup, so the next Show
 * builds a fresh instance.
 */
using UnityEngine;

public class FamilyTempleRankPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// The only reference to the open popup. It is null when no popup is open, which is the
    /// condition Show tests before creating one.
    /// </summary>
    public static FamilyTempleRankPopup mInstance;

    public FamilyRankingValue mData;

    #region Children
    protected UIButton mBtnClose;
    protected UILabel mLblTitle;
    protected UILabel mLblRank;
    protected UILabel mLblName;
    protected UILabel mLblNum;
    protected UIListContent mList;
    #endregion


    #region Functions

    protected override void Start()
    {
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, Close);

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblRank = UnityHelper.GetLabel(transform, "ListTitle/Rank");
        mLblName = UnityHelper.GetLabel(transform, "ListTitle/Name");
        mLblNum = UnityHelper.GetLabel(transform, "ListTitle/Num");

        mLblTitle.text = XmlModel.GetLanguage("family_bossRankBang");
        mLblRank.text = XmlModel.GetLanguage("family_tianxiaRank");
        mLblName.text = XmlModel.GetLanguage("family_tianxiaNickName");
        mLblNum.text = XmlModel.GetLanguage("family_templeRankTitleNum");

        // Each row is drawn by the FamilyTempleRankItemRenderer asset. The empty ListCollection
        // set here is filled later by CommitData.
        mList = UnityHelper.Get<UIListContent>(transform, "ListRank/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleRankItemRenderer", "Family");
        mList.DataProvider = new ListCollection();

        base.Start();
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            if(mData.RankingList != null && mData.RankingList.Length > 0)
            {
                // The list is cleared only when non-empty data has arrived, so a null or empty
                // RankingList leaves the previous rows on screen.
                mList.DataProvider.Clear();
                for(int i = 0; i < mData.RankingList.Length; i++)
                {
                    // Entries whose Num is 0 are left out. For example, a list of five entries
                    // with two zero counts shows three rows.
                    if(mData.RankingList[i].Num != 0)
                    {
                        mList.DataProvider.Add(mData.RankingList[i]);
                    }
                }
                mList.InvalidAnimateNow(2);
            }
            
        }
    }

    protected virtual void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    protected virtual void Close()
    {
        AudioManager.PlayCloseSound();
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(FamilyRankingValue val, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            var go = AssetManager.LoadAtModule("FamilyTempleRankPopup", "Family");
            var clone = GameObject.Instantiate(go) as GameObject;
            mInstance = clone.GetComponent<FamilyTempleRankPopup>();
            mInstance.Open(parent);            
        }
        // This runs on every call, so calling Show while the popup is open replaces the data of
        // the existing popup instead of opening a second one.
        mInstance.mData = val;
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
