/*
 * Shows a list of award recipients from a FamilyBattleTeamAwardValue, where each row's event gives
 * an award to that row's user. The isTianxia flag, set on every Show call, decides which
 * FamilyModel request OnGiveAward sends, so one popup serves both award kinds. Show keeps a single
 * instance in mInstance, stores the data and the flag, and calls InvalidNow. CommitData then
 * rebuilds the rows and sets the package and title labels.
 */
using UnityEngine;

public class FamilyTianxiaAwardPopup : UIAutoCommitBehaviour
{
	public static FamilyTianxiaAwardPopup mInstance;

    public FamilyBattleTeamAwardValue mData;
    protected FamilyModel mModel;

    /// <summary>
    /// Defaults to true, but Show overwrites it on every call with its own argument, which also
    /// defaults to true.
    /// </summary>
    public bool isTianxia = true;

    #region Children
    protected UIButton mBtnClose;
    protected UILabel mLblTitle;
    protected UILabel mLblName;
    protected UILabel mLblNum;
    protected UILabel mLblPackage;
    protected UIListContent mList;
    #endregion


    #region Functions

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, Close);

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblName = UnityHelper.GetLabel(transform, "ListTitle/Name");
        mLblNum = UnityHelper.GetLabel(transform, "ListTitle/Num");
        mLblPackage = UnityHelper.GetLabel(transform, "Lbl_packageNum");

        mLblName.text = XmlModel.GetLanguage("family_tianxiaNickName");
        mLblNum.text = XmlModel.GetLanguage("family_tianxiaKillNum");

        mList = UnityHelper.Get<UIListContent>(transform, "ListAward/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaAwardItemRenderer", "Family");
        mList.DataProvider = new ListCollection();
        mList.eventHandler = OnGiveAward;
        base.Start();
    }

    private void OnGiveAward(string type, object data)
    {
        // Both branches read userid from the row value, and only the request differs:
        // RequestGiveTianxiaAward when isTianxia is set, otherwise RequestGiveCityWarAward.
        if(isTianxia)
        {
            var val = data as BattleTeamAwardListValue;
            mModel.RequestGiveTianxiaAward(val.userid);
        }
        else
        {
            var val = data as BattleTeamAwardListValue;
            mModel.RequestGiveCityWarAward(val.userid);
        }
        
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            // The list is cleared whenever data exists, so a null or empty listVO shows an empty
            // list rather than keeping the old rows.
            mList.DataProvider.Clear();
            if(mData.listVO != null && mData.listVO.Length > 0)
            {
                
                for(int i = 0 ; i < mData.listVO.Length ; i++)
                {
                    // Each row is wrapped with a 1-based index, so the second listVO entry gets
                    // index 2.
                    BattleTeamAwardListData entry = new BattleTeamAwardListData();
                    entry.value = mData.listVO[i];
                    entry.index = i + 1;
                    mList.DataProvider.Add(entry);
                }
                mList.InvalidAnimateNow(2);
            }
            // The package label is the localized prefix followed directly by Award_num. The title
            // is also set here rather than in Start.
            mLblPackage.text = XmlModel.GetLanguage("family_tianxiaPackageNum") + mData.Award_num;
            mLblTitle.text = XmlModel.GetLanguage("family_tianxiaFamilyAwardTitle");
        }
    }

    protected virtual void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    protected virtual void Close()
    {
        AudioManager.PlayCloseSound();
        // Clearing mInstance before removal lets the next Show create a new popup.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(FamilyBattleTeamAwardValue val = null, bool isTianxia = true, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            var go = AssetManager.LoadAtModule("FamilyTianxiaAwardPopup", "Family");
            var clone = GameObject.Instantiate(go) as GameObject;
            mInstance = clone.GetComponent<FamilyTianxiaAwardPopup>();
            mInstance.Open(parent);
        }        
        mInstance.mData = val;
        // The flag is stored together with the data before InvalidNow, so an already open popup
        // switches request kind on the next row event.
        mInstance.isTianxia = isTianxia;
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
