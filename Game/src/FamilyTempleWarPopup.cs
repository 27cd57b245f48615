/*
 * Lists the families that can be challenged in the temple war, and each row's events send a war
 * request. Show keeps one instance in mInstance, stores a FamilyTempleCanWarFamilyListValue and
 * calls InvalidNow. CommitData wraps each family together with its 1-based position for the row
 * renderer. Row events come back through OnSayWar, which passes the family Id to
 * FamilyModel.RequestMakeWarToFamily.
 */
using UnityEngine;

public class FamilyTempleWarPopup : UIAutoCommitBehaviour
{
	public static FamilyTempleWarPopup mInstance;

    public FamilyTempleCanWarFamilyListValue mData;
    protected FamilyModel mModel;
    #region Children

    protected UIButton mBtnClose;
    protected UILabel mLblTitle;
    protected UILabel mLblName;
    protected UILabel mLblNum;
    protected UIListContent mList;
    #endregion


    #region Functions

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblName = UnityHelper.GetLabel(transform, "ListTitle/Name");
        mLblNum = UnityHelper.GetLabel(transform, "ListTitle/Num");

        mLblTitle.text = XmlModel.GetLanguage("family_cityDeclareWar");
        mLblName.text = XmlModel.GetLanguage("family_tianxiaFamilyName");
        mLblNum.text = XmlModel.GetLanguage("family_templeRankTitleNum");

        mList = UnityHelper.Get<UIListContent>(transform, "ListWar/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleWarItemRenderer", "Family");
        mList.DataProvider = new ListCollection();
        // Every event raised by a row is sent to OnSayWar, whatever its type string.
        mList.eventHandler = OnSayWar;

        base.Start();
    }

    protected void OnSayWar(string type, object data)
    {
        // This expects the row to pass on the inner TempleCanWarFamilyValue, not the
        // TempleCanWarFamilyData wrapper that CommitData adds to the list.
        var val = data as TempleCanWarFamilyValue;
        mModel.RequestMakeWarToFamily(val.Id);
    }

    protected void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        Close();
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            // A null or empty FamilyList skips the rebuild and leaves the earlier rows in place.
            // Otherwise every family is listed, with no filtering.
            if(mData.FamilyList != null && mData.FamilyList.Length > 0)
            {
                mList.DataProvider.Clear();
                for (int i = 0; i < mData.FamilyList.Length; i++)
                {
                    TempleCanWarFamilyData data = new TempleCanWarFamilyData();
                    // The index is the 1-based position in FamilyList, so the first family gets 1
                    // and the tenth gets 10.
                    data.index = i + 1;
                    data.value = mData.FamilyList[i];
                    mList.DataProvider.Add(data);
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
        // Clearing mInstance before removal lets the next Show create a new popup.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(FamilyTempleCanWarFamilyListValue val, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            var go = AssetManager.LoadAtModule("FamilyTempleWarPopup", "Family");
            var clone = GameObject.Instantiate(go) as GameObject;
            mInstance = clone.GetComponent<FamilyTempleWarPopup>();
            mInstance.Open(parent);
        }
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
