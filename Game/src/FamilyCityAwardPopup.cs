/*
 * City war award list popup, kept to one instance in mInstance. Start sets the labels and prepares
 * a list whose rows use the FamilyTianxiaAwardItemRenderer prefab. Show stores the
 * FamilyBattleTeamAwardValue and refreshes, and CommitData refills the list from listVO and writes
 * the package count. Any event raised by a row is passed to RequestGiveCityWarAward with that
 * row's userid.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyCityAwardPopup : UIAutoCommitBehaviour
{
    private static FamilyCityAwardPopup mInstance = null;

    /// <summary>
    /// Can be null, as with Show's default argument; CommitData then leaves the list and the
    /// package label unchanged.
    /// </summary>
    private FamilyBattleTeamAwardValue mData = null;
    private FamilyModel mModel = null;

    private UIButton mBtnClose = null;
    private UILabel mLblClose = null;
    private UILabel mLblTitle = null;
    private UILabel mLblName = null;
    private UILabel mLblNum = null;
    private UILabel mLblPackage = null;
    private UIListContent mList = null;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();
        mBtnClose = UnityHelper.GetButton(transform,"Btn_close");
        EventDelegate.Add(mBtnClose.onClick, Close);
        mLblClose = UnityHelper.GetLabel(transform,"Btn_close/Label");
        mLblTitle = UnityHelper.GetLabel(transform,"Title");
        mLblName = UnityHelper.GetLabel(transform,"ListTitle/Name");
        mLblNum = UnityHelper.GetLabel(transform, "ListTitle/Num");
        mLblPackage = UnityHelper.GetLabel(transform, "Lbl_packageNum");

        mLblClose.text = XmlModel.GetLanguage("family_close");
        mLblTitle.text = XmlModel.GetLanguage("family_cityWarAwardTitle");
        mLblName.text = XmlModel.GetLanguage("family_tianxiaNickName");
        mLblNum.text = XmlModel.GetLanguage("family_cityWarAwardKillTitle");

        mList = UnityHelper.Get<UIListContent>(transform,"ListAward/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaAwardItemRenderer","Family");
        mList.DataProvider = new ListCollection();
        // Every row event goes to OnGiveAward, whatever its type string.
        mList.eventHandler = OnGiveAward;

        base.Start();
    }

    private void OnGiveAward(string type, object data)
    {
        // The row data must be a BattleTeamAwardListValue, since the cast result is read directly.
        mModel.RequestGiveCityWarAward((data as BattleTeamAwardListValue).userid);
    }

    /// <summary>
    /// Each refresh with data replaces the earlier rows with the current list.
    /// </summary>
    protected override void CommitData()
    {
        // A null or empty listVO still replaces the rows, leaving an empty list.
        if (mData!=null)
        {
            mList.DataProvider = new ListCollection();
            if (mData.listVO != null && mData.listVO.Length > 0)
            {
                for (int i = 0; i < mData.listVO.Length; i++)
                {
                    mList.DataProvider.Add(mData.listVO[i]);
                }
            }
            // The language prefix is followed directly by Award_num, with no separator added.
            mLblPackage.text = XmlModel.GetLanguage("family_tianxiaPackageNum") + mData.Award_num.ToString();
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, false, parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        // Cleared before removal so the next Show creates a fresh instance.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(FamilyBattleTeamAwardValue val = null, TypeEventHandler handler = null, Transform parent = null)
    {
        // An open instance is reused; a second Show only replaces the data.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyCityAwardPopup","Family");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<FamilyCityAwardPopup>();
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
}
