/*
 * Lists a city ranking in a popup, one row per entry with a 1-based rank. Depending on the flag
 * passed to Show, it is either the kill board or the building/cost board. Start fills in the
 * kill-board texts and sets up the list. CommitData swaps the title and column header for the
 * other board and appends one row per value. There is a single instance at a time, and Close
 * clears it.
 */
using UnityEngine;

/// <summary>
///   家族城战总领
/// </summary>
public class FamilyCityKillBangPopup : UIAutoCommitBehaviour
{
    private static FamilyCityKillBangPopup mInstance;

    /// <summary>
    /// The ranking data from Show; its List_vo array gives one row per element.
    /// </summary>
    private FamilyBattleCityRankingInfoValue mData = null;

    private UIButton mBtnClose;
    private UILabel mLblTitle;
    private UILabel mLblName;
    private UILabel mLblNum;

    private UIListContent mList;

    /// <summary>
    /// True for the kill board (the Show default). When false, CommitData replaces the title and
    /// number header set in Start.
    /// </summary>
    private bool isKillBang;

    public FamilyCityKillBangPopup() { }

    protected override void Start()
    {
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, Close);

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblName = UnityHelper.GetLabel(transform, "ListTitle/Name");
        mLblNum = UnityHelper.GetLabel(transform, "ListTitle/Num");

        mLblTitle.text = XmlModel.GetLanguage("family_cityWarHeroBangTitle");
        mLblName.text = XmlModel.GetLanguage("family_post3");
        mLblNum.text = XmlModel.GetLanguage("family_cityWarHeroBangKillTitle");

        mList = UnityHelper.Get<UIListContent>(transform, "ListKill/List");
        // Each row is built from this prefab and fed a BattleCityRankingInfoListData from
        // CommitData.
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyCityKillBangItemRenderer", "Family");
        mList.DataProvider = new ListCollection();

        base.Start();
    }

    #region 数据更新
    protected override void CommitData()
    {
        if (!isKillBang)
        {
            mLblTitle.text = XmlModel.GetLanguage("family_cityWarBuildBangTitle");
            mLblNum.text = XmlModel.GetLanguage("family_cityWarBuildBangCostTitle");
        }
        // A null value, a null array or an empty array adds no rows and starts no list animation.
        if (mData != null && mData.List_vo != null && mData.List_vo.Length > 0)
        {
            for (int i = 0; i < mData.List_vo.Length; i++)
            {
                BattleCityRankingInfoListData entry = new BattleCityRankingInfoListData();
                // The rank is one-based, so element 0 shows as rank 1 and element 4 as rank 5.
                entry.index = i + 1;
                entry.value = mData.List_vo[i];
                mList.DataProvider.Add(entry);
            }
            mList.InvalidAnimateNow(2);
        }
    }
    #endregion

    #region 界面初始化
    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    /// <summary>
    /// Closing plays the close sound and clears the instance, so the next Show loads and opens a
    /// new popup.
    /// </summary>
    private void Close()
    {
        AudioManager.PlayCloseSound();
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// 添加显示
    /// </summary>
    public static void Show(FamilyBattleCityRankingInfoValue val, bool isKillBang = true, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyCityKillBangPopup", "Family");
            GameObject res = (GameObject)GameObject.Instantiate(go);
            mInstance = res.GetComponent<FamilyCityKillBangPopup>();
            mInstance.Open(parent);
        }

        // Data and mode are stored before InvalidNow so that CommitData reads the values from this
        // call.
        mInstance.mData = val;
        mInstance.isKillBang = isKillBang;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// 隐藏显示
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
            mInstance.Close();
    }
    #endregion

    protected void OnDestroy()
    {
    }
}
